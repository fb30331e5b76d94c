// Stand-in for the Unity engine: Application, Screen, SystemInfo, Input and the other platform facts of a desktop player.
using System;
using System.IO;
using UnityEngine.Internal;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}

	public static class Application
	{
		public delegate void LowMemoryCallback();

		private static string dataPath_;
		private static string persistentDataPath_;

		public static event LowMemoryCallback lowMemory;

		// A desktop Linux player unless the host sets another (the Player's --platform).
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isPlaying => true;
		/// <summary>
		/// Stays false even when platform is set to Android or IPhonePlayer, where Unity reports
		/// true.
		/// </summary>
		public static bool isMobilePlatform => false;
		public static string version { get; set; } = "1.0";
		public static string productName { get; set; } = "Client";
		public static string companyName { get; set; } = "";
		public static string identifier { get; set; } = "client";
		public static int targetFrameRate { get; set; } = 30;
		public static bool runInBackground { get; set; } = true;

		// <repo>/Assets, found by walking up from the current directory, then from the program's folder.
		public static string dataPath
		{
			get
			{
				if (dataPath_ == null)
				{
					dataPath_ = FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory) ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
				}
				return dataPath_;
			}
			// Settable here; Unity's dataPath is read-only.
			set => dataPath_ = value;
		}

		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

		// A folder under the system temp folder unless the host sets one.
		public static string persistentDataPath
		{
			get
			{
				if (persistentDataPath_ == null)
				{
					persistentDataPath_ = Path.Combine(Path.GetTempPath(), "client-player-data");
				}
				Directory.CreateDirectory(persistentDataPath_);
				return persistentDataPath_;
			}
			// Unity's persistentDataPath is read-only; this stub lets it be set and then calls
			// PlayerPrefs.Unload.
			set
			{
				persistentDataPath_ = value;
				PlayerPrefs.Unload();
			}
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.RequestQuit();
		}

		/// <summary>
		/// Only logs the link; Unity opens it with the system's handler, such as the default
		/// browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

		// Lets the host or a test send the low-memory warning.
		public static void RaiseLowMemory() => lowMemory?.Invoke();

		private static string FindAssets(string start)
		{
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "Assets");
				if (Directory.Exists(candidate))
				{
					return candidate;
				}
			}
			return null;
		}
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here; in Unity Screen.width and height are read-only and change through
		/// SetResolution.
		/// </summary>
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get; set; } = 96f;
		public static bool fullScreen { get; set; }
		public static Rect safeArea => new Rect(0f, 0f, width, height);
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3
	}

	public enum OperatingSystemFamily
	{
		Other = 0,
		MacOSX = 1,
		Windows = 2,
		Linux = 3
	}

	public static class SystemInfo
	{
		public static string deviceModel => "PC";
		public static DeviceType deviceType => DeviceType.Desktop;
		public static string operatingSystem => Environment.OSVersion.ToString();
		/// <summary>
		/// Always Linux, even on another host, though operatingSystem reads the real one; Unity
		/// reports the running system's family.
		/// </summary>
		public static OperatingSystemFamily operatingSystemFamily => OperatingSystemFamily.Linux;
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Keypad0 = 256,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323,
		Mouse1 = 324
	}

	// No keyboard or mouse: the Player's typed commands stand in for them.
	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => false;
	}

	public class TouchScreenKeyboard
	{
		public static bool isSupported => false;
	}

	public class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}

	public static class Random
	{
		private static System.Random random_ = new System.Random();

		public static void InitState(int seed) => random_ = new System.Random(seed);
		public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : random_.Next(minInclusive, maxExclusive);
		/// <summary>
		/// NextDouble stays below 1, so maxInclusive itself is never returned, though Unity's float
		/// Range can return it.
		/// </summary>
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random_.NextDouble() * (maxInclusive - minInclusive);
	}

	// Java classes exist only on Android; here they hold nothing and answer defaults.
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) => default;
		public T Get<T>(string fieldName) => default;
		public T GetStatic<T>(string fieldName) => default;
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
