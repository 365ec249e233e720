// Stand-in for the Unity engine's Application, Screen, SystemInfo and Debug: a standalone player with a 960x640 screen.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		// The player runs as a Linux player; a test may have it run as another platform's.
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static string persistentDataPath { get { return Folder(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create)); } }
		public static string temporaryCachePath { get { return Folder(Path.GetTempPath()); } }

		static string Folder(string under)
		{
			return Directory.CreateDirectory(Path.Combine(under, "unity-player", "Game")).FullName;
		}

		// As in the engine, the level changes at the end of the frame: every object not kept by DontDestroyOnLoad goes.
		public static void LoadLevel(string name)
		{
			Engine.levelToLoad = name;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logCallback;

		public static void RegisterLogCallback(LogCallback handler)
		{
			logCallback = handler;
		}

		// The player ends at the end of the frame, after PlayerPrefs are written.
		public static void Quit()
		{
			Engine.quit = true;
		}
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		public static int graphicsMemorySize { get { return 0; } }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		static void Logged(object message, LogType type)
		{
			if (Application.logCallback != null)
				Application.logCallback(message == null ? "Null" : message.ToString(), Environment.StackTrace, type);
		}

		public static void Log(object message)
		{
			Console.WriteLine(message);
			Logged(message, LogType.Log);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
			Logged(message, LogType.Warning);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
			Logged(message, LogType.Error);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine(exception);
			Logged(exception, LogType.Exception);
		}
	}
}
