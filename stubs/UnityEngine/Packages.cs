// Stand-in for the Unity packages the game uses: post-processing, XR management, networking
// (UnityWebRequest, reading local files), UIElements and Android permissions. Post-processing
// and XR keep what is set on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
	public partial class ParameterOverride<T> { public T value; public bool overrideState; public ParameterOverride() { } public ParameterOverride(T v) { value = v; } public void Override(T v) { overrideState = true; value = v; } public static implicit operator T(ParameterOverride<T> p) => p.value; }
	public partial class FloatParameter : ParameterOverride<float> { }
	public partial class IntParameter : ParameterOverride<int> { }
	public partial class BoolParameter : ParameterOverride<bool> { }
	public partial class ColorParameter : ParameterOverride<Color> { }
	public partial class TextureParameter : ParameterOverride<Texture> { }
	public partial class Vector2Parameter : ParameterOverride<Vector2> { }
	public partial class Vector4Parameter : ParameterOverride<Vector4> { }
	public partial class PostProcessEffectSettings : ScriptableObject
	{
		public BoolParameter enabled = new BoolParameter { value = true };
		public bool active = true;
	}
	public partial class AmbientOcclusion : PostProcessEffectSettings { public FloatParameter intensity = new FloatParameter(); }
	public partial class Bloom : PostProcessEffectSettings { public FloatParameter intensity = new FloatParameter(), threshold = new FloatParameter(); }
	public partial class MotionBlur : PostProcessEffectSettings { public FloatParameter shutterAngle = new FloatParameter(); public IntParameter sampleCount = new IntParameter(); }
	public enum GradingMode { LowDefinitionRange, HighDefinitionRange, External }
	public partial class GradingModeParameter : ParameterOverride<GradingMode> { }
	public partial class ColorGrading : PostProcessEffectSettings { public GradingModeParameter gradingMode = new GradingModeParameter(); public TextureParameter ldrLut = new TextureParameter(); public FloatParameter saturation = new FloatParameter(), contrast = new FloatParameter(), postExposure = new FloatParameter(), temperature = new FloatParameter(), hueShift = new FloatParameter(), brightness = new FloatParameter(); public ColorParameter colorFilter = new ColorParameter { value = Color.white }; }
	public partial class DepthOfField : PostProcessEffectSettings { public FloatParameter focusDistance = new FloatParameter(), aperture = new FloatParameter(), focalLength = new FloatParameter(); }
	public partial class AutoExposure : PostProcessEffectSettings { public FloatParameter minLuminance = new FloatParameter(), maxLuminance = new FloatParameter(), keyValue = new FloatParameter(); }
	public partial class Vignette : PostProcessEffectSettings { public TextureParameter mask = new TextureParameter(); public FloatParameter intensity = new FloatParameter(), smoothness = new FloatParameter(); public ColorParameter color = new ColorParameter(); }
	public partial class PostProcessProfile : ScriptableObject
	{
		public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
		// A profile holds one settings object per effect type; the host adds them as the art asset would.
		public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
		{
			outSetting = settings.OfType<T>().FirstOrDefault();
			return outSetting != null;
		}
		public T GetSetting<T>() where T : PostProcessEffectSettings => settings.OfType<T>().FirstOrDefault();
		public bool HasSettings<T>() where T : PostProcessEffectSettings => settings.OfType<T>().Any();
		public T AddSettings<T>() where T : PostProcessEffectSettings { T s = ScriptableObject.CreateInstance<T>(); settings.Add(s); return s; }
	}
	public partial class PostProcessVolume : MonoBehaviour
	{
		public PostProcessProfile sharedProfile;
		public PostProcessProfile profile { get { return sharedProfile; } set { sharedProfile = value; } }
		public bool isGlobal;
		public float weight = 1f, priority, blendDistance;
	}
	public sealed partial class TemporalAntialiasing { public float jitterSpread = 0.75f, sharpness = 0.25f, stationaryBlending = 0.95f, motionBlending = 0.85f; }
	public partial class PostProcessLayer : MonoBehaviour
	{
		public enum Antialiasing { None, FastApproximateAntialiasing, SubpixelMorphologicalAntialiasing, TemporalAntialiasing }
		public Antialiasing antialiasingMode;
		public TemporalAntialiasing temporalAntialiasing = new TemporalAntialiasing();
		public Transform volumeTrigger;
		public LayerMask volumeLayer;
	}
}

namespace UnityEngine.XR.Management
{
	// No headset: the loader starts and stops nothing.
	public partial class XRManagerSettings : ScriptableObject
	{
		public bool isInitializationComplete { get; private set; }
		public object activeLoader => null;
		public void InitializeLoaderSync() { isInitializationComplete = false; }
		public System.Collections.IEnumerator InitializeLoader() { isInitializationComplete = false; yield break; }
		public void StartSubsystems() { }
		public void StopSubsystems() { }
		public void DeinitializeLoader() { isInitializationComplete = false; }
	}
	public partial class XRGeneralSettings : ScriptableObject
	{
		static XRGeneralSettings instance;
		public static XRGeneralSettings Instance => instance ??= new XRGeneralSettings();
		public XRManagerSettings Manager { get; set; } = new XRManagerSettings();
		public bool InitManagerOnStart;
	}
}

namespace UnityEngine.Networking
{
	// Requests for file:// addresses read the local file; other addresses fail (no network here).
	public partial class DownloadHandler : IDisposable
	{
		internal byte[] bytes = new byte[0];
		public byte[] data => bytes;
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		public bool isDone { get; internal set; }
		public void Dispose() { }
	}
	public partial class DownloadHandlerBuffer : DownloadHandler { }
	public partial class DownloadHandlerTexture : DownloadHandler
	{
		public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
	}
	public partial class DownloadHandlerAudioClip : DownloadHandler
	{
		internal string url; internal AudioType type;
		public DownloadHandlerAudioClip(string url, AudioType type) { this.url = url; this.type = type; }
		public bool streamAudio;
		// Decoding is the audio engine's work: the clip carries the file's name, and a WAV file's length.
		public AudioClip audioClip
		{
			get
			{
				int channels = 2, rate = 44100, samples = 0;
				if (bytes.Length > 44 && System.Text.Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF")
				{
					channels = Math.Max(1, (int)BitConverter.ToInt16(bytes, 22)); rate = Math.Max(1, BitConverter.ToInt32(bytes, 24));
					int bits = Math.Max(8, (int)BitConverter.ToInt16(bytes, 34));
					samples = (bytes.Length - 44) / (bits / 8) / channels;
				}
				else samples = rate * 180;
				AudioClip c = AudioClip.Create(Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(url)), samples, channels, rate, false);
				return c;
			}
		}
		public static AudioClip GetContent(UnityWebRequest www) => ((DownloadHandlerAudioClip)www.downloadHandler).audioClip;
	}
	public partial class UploadHandler : IDisposable { public void Dispose() { } }
	public partial class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
		public string url;
		public string method = "GET";
		public DownloadHandler downloadHandler;
		public UploadHandler uploadHandler;
		public Result result { get; private set; } = Result.InProgress;
		public string error { get; private set; }
		public long responseCode { get; private set; }
		public bool isDone { get; private set; }
		public bool isNetworkError => result == Result.ConnectionError;
		public bool isHttpError => result == Result.ProtocolError;
		public float downloadProgress => isDone ? 1f : 0f;
		public int timeout;
		public UnityWebRequest(string url) { this.url = url; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public static UnityWebRequest Get(string url) => new UnityWebRequest(url) { downloadHandler = new DownloadHandlerBuffer() };
		public void SetRequestHeader(string n, string v) { }
		public string GetResponseHeader(string n) => null;
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			downloadHandler ??= new DownloadHandlerBuffer();
			try
			{
				var u = new Uri(url);
				if (!u.IsFile) throw new IOException("Cannot connect to destination host");
				downloadHandler.bytes = File.ReadAllBytes(u.LocalPath);
				result = Result.Success; responseCode = 200;
			}
			catch (Exception e) { result = Result.ConnectionError; error = e.Message; }
			isDone = true; downloadHandler.isDone = true;
			return new UnityWebRequestAsyncOperation { webRequest = this };
		}
		public void Abort() { }
		public void Dispose() { }
	}
	public partial class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest; }
	public static partial class UnityWebRequestTexture { public static UnityWebRequest GetTexture(string url) => new UnityWebRequest(url) { downloadHandler = new DownloadHandlerTexture() }; }
	public static partial class UnityWebRequestMultimedia { public static UnityWebRequest GetAudioClip(string url, AudioType type) => new UnityWebRequest(url) { downloadHandler = new DownloadHandlerAudioClip(url, type) }; }
}

namespace UnityEngine.UIElements { public partial class VisualElement { } }

namespace UnityEngine.Android
{
	public static partial class Permission
	{
		public const string ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE", ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";
		public static bool HasUserAuthorizedPermission(string p) => true;
		public static void RequestUserPermission(string p) { }
	}
}
