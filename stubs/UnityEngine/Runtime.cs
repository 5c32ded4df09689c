// Stand-in for the Unity engine: Debug, Input, Application, PlayerPrefs, JsonUtility, Screen,
// Cursor, attributes and other runtime services, written from Unity's documented behaviour.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static partial class Debug
	{
		/// <summary>Where the log goes; the host may replace it (default: standard error).</summary>
		public static TextWriter output = Console.Error;
		public static bool isDebugBuild => true;
		static void Write(LogType type, string text, string trace = "")
		{
			output?.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
			Application.RaiseLog(text, trace, type);
		}
		public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception e) => Write(LogType.Exception, e?.ToString(), e?.StackTrace ?? "");
		public static void LogException(Exception e, Object context) => LogException(e);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message?.ToString()); }
		// Drawing in the editor's scene view: the renderer's work, nothing to keep.
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
		public static void Break() { }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum SystemLanguage { English = 10, Hungarian = 18, German = 15, French = 14, Unknown = 43 }

	public static partial class Application
	{
		static string data, persistent;
		/// <summary>The game's data folder; the host may set it (default: a folder under the temp path).</summary>
		public static string dataPath { get { return data ??= Folder("Data"); } set { data = value; } }
		public static string persistentDataPath { get { return persistent ??= Folder("Persistent"); } set { persistent = value; } }
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static string temporaryCachePath => Path.GetTempPath();
		static string Folder(string n) { string p = Path.Combine(Path.GetTempPath(), "unity-standin", n); Directory.CreateDirectory(p); return p; }
		public static string version = "1.0";
		public static string productName = "game";
		public static string companyName = "";
		public static string unityVersion => "stand-in";
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isFocused = true;
		public static bool isMobilePlatform => false;
		public static bool runInBackground = true;
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static bool quitRequested { get; private set; }
		public static void Quit() { quitRequested = true; }
		public static void Quit(int exitCode) { quitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event Action quitting;
		internal static void RaiseLog(string text, string trace, LogType type) => logMessageReceived?.Invoke(text, trace, type);
	}

	public static partial class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>() : new Dictionary<string, string>();
				}
				return values;
			}
		}
		static string Get(string key) => Values.TryGetValue(key, out string v) ? v : null;
		static void Set(string key, string v) { Values[key] = v; Save(); }
		public static void Save() { Directory.CreateDirectory(Path.GetDirectoryName(FilePath)); File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Get(key) ?? defaultValue;
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => int.TryParse(Get(key), out int v) ? v : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
		public static void SetString(string key, string value) => Set(key, value);
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
	}

	public static partial class JsonUtility
	{
		// Unity's rules: public fields and [SerializeField] private fields, no properties, no statics.
		class UnityContract : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var l = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !typeof(Object).IsAssignableFrom(f.FieldType)) l.Add(f);
				return l;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
			{
				JsonProperty p = base.CreateProperty(member, ms);
				p.Readable = p.Writable = true;
				return p;
			}
		}
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityContract(), ReferenceLoopHandling = ReferenceLoopHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace };
		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
		public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, settings);
		public static void FromJsonOverwrite(string json, object target) => JsonConvert.PopulateObject(json, target, settings);
	}

	// Copying to the system clipboard is the host's; the copy is kept in systemCopyBuffer.
	public partial class TextEditor
	{
		public string text = "";
		int start, end;
		public void SelectAll() { start = 0; end = text.Length; }
		public void Copy() { GUIUtility.systemCopyBuffer = text.Substring(start, end - start); }
	}
	public static partial class GUIUtility { public static string systemCopyBuffer = ""; }
	// What a camera renders is blank: a screenshot is a blank image of the screen's size.
	public static partial class ScreenCapture
	{
		public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
		public static void CaptureScreenshot(string filename, int superSize)
		{
			var t = new Texture2D(Screen.width * Math.Max(1, superSize), Screen.height * Math.Max(1, superSize));
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
			File.WriteAllBytes(path, t.EncodeToPNG());
		}
	}
	public partial struct Resolution { public int width, height, refreshRate; public override string ToString() => width + " x " + height; }
	public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

	public static partial class Screen
	{
		public static int width = 1920, height = 1080;
		public static bool fullScreen = true;
		public static FullScreenMode fullScreenMode = FullScreenMode.FullScreenWindow;
		public static float dpi => 96f;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; }
	}

	public enum CursorLockMode { None, Locked, Confined }
	public static partial class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int a, int b) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int l) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class NonReorderableAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } public RequireComponent(Type a, Type b) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string n) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

	public partial class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
		public static ScriptableObject CreateInstance(Type t) => (ScriptableObject)Activator.CreateInstance(t, true);
	}

	public static partial class Resources
	{
		/// <summary>What the host put into the project's Resources folders, by path.</summary>
		public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out Object o) ? o as T : null;
		public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var l = new List<T>();
			foreach (var kv in assets) if (kv.Key.StartsWith(path) && kv.Value is T t) l.Add(t);
			return l.ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public static partial class SystemInfo
	{
		public static string deviceUniqueIdentifier => Environment.MachineName;
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static int processorCount => Environment.ProcessorCount;
		public static int systemMemorySize => 16384;
		public static string graphicsDeviceName => "stand-in";
	}
}
