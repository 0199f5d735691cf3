// Part of the plain stand-in of Unity's API (not Unity): Debug, Application and Resources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		/// <summary>
		/// Log callbacks and hostLog get an empty stack trace from Log, LogWarning and LogError
		/// here, whereas Unity passes the call stack of the code that logged.
		/// </summary>
		public static void Log(object message) { Application.Report(Str(message), "", LogType.Log); }
		public static void LogWarning(object message) { Application.Report(Str(message), "", LogType.Warning); }
		public static void LogError(object message) { Application.Report(Str(message), "", LogType.Error); }
		public static void LogException(Exception exception)
		{
			Application.Report(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		static readonly List<LogCallback> callbacks = new List<LogCallback>();
		// Where the log goes besides the callbacks: the start prints it; tests may read it.
		public static Action<string, string, LogType> hostLog = (c, s, t) => Console.WriteLine("[" + t + "] " + c + (t == LogType.Exception ? "\n" + s : ""));

		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static int loadedLevel { get { return Engine.loadedLevel; } }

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
		/// <summary>
		/// Only writes a log line here, unlike Unity, which opens the URL.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		// The host registers the assets that scripts load by path.
		public static void Register(string path, Object asset) { assets[path] = asset; }
		public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
		internal static void Clear() { assets.Clear(); }
	}
}
