// Stand-in for UnityEngine: Time, Debug, Application, Screen, QualitySettings, GL, GUI, ScreenCapture and their enums.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Time
	{
		internal static float t, ut, dt, udt, levelLoad, fixedT;
		internal static int frames;
		internal static bool inFixed;
		internal static void Reset() { t = ut = dt = udt = levelLoad = fixedT = 0f; frames = 0; inFixed = false; timeScale = 1f; fixedDeltaTime = 0.02f; }
		public static float time => inFixed ? fixedT : t;
		public static float deltaTime => inFixed ? fixedDeltaTime : dt;
		public static float unscaledTime => ut;
		public static float unscaledDeltaTime => udt;
		/// <summary>
		/// Same as unscaledTime here, so it stays fixed within a frame, whereas Unity's advances in
		/// real time, even during a frame.
		/// </summary>
		public static float realtimeSinceStartup => ut;
		public static float fixedTime => fixedT;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float timeSinceLevelLoad => t - levelLoad;
		public static int frameCount => frames;
	}

	public static class Debug
	{
		/// <summary>
		/// Fixed at false here, whereas Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild => false;
		public static void Log(object message) => EngineHost.Print(message?.ToString() ?? "Null");
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => EngineHost.Print("[warning] " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => EngineHost.Print("[error] " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => EngineHost.Print("[exception] " + exception);
		public static void LogException(Exception exception, Object context) => LogException(exception);
	}

	public static class Application
	{
		internal static string persistent = "", cache = "";
		/// <summary>
		/// Fixed at Android, and isMobilePlatform at true, whatever machine runs the stub, whereas
		/// Unity reports the real platform.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isMobilePlatform => true;
		public static bool isPlaying => true;
		public static string version => "1.0";
		public static string persistentDataPath => persistent;
		public static string temporaryCachePath => cache;
		public static NetworkReachability internetReachability => EngineHost.Reachability;
		public static SystemLanguage systemLanguage => EngineHost.SystemLanguage;
		public static void OpenURL(string url) => EngineHost.Print("[url] " + url);
		public static void Quit() { EngineHost.Print("[quit]"); EngineHost.QuitRequested = true; }
		public static void Quit(int exitCode) => Quit();
		public static bool CanStreamedLevelBeLoaded(string levelName) => EngineHost.SceneIndex(levelName) >= 0;
		public static bool CanStreamedLevelBeLoaded(int levelIndex) => levelIndex >= 0 && levelIndex < EngineHost.sceneNames.Count;
	}

	public sealed class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen
	{
		internal static int w = 1280, h = 720;
		internal static void Reset() { w = 1280; h = 720; sleepTimeout = SleepTimeout.SystemSetting; fullScreen = true; }
		public static int width => w;
		public static int height => h;
		public static float dpi => 320f;
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; fullScreen = fullscreen; }
	}

	public static class QualitySettings
	{
		static int level = 2;
		internal static void Reset() => level = 2;
		public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Mathf.Clamp(index, 0, names.Length - 1);
	}

	public sealed class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public class GUI
	{
		public static Color color { get; set; } = Color.white;
		/// <summary>
		/// Draws nothing and never reports a click, whereas Unity draws the button in OnGUI and
		/// returns true when it is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) => false;
	}

	public static class ScreenCapture
	{
		/// <summary>
		/// Only prints the name and ignores superSize, whereas Unity saves an image of the screen.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize) => EngineHost.Print("[screenshot] " + filename);
		public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);
	}
}
