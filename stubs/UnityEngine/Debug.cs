// Part of the plain stand-in of Unity's API (not Unity): Debug, Application, Resources and PlayerPrefs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13 }

	public static class Debug
	{
		public static void Log(object message) { Application.Report(Str(message), "", LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Application.Report(Str(message), "", LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Application.Report(Str(message), "", LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception)
		{
			Application.Report(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
		public static bool isDebugBuild { get { return true; } }
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		static readonly List<LogCallback> callbacks = new List<LogCallback>();
		public static event LogCallback logMessageReceived { add { callbacks.Add(value); } remove { callbacks.Remove(value); } }
		// Where the log goes besides the callbacks: the start prints it; tests may read it.
		public static Action<string, string, LogType> hostLog = (c, s, t) => Console.WriteLine("[" + t + "] " + c + (t == LogType.Exception ? "\n" + s : ""));

		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }
		public static string lastOpenedURL { get; private set; }

		[Obsolete] public static void RegisterLogCallback(LogCallback handler) { callbacks.Clear(); if (handler != null) callbacks.Add(handler); }
		internal static void Report(string condition, string stack, LogType type)
		{
			hostLog?.Invoke(condition, stack, type);
			foreach (LogCallback cb in callbacks.ToArray()) cb(condition, stack, type);
		}
		internal static void ClearCallbacks() { callbacks.Clear(); }
		public static void LoadLevel(int index) { Engine.RequestLevel(index); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLevelAsync(index); }
		public static void Quit() { Engine.quitRequested = true; }
		public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL " + url); }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		// The host registers the assets that scripts load by path.
		public static void Register(string path, Object asset) { assets[path] = asset; }
		public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
		public static Object Load(string path, Type systemTypeInstance) { Object o = Load(path); return systemTypeInstance.IsInstanceOfType(o) ? o : null; }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		internal static void Clear() { assets.Clear(); }
	}
}
