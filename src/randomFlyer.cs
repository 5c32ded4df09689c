/*
 * Moves a rigidbody around its spawn point in random hops and plays random sounds from time to
 * time. Start creates two helper objects: one fixed at the spawn point and one used as the current
 * target. Update picks a new target and speed once the random timer runs out, and plays a clip
 * once the sound timer runs out. Every frame it eases the velocity and heading toward the target.
 * OnDestroy removes both helper objects.
 */
using UnityEngine;

public class randomFlyer : MonoBehaviour
{
	private Rigidbody rb;

	private Transform start;

	private Transform target;

	public float minTime;

	public float maxTime;

	public float maxRangeFromStart;

	public float minRange;

	public float maxRange;

	public float minSpeed;

	public float maxSpeed;

	public float velocityLerp;

	public float rotLerp;

	public float soundMinVolume;

	public float soundMaxVolume;

	public float soundMinTime;

	public float soundMaxTime;

	public float soundMinPitch;

	public float soundMaxPitch;

	public AudioClip[] soundClips;

	private float nextTime;

	private float currentSpeed;

	private Vector3 dir;

	private float nextSoundTime;

	private void Start()
	{
		rb = GetComponent<Rigidbody>();
		start = new GameObject().transform;
		start.gameObject.name = "randomFlyerStartObj";
		start.position = transform.position;
		start.gameObject.AddComponent<visszarako>();
		target = new GameObject().transform;
		target.gameObject.name = "randomFlyerTargetObj";
		target.position = transform.position;
		target.gameObject.AddComponent<visszarako>();
		Next();
		NextSound();
	}

	private void Update()
	{
		if (Time.time > nextTime)
		{
			Next();
		}
		if (Time.time > nextSoundTime)
		{
			Sound();
		}
		Upd();
	}

	private void Next()
	{
		NewTime();
		NewTarget();
	}

	private void NewTime()
	{
		// Random.Range with floats includes both ends, so the hop lasts minTime to maxTime
		// seconds.
		nextTime = Time.time + Random.Range(minTime, maxTime);
	}

	private void NewTarget()
	{
		// The new target is a random point minRange to maxRange away from the flyer's current
		// position. Its offset from the start point is then clamped to maxRangeFromStart. Example:
		// the start is at the origin, the limit is 10 and the raw point is (0, 0, 15), so the
		// target becomes (0, 0, 10).
		target.position = start.position + Vector3.ClampMagnitude(transform.position + Random.onUnitSphere * Random.Range(minRange, maxRange) - start.position, maxRangeFromStart);
		currentSpeed = Random.Range(minSpeed, maxSpeed);
	}

	private void Upd()
	{
		dir = target.position - transform.position;
		// Clamping to the speed makes the desired velocity shrink once the target is closer than
		// currentSpeed, so the flyer slows as it arrives.
		dir = Vector3.ClampMagnitude(dir, currentSpeed);
		rb.velocity = Vector3.Lerp(rb.velocity, dir, Time.deltaTime * velocityLerp);
		// LookRotation needs a non-zero direction, so the turn is skipped when the flyer sits
		// exactly on the target.
		if (dir != Vector3.zero)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * rotLerp);
		}
	}

	private void OnDestroy()
	{
		if (start != null)
		{
			Destroy(start.gameObject);
		}
		if (target != null)
		{
			Destroy(target.gameObject);
		}
	}

	private void NextSound()
	{
		nextSoundTime = Time.time + Random.Range(soundMinTime, soundMaxTime);
	}

	private void Sound()
	{
		// The next sound time is drawn before the clip check, so an empty clip list still keeps
		// the timer moving.
		NextSound();
		if (soundClips != null && soundClips.Length != 0)
		{
			// The clip is played at a random volume and pitch, and its audio object is parented to
			// the flyer so the sound moves with it.
			mainscript.PlayClipAtPoint(soundClips[Random.Range(0, soundClips.Length)], transform.position, Random.Range(soundMinVolume, soundMaxVolume), Random.Range(soundMinPitch, soundMaxPitch), mainscript.AudioPriorities[3]).transform.parent = transform;
		}
	}
}
