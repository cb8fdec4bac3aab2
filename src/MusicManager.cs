using UnityEngine;
using System;

public class MusicManager : MonoBehaviour {
	private static MusicManager instance = null;
	public AudioClip titleMusic;
	public float volumeLevel = 0.5f;
	public string titleSceneName = "TitleScene";
	public bool useButtonIn3D;
	
	private static AudioClip currentClip;
	private static AudioSource musicAudio;
	
	private static bool isAwake;
	
	void Awake()
	{
		if (!isAwake)
		{
			// First instance of MusicManager - establish!
			isAwake = true;
			DontDestroyOnLoad(this);
			instance = this;
			if (audio!=null)
			{
				musicAudio = audio;
				currentClip = audio.clip;
				musicAudio.volume = volumeLevel;
				musicAudio.loop = true;
				
				// If music is already turned on, start playing the current clip immediately.
				if (PlayerPrefs.GetInt("IsMusicOn")==0 && audio)
				{
					PlayMusic();
				}
			}else
			{
				musicAudio = (AudioSource)gameObject.AddComponent("AudioSource");
				musicAudio.volume = volumeLevel;
				musicAudio.loop = true;
			}
		}else if (instance!=this)
		{
			// current music instance exists, and it's not this one.  Let's check to see if we find some music on startup.
			//  if the title scene is loaded, and there is a current track selected, then play music.
			if (Application.loadedLevelName==titleSceneName && PlayerPrefs.GetInt("IsMusicOn")==0)
			{
				currentClip = titleMusic ;
				PlayMusic();
			}else if (audio && instance.audio != audio)
			{
				// music manager is currently playing an instance, and this manager has music too.  We need to let the old manager pick up the track.
				currentClip = audio.clip;
				PlayMusic();
			}
			
			// Return without permanence on music manager.  We've transferred the current track (or no track) to the previous manager.
			Destroy(gameObject);
			return;
		}
		if (Application.loadedLevelName==titleSceneName )
		{
			currentClip = titleMusic;
			if (PlayerPrefs.GetInt("IsMusicOn")==0 && audio)
			{
				PlayMusic();
			}
		}
	}
	
	void Update()
	{
		if (useButtonIn3D)
		{
			// do nothing -- handled with Button2DStates custom script
		}else if (Application.loadedLevelName==titleSceneName)
		{
			Color guiColor = guiTexture.color;
			guiColor.a = 1;
			guiTexture.color = guiColor;
		}else
		{
			Color guiColor = guiTexture.color;
			guiColor.a = 0;
			guiTexture.color = guiColor;
		}
			
		if (useButtonIn3D)
		{
			if (GetComponent<ButtonIn3D>().IsTapped())
			{
				ToggleMusic();
			}
		}else 
		{
			if (Application.loadedLevelName==titleSceneName && GetComponent<Button2D>().IsTapped())
			{
				ToggleMusic();
			}
		}
	}
	
	public static void ToggleMusic()
	{
		bool isMusicOn = (PlayerPrefs.GetInt("IsMusicOn")==0);
		isMusicOn = !isMusicOn;
		PlayerPrefs.SetInt("IsMusicOn",Convert.ToInt32(!isMusicOn));
		if (isMusicOn)
		{
			PlayMusic();
		}
		else
		{
			musicAudio.Stop();
		}
	}
    
	// ----------------------------------
	// public methods to control playback
	// ----------------------------------
	public static void PauseMusic() {
	    if (instance)
		{
			musicAudio.Pause();
		}
	}
	public static void PlayMusic () {
		// configure and start
		if (instance)
		{
			PlayMusic(currentClip);
		}
	}
	public static void PlayMusic(AudioClip targetClip) {
		bool isMusicOn = (PlayerPrefs.GetInt("IsMusicOn")==0); 

		if (isMusicOn && instance!=null)
		{
		    instance.PlayMusicPrivate(targetClip);
		}
		currentClip = targetClip;
	}
	
	// -----------------
	// private interface
	// -----------------
	private void PlayMusicPrivate(AudioClip targetClip) {
		if (instance==null)
		{
			return;
		}
		if (musicAudio.clip!=null && musicAudio.clip==targetClip && musicAudio.isPlaying)
		{
			return;
		}
		musicAudio.Stop();
		musicAudio.clip = targetClip;
		musicAudio.loop = true;
		musicAudio.Play();
		musicAudio.loop = true;
	}
}
