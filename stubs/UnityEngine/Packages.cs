// Stand-in for the Unity packages the game uses: post-processing, XR management, networking
// (UnityWebRequest, reading local files), UIElements and Android permissions. Post-processing
// and XR keep what is set on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
	public partial class ParameterOverride<T> { public T value; public static implicit operator T(ParameterOverride<T> p) => p.value; }
	public partial class FloatParameter : ParameterOverride<float> { }
	public partial class BoolParameter : ParameterOverride<bool> { }
	public partial class TextureParameter : ParameterOverride<Texture> { }
	public partial class PostProcessEffectSettings : ScriptableObject
	{
		public BoolParameter enabled = new BoolParameter { value = true };
	}
	public partial class AmbientOcclusion : PostProcessEffectSettings { }
	public partial class Bloom : PostProcessEffectSettings { }
	public partial class MotionBlur : PostProcessEffectSettings { public FloatParameter shutterAngle = new FloatParameter(); }
	public enum GradingMode { LowDefinitionRange, External }
	public partial class GradingModeParameter : ParameterOverride<GradingMode> { }
	public partial class ColorGrading : PostProcessEffectSettings { public GradingModeParameter gradingMode = new GradingModeParameter(); public TextureParameter ldrLut = new TextureParameter(); public FloatParameter saturation = new FloatParameter(), temperature = new FloatParameter(); }
	public partial class DepthOfField : PostProcessEffectSettings { public FloatParameter focusDistance = new FloatParameter(); }
	public partial class AutoExposure : PostProcessEffectSettings { }
	public partial class Vignette : PostProcessEffectSettings { public TextureParameter mask = new TextureParameter(); }
	public partial class PostProcessProfile : ScriptableObject
	{
		public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
		// A profile holds one settings object per effect type; the host adds them as the art asset would.
		public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
		{
			outSetting = settings.OfType<T>().FirstOrDefault();
			return outSetting != null;
		}
		public T AddSettings<T>() where T : PostProcessEffectSettings { T s = ScriptableObject.CreateInstance<T>(); settings.Add(s); return s; }
	}
	public partial class PostProcessVolume : MonoBehaviour
	{
		public PostProcessProfile sharedProfile;
		/// <summary>
		/// This stub returns the shared profile itself. Unity's profile getter makes an instance
		/// copy on first use, so changes to it leave the shared asset alone.
		/// </summary>
		public PostProcessProfile profile { get { return sharedProfile; } set { sharedProfile = value; } }
		public float weight = 1f;
	}
	public sealed partial class TemporalAntialiasing { public float jitterSpread = 0.75f, sharpness = 0.25f, stationaryBlending = 0.95f, motionBlending = 0.85f; }
	public partial class PostProcessLayer : MonoBehaviour
	{
		public enum Antialiasing { None, TemporalAntialiasing }
		public Antialiasing antialiasingMode;
		public TemporalAntialiasing temporalAntialiasing = new TemporalAntialiasing();
	}
}

namespace UnityEngine.XR.Management
{
	// No headset: the loader starts and stops nothing.
	public partial class XRManagerSettings : ScriptableObject
	{
		public bool isInitializationComplete { get; private set; }
		public void InitializeLoaderSync() { isInitializationComplete = false; }
		public void StartSubsystems() { }
		public void StopSubsystems() { }
		public void DeinitializeLoader() { isInitializationComplete = false; }
	}
	public partial class XRGeneralSettings : ScriptableObject
	{
		static XRGeneralSettings instance;
		public static XRGeneralSettings Instance => instance ??= new XRGeneralSettings();
		public XRManagerSettings Manager { get; set; } = new XRManagerSettings();
	}
}

namespace UnityEngine.Networking
{
	// Requests for file:// addresses read the local file; other addresses fail (no network here).
	public partial class DownloadHandler : IDisposable
	{
		internal byte[] bytes = new byte[0];
		public bool isDone { get; internal set; }
		public void Dispose() { }
	}
	public partial class DownloadHandlerBuffer : DownloadHandler { }
	public partial class DownloadHandlerAudioClip : DownloadHandler
	{
		internal string url; internal AudioType type;
		public DownloadHandlerAudioClip(string url, AudioType type) { this.url = url; this.type = type; }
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
				return AudioClip.Create(Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(url)), samples, channels, rate, false);
			}
		}
		public static AudioClip GetContent(UnityWebRequest www) => ((DownloadHandlerAudioClip)www.downloadHandler).audioClip;
	}
	public partial class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError }
		public string url;
		public DownloadHandler downloadHandler;
		public Result result { get; private set; } = Result.InProgress;
		public string error { get; private set; }
		public long responseCode { get; private set; }
		public bool isDone { get; private set; }
		public UnityWebRequest(string url) { this.url = url; }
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
			// The file is read inside SendWebRequest, so the request is already done when the
			// operation is returned. Unity finishes the request over later frames.
			return new UnityWebRequestAsyncOperation { webRequest = this };
		}
		public void Dispose() { }
	}
	public partial class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest; }
	public static partial class UnityWebRequestMultimedia { public static UnityWebRequest GetAudioClip(string url, AudioType type) => new UnityWebRequest(url) { downloadHandler = new DownloadHandlerAudioClip(url, type) }; }
}

namespace UnityEngine.UIElements { public partial class VisualElement { } }

namespace UnityEngine.Android
{
	public static partial class Permission { }
}
