using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
	[Fact]
	public void SplashFadesInThenFadesOutToIntroScene()
	{
		RegisterEdition(true);
		MainCamera().gameObject.AddComponent<SplashSceneController>();

		EngineHost.Run(1);
		Assert.True(CameraFade.isFading);
		Assert.InRange(CameraFade.currentColor.a, 0.4f, 0.6f);

		EngineHost.Run(2.8f);
		Assert.Equal("", Application.loadedLevelName);
		Assert.Equal(0f, CameraFade.currentColor.a);

		EngineHost.Run(1.4f);
		Assert.Equal("IntroScene", Application.loadedLevelName);
		// The manager that outlived the load fades the new scene in.
		Assert.True(CameraFade.isFading);
		Assert.InRange(CameraFade.currentColor.a, 0.5f, 0.99f);
	}
}
