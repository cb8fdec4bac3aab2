// The start: plays Unity's part for the game's first scene, the splash screen, in the free edition.
// It builds that scene and runs the frame loop for the seconds given on the command line.
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
		EngineHost.Reset();
		EngineHost.RegisterResource("FreeVsPaidSettings", EngineHost.BuildPrefab(() =>
		{
			GameObject settings = new GameObject("FreeVsPaidSettings");
			settings.AddComponent<FreeVsPaidStorageAsset>().isFreeVersion = true;
			return settings;
		}));

		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<SplashSceneController>();

		Debug.Log("Running the splash scene for " + seconds + " s");
		EngineHost.Run(seconds);
		Debug.Log("Stopped at " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s in " + Application.loadedLevelName);
		return 0;
	}
}
