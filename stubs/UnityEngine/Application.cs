// Stand-in for the Unity engine: Application, Screen and Debug on an Android device.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		Dutch = 9,
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Japanese = 22,
		Portuguese = 28,
		Russian = 30,
		Spanish = 34,
		Unknown = 42
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
		Landscape = 3
	}

	public static class Application
	{
		static string persistent = Path.Combine(AppContext.BaseDirectory, "PersistentData");

		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string loadedLevelName { get; internal set; } = "";
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		/// <summary>
		/// Unity's internetReachability and systemLanguage can only be read; here a host or test
		/// may set them, as it may Screen's width and height.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		/// Set by the host or a test: the save folder (created on first use).
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(persistent);
				return persistent;
			}
			set => persistent = value;
		}

		public static void LoadLevel(string name) => Engine.LoadScene(name);

		/// <summary>
		/// Unity ends the player here; this stub only sets a flag for the host to read.
		/// </summary>
		public static void Quit() => Engine.QuitRequested = true;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}

	public static class Debug
	{
		public static bool isDebugBuild { get; set; }

		public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
		public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + (message ?? "Null"));
		public static void LogError(object message) => Console.Out.WriteLine("Error: " + (message ?? "Null"));
	}
}
