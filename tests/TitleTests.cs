/*
 * Checks the title-screen buttons and music components by building each one, tapping or holding at
 * screen points, and loading scenes through EngineHost. MusicManager and Singleton build their
 * objects through LaunchTests.Scene. The scene builders call them again on each load, so the tests
 * can see which copy survives and which clip it ends with.
 */
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
	/// <summary>
	/// The middle of a 1024 by 768 screen, where the full-screen test buttons are hit.
	/// </summary>
	static readonly Vector3 centre = new Vector3(512, 384, 0);

	static GameObject NguiButton(string name)
	{
		GameObject button = Make(name);
		button.AddComponent<DownStateMain>();
		return button;
	}

	/// <summary>
	/// Two frames after the load let the new scene's objects start and the surviving ones respond.
	/// </summary>
	static void LoadLevel(string level)
	{
		Application.LoadLevel(level);
		EngineHost.Frame();
		EngineHost.Frame();
	}

	[Fact]
	public void PlaySentThroughNguiReachesTheMapSceneAndMusicEntriesSwapTheirIcons()
	{
		RegisterEdition(true);
		TitleManager title = Make("TitleManager").AddComponent<TitleManager>();
		title.musicOn = NguiButton("MUSIC_ON");
		title.musicOff = NguiButton("MUSIC_OFF");
		title.musicOff.SetActive(false);
		GameObject play = NguiButton("PLAY");
		EngineHost.Frame();

		title.musicOn.SendMessage("OnClick");
		Assert.True(title.musicOff.activeSelf);
		Assert.False(title.musicOn.activeSelf);
		title.musicOff.SendMessage("OnClick");
		Assert.True(title.musicOn.activeSelf);
		Assert.False(title.musicOff.activeSelf);

		// Preset to the opposite values, so the PLAY click is seen setting both.
		MapManager.isForward = false;
		LevelLoaderScript.isCharacterLoaded = true;
		play.SendMessage("OnClick");
		Assert.True(MapManager.isForward);
		Assert.False(LevelLoaderScript.isCharacterLoaded);
		// The move to MapScene waits for a fade of about a second.
		EngineHost.Run(1.1f);
		Assert.Equal("MapScene", Application.loadedLevelName);
	}

	[Fact]
	public void GoButtonFadesToTheMapScene()
	{
		RegisterEdition(true);
		LaunchTests.GuiButton("GoButton").AddComponent<GoButton>();
		EngineHost.Frame();

		Tap(centre);
		EngineHost.Run(1.1f);
		Assert.Equal("MapScene", Application.loadedLevelName);
	}

	[Fact]
	public void MoreGamesOpensTheStoreForTheDeviceAndTitleAnimPlays()
	{
		GameObject title = Make("Title");
		Animation anim = title.AddComponent<Animation>();
		anim.playAutomatically = false;
		// Registered as the default clip. With playAutomatically off, playback comes from
		// TitleAnim.
		anim.AddClip(anim.clip = new AnimationClip { name = "TitleIntro" }, "TitleIntro");
		title.AddComponent<TitleAnim>();
		LaunchTests.GuiButton("MoreGamesButton").AddComponent<MoreGamesButton>();
		EngineHost.Frame();
		Assert.True(anim.isPlaying);

		// A tap shows the parents' hint and opens nothing; a three-second hold opens the store.
		Input.mousePosition = centre;
		Input.SetMouseButton(0, true);
		EngineHost.Frame();
		Assert.Contains("Parents Only:\nHold button\nfor 3 seconds", GUI.shownText);
		Input.SetMouseButton(0, false);
		// Three seconds after the release, nothing has opened.
		EngineHost.Run(3);
		Assert.Empty(Application.openedURLs);
		// A 3.1-second hold opens one store address.
		Hold(centre);
		Assert.Single(Application.openedURLs);
		Assert.StartsWith("http://www.amazon.com/", Application.openedURLs[0]);

		string device = SystemInfo.deviceModel;
		try
		{
			// The device model is switched while each button is made. The 0.25-wide button opens a
			// different store, and the one made under the second model removes itself.
			SystemInfo.deviceModel = "BN LLC NOOK";
			LaunchTests.GuiButton("MoreGamesOnNook", 0.25f).AddComponent<MoreGamesButton>();
			EngineHost.Frame();
			SystemInfo.deviceModel = "Amazon AFTB";
			GameObject tv = LaunchTests.GuiButton("MoreGamesOnTv", 0.1f, 0.1f);
			tv.AddComponent<MoreGamesButton>();
			EngineHost.Frame();
			Assert.False(tv);
			// (256, 384) is a quarter of the way across the screen, inside the 0.25-wide button.
			Hold(new Vector3(256, 384, 0));
			Assert.Equal(2, Application.openedURLs.Count);
			Assert.StartsWith("http://www.barnesandnoble.com/", Application.openedURLs[1]);
		}
		finally { SystemInfo.deviceModel = device; }
	}

	static void Hold(Vector3 at)
	{
		Input.mousePosition = at;
		Input.SetMouseButton(0, true);
		// 3.1 s covers the three-second hold.
		EngineHost.Run(3.1f);
		Input.SetMouseButton(0, false);
	}

	static GameObject MusicManager(AudioClip clip, AudioClip titleMusic, bool in3D = false)
	{
		return LaunchTests.Scene("MusicManager", go =>
		{
			// In 3D the button is a unit box collider tapped through the camera. Otherwise it is a
			// GUI button object.
			if (in3D) go.AddComponent<BoxCollider>().size = Vector3.one;
			else LaunchTests.GuiButton(null, go: go);
			if (clip != null) go.AddComponent<AudioSource>().clip = clip;
			MusicManager music = go.AddComponent<MusicManager>();
			music.titleMusic = titleMusic;
			music.useButtonIn3D = in3D;
			if (in3D) go.AddComponent<ButtonIn3D>();
		});
	}

	[Fact]
	public void MusicManagerPlaysTitleMusicTogglesOnItsButtonAndTakesALaterScenesClip()
	{
		AudioClip titleMusic = new AudioClip { name = "Title" }, mapMusic = new AudioClip { name = "Map" };
		GameObject music = null;
		EngineHost.SceneBuilder = level =>
		{
			if (level == "TitleScene") music = MusicManager(new AudioClip(), titleMusic);
			else MusicManager(mapMusic, titleMusic);
		};
		LoadLevel("TitleScene");
		AudioSource audio = music.GetComponent<AudioSource>();
		Assert.True(audio.isPlaying);
		Assert.Same(titleMusic, audio.clip);
		// Full alpha shows the icon in the title scene. In the map scene it reads 0.
		Assert.Equal(1f, music.guiTexture.color.a);

		Tap(centre);
		// The first tap stores IsMusicOn as 1 and stops the music, and the second stores 0 and
		// resumes it.
		Assert.Equal(1, PlayerPrefs.GetInt("IsMusicOn"));
		Assert.False(audio.isPlaying);
		Tap(centre);
		Assert.Equal(0, PlayerPrefs.GetInt("IsMusicOn"));
		Assert.True(audio.isPlaying);

		LoadLevel("MapScene");
		// The map scene's new manager gives way to the kept one, which takes the map clip and
		// keeps playing.
		Assert.Single(Object.FindObjectsOfType<MusicManager>());
		Assert.True(music);
		Assert.Same(mapMusic, audio.clip);
		Assert.True(audio.isPlaying);
		Assert.Equal(0f, music.guiTexture.color.a);
	}

	[Fact]
	public void MusicManagerWithoutAudioMakesItsOwnAndTogglesAsAButtonIn3D()
	{
		AudioClip titleMusic = new AudioClip { name = "Title" };
		// Stored as 1, so music starts off. The manager adds its own AudioSource, since none was
		// given.
		PlayerPrefs.SetInt("IsMusicOn", 1);
		GameObject music = null;
		EngineHost.SceneBuilder = level =>
		{
			MainCamera().transform.position = new Vector3(0, 0, -10);
			music = MusicManager(null, titleMusic, true);
		};
		LoadLevel("TitleScene");
		AudioSource audio = music.GetComponent<AudioSource>();
		Assert.False(audio.isPlaying);

		Tap(music);
		Assert.Equal(0, PlayerPrefs.GetInt("IsMusicOn"));
		Assert.True(audio.isPlaying);
		Assert.Same(titleMusic, audio.clip);
		Tap(music);
		Assert.False(audio.isPlaying);
	}

	static GameObject Singleton(AudioClip clip, float volume = 1)
	{
		return LaunchTests.Scene("Music", go =>
		{
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.playOnAwake = false;
			go.AddComponent<MusicSingleton>();
		});
	}

	[Fact]
	public void MusicSingletonKeepsOneSourceThatTakesEachScenesClipUnlessSetMusicChoseOne()
	{
		AudioClip first = new AudioClip(), second = new AudioClip(), chosen = new AudioClip();
		AudioSource kept = Singleton(first).audio;
		Assert.True(kept.isPlaying);

		EngineHost.SceneBuilder = level => Singleton(second, 0.3f);
		LoadLevel("Next");
		// One singleton survives, and it takes the new scene's clip and 0.3 volume.
		Assert.Single(Object.FindObjectsOfType<MusicSingleton>());
		Assert.Same(second, kept.clip);
		Assert.Equal(0.3f, kept.volume);

		MusicSingleton.SetMusic(chosen);
		Assert.Same(chosen, kept.clip);
		kept.Stop();
		// A clip chosen by SetMusic stays through later loads and is started again.
		LoadLevel("Other");
		Assert.Same(chosen, kept.clip);
		Assert.True(kept.isPlaying);
	}

	[Fact]
	public void SoundEffectsButtonPlaysAtStartSkippingAnEmptySlotThenTheNextClipOnEachTap()
	{
		AudioClip a = new AudioClip(), b = new AudioClip();
		GameObject go = LaunchTests.GuiButton("Honk");
		AudioSource source = go.AddComponent<AudioSource>();
		SoundEffectsButton sounds = go.AddComponent<SoundEffectsButton>();
		// The empty first slot is skipped, so start-up plays a, and a tap moves on to b.
		sounds.audioClipArray = new[] { null, a, b };
		sounds.playAtStart = true;
		EngineHost.Frame();
		Assert.Same(a, source.clip);
		Assert.True(source.isPlaying);

		Tap(centre);
		Assert.Same(b, source.clip);
	}
}
