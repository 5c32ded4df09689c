// Stand-in for the Unity engine: audio, animation, particles, terrain, joints and wheels. Sound
// output, animation and particles are the engine's work: these keep what is set on them. An
// AudioSource plays for its clip's length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MOD = 12, IT = 10, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

	public partial class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
		float[] data = new float[0];
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency, data = new float[lengthSamples * channels] };
		}
		public bool SetData(float[] d, int offset) { Array.Copy(d, 0, data, offset, Math.Min(d.Length, data.Length - offset)); return true; }
		public bool GetData(float[] d, int offset) { Array.Copy(data, offset, d, 0, Math.Min(d.Length, data.Length - offset)); return true; }
		public bool LoadAudioData() => true;
	}

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f, dopplerLevel = 1f, panStereo, spread, reverbZoneMix = 1f, priority = 128;
		public bool loop, playOnAwake = true, mute, bypassEffects, bypassReverbZones, ignoreListenerPause, ignoreListenerVolume, spatialize;
		public AudioRolloffMode rolloffMode;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		float startedAt = -1f, pausedAt = -1f;
		float playTime;
		public float time { get { return isPlaying ? (Time.time - startedAt) * Math.Abs(pitch) % Math.Max(Length, 1e-6f) : playTime; } set { playTime = value; if (startedAt >= 0f) startedAt = Time.time - value / Math.Max(Math.Abs(pitch), 1e-6f); } }
		float Length => clip != null ? clip.length : 0f;
		public int timeSamples { get { return clip != null ? (int)(time * clip.frequency) : 0; } set { if (clip != null) time = (float)value / clip.frequency; } }
		public bool isPlaying => startedAt >= 0f && pausedAt < 0f && clip != null && (loop || (Time.time - startedAt) * Math.Abs(pitch) < Length);
		void Awake() { if (playOnAwake && clip != null) Play(); }
		public void Play() { startedAt = Time.time - playTime / Math.Max(Math.Abs(pitch), 1e-6f); pausedAt = -1f; playTime = 0f; }
		public void Play(ulong delay) => Play();
		public void PlayDelayed(float delay) { Play(); startedAt += delay; }
		public void PlayScheduled(double time) => Play();
		public void Stop() { startedAt = -1f; pausedAt = -1f; playTime = 0f; }
		public void Pause() { if (startedAt >= 0f) { pausedAt = Time.time; playTime = time; } }
		public void UnPause() { if (pausedAt >= 0f) { startedAt += Time.time - pausedAt; pausedAt = -1f; } }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { oneShots.Add((c, Time.time)); }
		internal readonly List<(AudioClip, float)> oneShots = new List<(AudioClip, float)>();
		public static void PlayClipAtPoint(AudioClip c, Vector3 p) => PlayClipAtPoint(c, p, 1f);
		public static void PlayClipAtPoint(AudioClip c, Vector3 p, float volume)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = p;
			var s = go.AddComponent<AudioSource>(); s.clip = c; s.volume = volume; s.Play();
			Destroy(go, c != null ? c.length : 0f);
		}
		public void SetSpatializerFloat(int i, float v) { }
		public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
	}
	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }
	public partial class AudioListener : Behaviour { public static float volume = 1f; public static bool pause; }
	public partial class AudioReverbZone : Behaviour { public float minDistance = 10f, maxDistance = 15f; }
	public partial class AudioLowPassFilter : Behaviour { public float cutoffFrequency = 5000f, lowpassResonanceQ = 1f; }
	public partial class AudioHighPassFilter : Behaviour { public float cutoffFrequency = 5000f, highpassResonanceQ = 1f; }
	public partial class AudioDistortionFilter : Behaviour { public float distortionLevel = 0.5f; }
	public partial class AudioEchoFilter : Behaviour { public float delay = 500f, decayRatio = 0.5f, wetMix = 1f, dryMix = 1f; }
	public static partial class AudioSettings { public static int outputSampleRate => 48000; public static double dspTime => Time.unscaledTime; }

	namespace Audio
	{
		public partial class AudioMixer : Object
		{
			readonly Dictionary<string, float> values = new Dictionary<string, float>();
			public bool SetFloat(string n, float v) { values[n] = v; return true; }
			public bool GetFloat(string n, out float v) => values.TryGetValue(n, out v);
			public AudioMixerGroup[] FindMatchingGroups(string path) => new AudioMixerGroup[0];
		}
		public partial class AudioMixerGroup : Object { public AudioMixer audioMixer; }
	}

	public partial class AnimationClip : Object { public float length = 1f, frameRate = 60f; public WrapMode wrapMode; public bool legacy; }
	public partial class AnimationState
	{
		public string name; public AnimationClip clip; public float time, speed = 1f, weight, normalizedTime; public bool enabled; public WrapMode wrapMode;
		public float length => clip != null ? clip.length : 0f;
	}
	public partial class Animation : Behaviour, IEnumerable<AnimationState>
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		string playing; float playStart;
		public AnimationState this[string n] { get { if (!states.TryGetValue(n, out AnimationState s)) states[n] = s = new AnimationState { name = n }; return s; } }
		public void AddClip(AnimationClip c, string n) { this[n].clip = c; }
		public bool Play() => Play(clip != null ? clip.name : states.Keys.FirstOrDefault());
		public bool Play(string n) { if (n == null) return false; playing = n; playStart = Time.time; this[n].enabled = true; return true; }
		public bool Play(string n, PlayMode mode) => Play(n);
		public void CrossFade(string n, float fade = 0.3f) => Play(n);
		public void Stop() { playing = null; }
		public void Stop(string n) { if (playing == n) playing = null; }
		public void Rewind() { playStart = Time.time; }
		public bool IsPlaying(string n) => playing == n && isPlaying;
		public bool isPlaying => playing != null && (this[playing].wrapMode == WrapMode.Loop || wrapMode == WrapMode.Loop || Time.time - playStart < this[playing].length / Math.Max(this[playing].speed, 1e-6f));
		public void Sample() { }
		public IEnumerator<AnimationState> GetEnumerator() => states.Values.GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	}
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
	public enum AvatarIKHint { LeftKnee, RightKnee, LeftElbow, RightElbow }
	public enum HumanBodyBones { Hips = 0, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head, LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand }
	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
	public partial class RuntimeAnimatorController : Object { public AnimationClip[] animationClips = new AnimationClip[0]; }
	public partial class Avatar : Object { }
	public abstract partial class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
	public partial struct AnimatorStateInfo
	{
		internal int hash; internal float start, len;
		public float normalizedTime => len > 0f ? (Time.time - start) / len : 0f;
		public float length => len;
		public int shortNameHash => hash;
		public int fullPathHash => hash;
		public bool IsName(string n) => Animator.StringToHash(n) == hash || hash == Animator.StringToHash(n.Substring(n.LastIndexOf('.') + 1));
	}
	public partial class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		readonly Dictionary<int, (int hash, float start)> layers = new Dictionary<int, (int, float)>();
		readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public Avatar avatar;
		public float speed = 1f;
		public bool applyRootMotion, fireEvents = true, keepAnimatorControllerStateOnDisable, logWarnings = true;
		public AnimatorCullingMode cullingMode;
		public AnimatorUpdateMode updateMode;
		public bool isInitialized => true;
		public static int StringToHash(string n) { unchecked { int h = 23; foreach (char c in n ?? "") h = h * 31 + c; return h; } }
		T Get<T>(int id) => parameters.TryGetValue(id, out object v) && v is T t ? t : default;
		public void SetFloat(string n, float v) => parameters[StringToHash(n)] = v;
		public void SetFloat(int id, float v) => parameters[id] = v;
		public void SetFloat(string n, float v, float dampTime, float deltaTime) => parameters[StringToHash(n)] = v;
		public float GetFloat(string n) => Get<float>(StringToHash(n));
		public float GetFloat(int id) => Get<float>(id);
		public void SetBool(string n, bool v) => parameters[StringToHash(n)] = v;
		public void SetBool(int id, bool v) => parameters[id] = v;
		public bool GetBool(string n) => Get<bool>(StringToHash(n));
		public bool GetBool(int id) => Get<bool>(id);
		public void SetInteger(string n, int v) => parameters[StringToHash(n)] = v;
		public void SetInteger(int id, int v) => parameters[id] = v;
		public int GetInteger(string n) => Get<int>(StringToHash(n));
		public void SetTrigger(string n) => parameters[StringToHash(n)] = true;
		public void SetTrigger(int id) => parameters[id] = true;
		public void ResetTrigger(string n) => parameters[StringToHash(n)] = false;
		public void ResetTrigger(int id) => parameters[id] = false;
		public void Play(string state, int layer = -1, float normalizedTime = 0f) => Play(StringToHash(state), layer, normalizedTime);
		public void Play(int hash, int layer = -1, float normalizedTime = 0f) { layers[Math.Max(layer, 0)] = (hash, Time.time); }
		public void CrossFade(string state, float t, int layer = -1, float normalizedTime = 0f) => Play(state, layer, normalizedTime);
		public void CrossFadeInFixedTime(string state, float t, int layer = -1, float fixedTime = 0f) => Play(state, layer, 0f);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => layers.TryGetValue(layer, out var s) ? new AnimatorStateInfo { hash = s.hash, start = s.start, len = 1f } : default;
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => default;
		public bool IsInTransition(int layer) => false;
		public void SetLayerWeight(int layer, float w) => layerWeights[layer] = w;
		public float GetLayerWeight(int layer) => layerWeights.TryGetValue(layer, out float w) ? w : (layer == 0 ? 1f : 0f);
		public int layerCount => Math.Max(1, layerWeights.Count);
		public void Rebind() { parameters.Clear(); layers.Clear(); }
		public void Update(float dt) { }
		public Transform GetBoneTransform(HumanBodyBones bone) => null;
		readonly Dictionary<AvatarIKGoal, (Vector3 p, Quaternion r, float pw, float rw)> ik = new Dictionary<AvatarIKGoal, (Vector3, Quaternion, float, float)>();
		public void SetIKPosition(AvatarIKGoal g, Vector3 p) { ik.TryGetValue(g, out var v); v.p = p; ik[g] = v; }
		public void SetIKRotation(AvatarIKGoal g, Quaternion r) { ik.TryGetValue(g, out var v); v.r = r; ik[g] = v; }
		public void SetIKPositionWeight(AvatarIKGoal g, float w) { ik.TryGetValue(g, out var v); v.pw = w; ik[g] = v; }
		public void SetIKRotationWeight(AvatarIKGoal g, float w) { ik.TryGetValue(g, out var v); v.rw = w; ik[g] = v; }
		public Vector3 GetIKPosition(AvatarIKGoal g) => ik.TryGetValue(g, out var v) ? v.p : Vector3.zero;
		public void SetLookAtPosition(Vector3 p) { }
		public void SetLookAtWeight(float w, float body = 0f, float head = 1f, float eyes = 0f, float clamp = 0.5f) { }
		public void SetIKHintPosition(AvatarIKHint h, Vector3 p) { }
		public void SetIKHintPositionWeight(AvatarIKHint h, float w) { }
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
	public enum ParticleSystemSimulationSpace { Local, World, Custom }
	public partial struct ParticleSystemMinMaxCurve
	{
		public float constant, constantMin, constantMax;
		public ParticleSystemMinMaxCurve(float c) { constant = constantMin = constantMax = c; }
		public static implicit operator ParticleSystemMinMaxCurve(float c) => new ParticleSystemMinMaxCurve(c);
	}
	public partial struct ParticleSystemMinMaxGradient
	{
		public Color color, colorMin, colorMax;
		public ParticleSystemMinMaxGradient(Color c) { color = colorMin = colorMax = c; }
		public static implicit operator ParticleSystemMinMaxGradient(Color c) => new ParticleSystemMinMaxGradient(c);
	}
	public partial class ParticleSystem : Component
	{
		// Module structs in Unity write through to the system; here they are views on its fields.
		public partial struct MainModule
		{
			internal ParticleSystem ps;
			public ParticleSystemMinMaxCurve startSize { get { return ps.startSize; } set { ps.startSize = value; } }
			public ParticleSystemMinMaxCurve startSpeed { get { return ps.startSpeed; } set { ps.startSpeed = value; } }
			public ParticleSystemMinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
			public ParticleSystemMinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value; } }
			public ParticleSystemMinMaxCurve gravityModifier { get { return ps.gravityModifier; } set { ps.gravityModifier = value; } }
			public ParticleSystemSimulationSpace simulationSpace { get { return ps.simulationSpace; } set { ps.simulationSpace = value; } }
			public bool loop { get { return ps.loop; } set { ps.loop = value; } }
			public float duration { get { return ps.duration; } set { ps.duration = value; } }
			public float simulationSpeed { get { return ps.simulationSpeed; } set { ps.simulationSpeed = value; } }
			public int maxParticles { get { return ps.maxParticles; } set { ps.maxParticles = value; } }
			public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
			public Transform customSimulationSpace { get { return ps.customSimulationSpace; } set { ps.customSimulationSpace = value; } }
		}
		public partial struct EmissionModule
		{
			internal ParticleSystem ps;
			public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
			public ParticleSystemMinMaxCurve rateOverTime { get { return ps.rateOverTime; } set { ps.rateOverTime = value; } }
			public ParticleSystemMinMaxCurve rateOverDistance { get { return ps.rateOverDistance; } set { ps.rateOverDistance = value; } }
			public float rateOverTimeMultiplier { get { return ps.rateOverTime.constant; } set { ps.rateOverTime = value; } }
			public float rateOverDistanceMultiplier { get { return ps.rateOverDistance.constant; } set { ps.rateOverDistance = value; } }
		}
		public partial struct TriggerModule
		{
			internal ParticleSystem ps;
			public bool enabled { get { return ps.triggerEnabled; } set { ps.triggerEnabled = value; } }
			public void SetCollider(int index, Component c) { while (ps.triggerColliders.Count <= index) ps.triggerColliders.Add(null); ps.triggerColliders[index] = c; }
			public Component GetCollider(int index) => index < ps.triggerColliders.Count ? ps.triggerColliders[index] : null;
			public int colliderCount => ps.triggerColliders.Count;
		}
		public partial struct ShapeModule
		{
			internal ParticleSystem ps;
			public float radius { get { return ps.shapeRadius; } set { ps.shapeRadius = value; } }
			public Vector3 scale { get { return ps.shapeScale; } set { ps.shapeScale = value; } }
			public bool enabled { get { return ps.shapeEnabled; } set { ps.shapeEnabled = value; } }
		}
		internal ParticleSystemMinMaxCurve startSize = 1f, startSpeed = 5f, startLifetime = 5f, gravityModifier, rateOverTime = 10f, rateOverDistance;
		internal ParticleSystemMinMaxGradient startColor = Color.white;
		internal ParticleSystemSimulationSpace simulationSpace;
		internal bool loop = true, emissionEnabled = true, playOnAwake = true, shapeEnabled = true;
		internal float duration = 5f, simulationSpeed = 1f, shapeRadius = 1f;
		internal Vector3 shapeScale = Vector3.one;
		internal int maxParticles = 1000;
		internal bool triggerEnabled;
		internal readonly List<Component> triggerColliders = new List<Component>();
		internal Transform customSimulationSpace;
		public TriggerModule trigger => new TriggerModule { ps = this };
		float playStart = -1f; bool paused; int emitted;
		public MainModule main => new MainModule { ps = this };
		public EmissionModule emission => new EmissionModule { ps = this };
		public ShapeModule shape => new ShapeModule { ps = this };
		public bool isPlaying => playStart >= 0f && !paused && (loop || Time.time - playStart < duration);
		public bool isStopped => playStart < 0f;
		public bool isPaused => paused;
		public bool isEmitting => isPlaying && emissionEnabled;
		public int particleCount => emitted;
		public float time => playStart >= 0f ? Time.time - playStart : 0f;
		public void Play() => Play(true);
		public void Play(bool withChildren) { playStart = Time.time; paused = false; if (withChildren) foreach (ParticleSystem c in Children()) c.Play(false); }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren, ParticleSystemStopBehavior b = ParticleSystemStopBehavior.StopEmitting) { playStart = -1f; if (b == ParticleSystemStopBehavior.StopEmittingAndClear) emitted = 0; if (withChildren) foreach (ParticleSystem c in Children()) c.Stop(false, b); }
		public void Pause(bool withChildren = true) { paused = true; }
		public void Clear(bool withChildren = true) { emitted = 0; }
		public void Emit(int count) { emitted = Math.Min(maxParticles, emitted + count); }
		public void Simulate(float t, bool withChildren = true, bool restart = true) { }
		IEnumerable<ParticleSystem> Children() => GetComponentsInChildren<ParticleSystem>().Where(p => p != this);
		public bool IsAlive(bool withChildren = true) => isPlaying || emitted > 0;
		public float emissionRateOverDistance => rateOverDistance.constant;
		public float emissionRate { get { return rateOverTime.constant; } set { rateOverTime = value; } }
		public bool enableEmission { get { return emissionEnabled; } set { emissionEnabled = value; } }
	}
	public partial class ParticleSystemRenderer : Renderer { public Mesh mesh; public float lengthScale = 2f, velocityScale; }

	public partial class TerrainData : Object
	{
		public int heightmapResolution = 33;
		public Vector3 size = new Vector3(1000, 600, 1000);
		float[,] heights = new float[33, 33];
		public float[,] GetHeights(int x, int y, int w, int h) { var r = new float[h, w]; for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j, i] = heights[y + j, x + i]; return r; }
		public void SetHeights(int x, int y, float[,] h)
		{
			if (heights.GetLength(0) != heightmapResolution) heights = new float[heightmapResolution, heightmapResolution];
			for (int j = 0; j < h.GetLength(0); j++) for (int i = 0; i < h.GetLength(1); i++) heights[y + j, x + i] = h[j, i];
		}
		public float GetHeight(int x, int y) => heights[y, x] * size.y;
		public float GetInterpolatedHeight(float u, float v)
		{
			int n = heights.GetLength(0) - 1; float x = Mathf.Clamp01(u) * n, y = Mathf.Clamp01(v) * n; int x0 = Math.Min((int)x, n - 1), y0 = Math.Min((int)y, n - 1);
			float fx = x - x0, fy = y - y0;
			float a = Mathf.Lerp(heights[y0, x0], heights[y0, x0 + 1], fx), b = Mathf.Lerp(heights[y0 + 1, x0], heights[y0 + 1, x0 + 1], fx);
			return Mathf.Lerp(a, b, fy) * size.y;
		}
	}
	public partial class Terrain : Behaviour
	{
		public static Terrain activeTerrain => FindObjectOfType<Terrain>();
		public static Terrain[] activeTerrains => FindObjectsOfType<Terrain>();
		public TerrainData terrainData;
		public float basemapDistance = 1000f, detailObjectDistance = 80f, treeDistance = 5000f, heightmapPixelError = 5f, detailObjectDensity = 1f;
		public bool drawTreesAndFoliage = true, drawHeightmap = true;
		public Material materialTemplate;
		public float SampleHeight(Vector3 p)
		{
			if (terrainData == null) return 0f;
			Vector3 l = p - transform.position;
			return terrainData.GetInterpolatedHeight(l.x / terrainData.size.x, l.z / terrainData.size.z) + transform.position.y;
		}
		public void Flush() { }
		public void SetNeighbors(Terrain l, Terrain t, Terrain r, Terrain b) { }
	}

	public partial struct JointSpring { public float spring, damper, targetPosition; }
	public partial struct JointLimits { public float min, max, bounciness, bounceMinVelocity, contactDistance; }
	public partial struct JointMotor { public float targetVelocity, force; public bool freeSpin; }
	public partial struct JointDrive { public float positionSpring, positionDamper, maximumForce; }
	public partial struct SoftJointLimit { public float limit, bounciness, contactDistance; }
	public partial struct SoftJointLimitSpring { public float spring, damper; }
	public enum JointProjectionMode { None, PositionAndRotation }
	public enum ConfigurableJointMotion { Locked, Limited, Free }
	public enum RotationDriveMode { XYAndZ, Slerp }
	public partial class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, connectedAnchor, axis = Vector3.right;
		public bool autoConfigureConnectedAnchor = true, enableCollision, enablePreprocessing = true;
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity, massScale = 1f, connectedMassScale = 1f;
		public Vector3 currentForce => Vector3.zero;
		public Vector3 currentTorque => Vector3.zero;
	}
	public partial class FixedJoint : Joint { }
	public partial class HingeJoint : Joint
	{
		public JointSpring spring; public JointLimits limits; public JointMotor motor; public bool useSpring, useLimits, useMotor;
		public float angle => 0f;
		public float velocity => 0f;
	}
	public partial class SpringJoint : Joint { public float spring = 10f, damper = 0.2f, minDistance, maxDistance, tolerance = 0.025f; }
	public partial class CharacterJoint : Joint { public SoftJointLimit lowTwistLimit, highTwistLimit, swing1Limit, swing2Limit; public Vector3 swingAxis = Vector3.up; public bool enableProjection; }
	public partial class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
		public SoftJointLimit linearLimit, lowAngularXLimit, highAngularXLimit, angularYLimit, angularZLimit;
		public SoftJointLimitSpring linearLimitSpring, angularXLimitSpring, angularYZLimitSpring;
		public JointDrive xDrive, yDrive, zDrive, angularXDrive, angularYZDrive, slerpDrive;
		public RotationDriveMode rotationDriveMode;
		public Quaternion targetRotation = Quaternion.identity;
		public Vector3 targetPosition, targetVelocity, targetAngularVelocity, secondaryAxis = Vector3.up;
		public bool configuredInWorldSpace, swapBodies;
		public JointProjectionMode projectionMode;
		public float projectionDistance = 0.1f, projectionAngle = 180f;
	}

	public partial struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }
	public partial struct WheelHit { public Collider collider; public Vector3 point, normal, forwardDir, sidewaysDir; public float force, forwardSlip, sidewaysSlip; }
	public partial class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f, mass = 20f, wheelDampingRate = 0.25f, forceAppPointDistance, motorTorque, brakeTorque, steerAngle;
		public JointSpring suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
		public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1f, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1f };
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1f, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1f };
		public float sprungMass => mass;
		internal override Bounds LocalBounds => new Bounds(center, new Vector3(0.1f, radius * 2f, radius * 2f));
		// The wheel rests where a ray down along the suspension meets the ground.
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = default;
			Vector3 top = transform.TransformPoint(center);
			if (!Physics.Raycast(top, -transform.up, out RaycastHit rh, suspensionDistance + radius, ~0, QueryTriggerInteraction.Ignore, this)) return false;
			hit = new WheelHit { collider = rh.collider, point = rh.point, normal = rh.normal, forwardDir = transform.forward, sidewaysDir = transform.right, force = sprungMass * 9.81f };
			return true;
		}
		public bool isGrounded => GetGroundHit(out _);
		public float rpm { get { Rigidbody rb = attachedRigidbody; if (rb == null || !isGrounded) return 0f; return Vector3.Dot(rb.GetPointVelocity(transform.position), transform.rotation * Quaternion.Euler(0, steerAngle, 0) * Vector3.forward) / (2f * Mathf.PI * radius) * 60f; } }
		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			Vector3 top = transform.TransformPoint(center);
			float travel = GetGroundHit(out WheelHit h) ? Mathf.Max(0f, (h.point - top).magnitude - radius) : suspensionDistance;
			pos = top - transform.up * travel;
			quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
		}
		public void ConfigureVehicleSubsteps(float speedThreshold, int stepsBelow, int stepsAbove) { }
	}
}
