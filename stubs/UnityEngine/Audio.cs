// Stand-in for the Unity engine: audio, animation, particles, terrain, joints and wheels. Sound
// output, animation and particles are the engine's work: these keep what is set on them. An
// AudioSource plays for its clip's length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AudioType { MPEG = 13, OGGVORBIS = 14, WAV = 20 }

	public partial class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		float[] data = new float[0];
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency, data = new float[lengthSamples * channels] };
		}
		// Reads from offsetSamples on, wrapping round to the clip's start.
		public bool GetData(float[] data, int offsetSamples)
		{
			for (int i = 0; i < data.Length; i++) data[i] = this.data.Length > 0 ? this.data[(offsetSamples * channels + i) % this.data.Length] : 0f;
			return true;
		}
	}

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f, priority = 128;
		public bool loop, playOnAwake = true;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		float startedAt = -1f, pausedAt = -1f;
		float playTime;
		public float time { get { return isPlaying ? (Time.time - startedAt) * Math.Abs(pitch) % Math.Max(Length, 1e-6f) : playTime; } set { playTime = value; if (startedAt >= 0f) startedAt = Time.time - value / Math.Max(Math.Abs(pitch), 1e-6f); } }
		float Length => clip != null ? clip.length : 0f;
		public int timeSamples { get { return clip != null ? (int)(time * clip.frequency) : 0; } set { if (clip != null) time = (float)value / clip.frequency; } }
		public bool isPlaying => startedAt >= 0f && pausedAt < 0f && clip != null && (loop || (Time.time - startedAt) * Math.Abs(pitch) < Length);
		void Awake() { if (playOnAwake && clip != null) Play(); }
		public void Play() { startedAt = Time.time - playTime / Math.Max(Math.Abs(pitch), 1e-6f); pausedAt = -1f; playTime = 0f; }
		public void Stop() { startedAt = -1f; pausedAt = -1f; playTime = 0f; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		/// <summary>
		/// The volumeScale argument is ignored, and the shot is only recorded with its start time;
		/// Unity scales the shot's volume by volumeScale.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { oneShots.Add((c, Time.time)); }
		internal readonly List<(AudioClip, float)> oneShots = new List<(AudioClip, float)>();
		/// <summary>
		/// This always gives silence, unlike Unity, which fills the array with the samples the
		/// source is currently playing.
		/// </summary>
		public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
	}
	public partial class AudioListener : Behaviour { }

	namespace Audio
	{
		public partial class AudioMixer : Object
		{
			readonly Dictionary<string, float> values = new Dictionary<string, float>();
			/// <summary>
			/// This always returns true and stores any name; Unity returns false when the mixer
			/// exposes no parameter of that name.
			/// </summary>
			public bool SetFloat(string n, float v) { values[n] = v; return true; }
		}
		public partial class AudioMixerGroup : Object { }
	}

	public abstract partial class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
	public partial struct AnimatorStateInfo
	{
	}
	public partial class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		/// <summary>
		/// This hash is the stub's own, so its numbers differ from Unity's; they match only values
		/// from other calls of this method.
		/// </summary>
		public static int StringToHash(string n) { unchecked { int h = 23; foreach (char c in n ?? "") h = h * 31 + c; return h; } }
		public void SetTrigger(string n) => parameters[StringToHash(n)] = true;
	}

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
			public ParticleSystemMinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value; } }
			public Transform customSimulationSpace { get { return ps.customSimulationSpace; } set { ps.customSimulationSpace = value; } }
		}
		public partial struct EmissionModule
		{
			internal ParticleSystem ps;
			public ParticleSystemMinMaxCurve rateOverTime { get { return ps.rateOverTime; } set { ps.rateOverTime = value; } }
			public float rateOverTimeMultiplier { get { return ps.rateOverTime.constant; } set { ps.rateOverTime = value; } }
			public float rateOverDistanceMultiplier { get { return ps.rateOverDistance.constant; } set { ps.rateOverDistance = value; } }
		}
		public partial struct TriggerModule
		{
			internal ParticleSystem ps;
			public void SetCollider(int index, Component c) { while (ps.triggerColliders.Count <= index) ps.triggerColliders.Add(null); ps.triggerColliders[index] = c; }
		}
		public partial struct ShapeModule
		{
			internal ParticleSystem ps;
			public float radius { get { return ps.shapeRadius; } set { ps.shapeRadius = value; } }
		}
		internal ParticleSystemMinMaxCurve rateOverTime = 10f, rateOverDistance;
		internal ParticleSystemMinMaxGradient startColor = Color.white;
		internal float shapeRadius = 1f;
		internal int maxParticles = 1000;
		internal readonly List<Component> triggerColliders = new List<Component>();
		internal Transform customSimulationSpace;
		public TriggerModule trigger => new TriggerModule { ps = this };
		float playStart = -1f; int emitted;
		public MainModule main => new MainModule { ps = this };
		public EmissionModule emission => new EmissionModule { ps = this };
		public ShapeModule shape => new ShapeModule { ps = this };
		/// <summary>
		/// Nothing in this stub sets playStart, so time always gives 0, while Unity gives the
		/// system's playback position.
		/// </summary>
		public float time => playStart >= 0f ? Time.time - playStart : 0f;
		public void Emit(int count) { emitted = Math.Min(maxParticles, emitted + count); }
	}

	public partial struct JointSpring { public float spring, damper, targetPosition; }
	public enum JointProjectionMode { PositionAndRotation }
	public enum ConfigurableJointMotion { Locked, Free }
	public partial class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, connectedAnchor;
		public bool autoConfigureConnectedAnchor = true, enableCollision, enablePreprocessing = true;
	}
	public partial class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
		public JointProjectionMode projectionMode;
	}

	public partial struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }
	public partial struct WheelHit { public Collider collider; public Vector3 point, normal, forwardDir, sidewaysDir; public float force; }
	public partial class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f, mass = 20f, motorTorque, brakeTorque, steerAngle;
		public JointSpring suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
		public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1f, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1f };
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1f, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1f };
		/// <summary>
		/// This gives the wheel's own mass, unlike Unity, where sprungMass is the share of the
		/// rigidbody's mass that this wheel carries.
		/// </summary>
		public float sprungMass => mass;
		internal override Bounds LocalBounds => new Bounds(center, new Vector3(0.1f, radius * 2f, radius * 2f));
		// The wheel rests where a ray down along the suspension meets the ground.
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = default;
			Vector3 top = transform.TransformPoint(center);
			if (!Physics.Raycast(top, -transform.up, out RaycastHit rh, suspensionDistance + radius, Physics.AllLayers, QueryTriggerInteraction.Ignore, this)) return false;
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
			// Only the steer angle turns the pose here; Unity also adds the wheel's roll about its
			// axle.
			quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
		}
	}
}
