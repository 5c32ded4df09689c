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
	/// <summary>
	/// Keeps runtime services in plain statics: Debug writes go to a replaceable TextWriter and on
	/// to logMessageReceived, PlayerPrefs live in a JSON file under persistentDataPath, and
	/// JsonUtility maps Unity's field rules onto Newtonsoft.Json.
	/// </summary>
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static partial class Debug
	{
		/// <summary>Where the log goes; the host may replace it (default: standard error).</summary>
		public static TextWriter output = Console.Error;
		static void Write(LogType type, string text, string trace = "")
		{
			output?.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
			Application.RaiseLog(text, trace, type);
		}
		public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
		/// <summary>
		/// The context object is dropped, where Unity uses it to point at that object in the
		/// editor.
		/// </summary>
		public static void Log(object message, Object context) => Log(message);
		public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
		public static void LogException(Exception e) => Write(LogType.Exception, e?.ToString(), e?.StackTrace ?? "");
		// Drawing in the editor's scene view: the renderer's work, nothing to keep.
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
	}

	public static partial class Application
	{
		static string data, persistent;
		/// <summary>The game's data folder; the host may set it (default: a folder under the temp path).</summary>
		public static string dataPath { get { return data ??= Folder("Data"); } set { data = value; } }
		public static string persistentDataPath { get { return persistent ??= Folder("Persistent"); } set { persistent = value; } }
		static string Folder(string n) { string p = Path.Combine(Path.GetTempPath(), "unity-standin", n); Directory.CreateDirectory(p); return p; }
		public static string version = "1.0";
		public static bool isEditor => false;
		public static bool isFocused = true;
		public static int targetFrameRate = -1;
		public static bool quitRequested { get; private set; }
		/// <summary>
		/// Only sets the flag, where Unity closes the player.
		/// </summary>
		public static void Quit() { quitRequested = true; }
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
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
		/// <summary>
		/// Every set writes the whole file at once, where Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		static void Set(string key, string v) { Values[key] = v; Save(); }
		public static void Save() { Directory.CreateDirectory(Path.GetDirectoryName(FilePath)); File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Get(key) ?? defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
		public static void SetString(string key, string value) => Set(key, value);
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
		public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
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

	public static partial class Screen
	{
		public static int width = 1920, height = 1080;
	}

	public enum CursorLockMode { None, Locked }
	public static partial class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	public partial class ScriptableObject : Object
	{
		/// <summary>
		/// Only runs the constructor, where Unity also calls Awake and OnEnable on the new
		/// instance.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}
}
