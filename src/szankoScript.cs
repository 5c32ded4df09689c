/*
 * Drives a rigidbody vehicle that counts as in use while any seat is occupied or while its carried
 * mass exceeds slideAboveMass. Each change of that state runs Upd, which toggles the wheel
 * colliders, turns the body colliders into triggers and starts or stops the sliding sound. Every
 * frame it reads input only from a seated rider, sets volume and pitch from speed while grounded,
 * and pulls the velocity toward the forward direction. It then pushes forward with a force that
 * fades out toward maxSpeed and eases the yaw rate toward the steering input.
 */
using UnityEngine;

public class szankoScript : MonoBehaviour
{
	public massScript mass;

	public float slideAboveMass;

	public AudioSource source;

	public float soundMinSpeed;

	public float soundMaxSpeed;

	public float soundMaxVolume;

	public float soundPitchMinSpeed;

	public float soundPitchMaxSpeed;

	public float soundMinPitch;

	public float soundMaxPitch;

	public Rigidbody rb;

	public seatscript[] seats;

	public WheelCollider[] wheels;

	public Collider[] cols;

	public float moveForce;

	public float maxSpeed;

	public float velocityForwardLerp;

	public float turnForce;

	public float currentMove;

	public float currentTurn;

	public float angularVelocityLerp;

	private float direction;

	private float speed;

	private Vector3 horizontalVelocity;

	private Vector3 verticalVelocity;

	private Vector3 angularVlocity;

	private bool inUse;

	private bool inInput;

	private bool lastInUse;

	private bool grounded;

	private void Start()
	{
		Upd();
	}

	private void Upd()
	{
		for (int i = 0; i < wheels.Length; i++)
		{
			wheels[i].brakeTorque = 0f;
			wheels[i].motorTorque = 1f;
		}
		for (int j = 0; j < wheels.Length; j++)
		{
			// When in use, the wheels are active and the body colliders are triggers, so the wheel
			// colliders carry the body.
			wheels[j].gameObject.SetActive(inUse);
		}
		for (int k = 0; k < cols.Length; k++)
		{
			cols[k].isTrigger = inUse;
		}
		if (inUse)
		{
			source.Play();
		}
		else
		{
			source.Stop();
		}
	}

	private void Update()
	{
		if (rb == null)
		{
			rb = GetComponent<Rigidbody>();
		}
		// Kinematic bodies are skipped entirely, as is a missing Rigidbody.
		if (rb != null && !rb.isKinematic)
		{
			speed = rb.velocity.magnitude;
			inUse = false;
			inInput = false;
			for (int i = 0; i < seats.Length; i++)
			{
				if (seats[i].inUse)
				{
					inUse = true;
					inInput = true;
					break;
				}
			}
			if (!inUse)
			{
				// Heavy cargo alone puts the vehicle in use, but without a rider inInput stays
				// false and the input is zeroed.
				inUse = mass.Mass() > slideAboveMass;
			}
			if ((inUse && !lastInUse) || (!inUse && lastInUse))
			{
				Upd();
			}
			grounded = false;
			for (int j = 0; j < wheels.Length; j++)
			{
				if (wheels[j].isGrounded)
				{
					grounded = true;
					break;
				}
			}
			// Below 0.2 speed the direction counts as forward, so near-stationary jitter does not
			// flip the steering.
			direction = ((Vector3.Dot(transform.forward, rb.velocity) < 0f && speed > 0.2f) ? (-1f) : 1f);
			if (inUse)
			{
				if (inInput)
				{
					currentMove = inputscript.i.throttle - inputscript.i.brake;
					// Steering is multiplied by 10 and clamped, so small stick deflections already
					// give full turn; it is mirrored when moving backward.
					currentTurn = ((direction < 0f) ? (0f - Mathf.Clamp(inputscript.i.steer * 10f, -1f, 1f)) : Mathf.Clamp(inputscript.i.steer * 10f, -1f, 1f));
				}
				else
				{
					ResetInput();
				}
				if (grounded)
				{
					source.volume = Mathf.InverseLerp(soundMinSpeed, soundMaxSpeed, speed) * soundMaxVolume;
					source.pitch = Mathf.Lerp(soundMinPitch, soundMaxPitch, Mathf.InverseLerp(soundPitchMinSpeed, soundPitchMaxSpeed, speed));
				}
				else
				{
					source.volume = 0f;
				}
			}
			else
			{
				ResetInput();
			}
			horizontalVelocity = Vector3.ProjectOnPlane(rb.velocity, Vector3.up);
			verticalVelocity = Vector3.Project(rb.velocity, Vector3.up);
			// Sideways drift is bled off: the horizontal velocity is replaced by its component
			// along the flattened forward axis, vertical velocity is kept, and the result is
			// blended in at deltaTime times velocityForwardLerp.
			rb.velocity = Vector3.Lerp(rb.velocity, Vector3.Project(horizontalVelocity, Vector3.ProjectOnPlane(transform.forward, Vector3.up)) + verticalVelocity, Time.deltaTime * velocityForwardLerp);
			// With maxSpeed 10 and full throttle, the force scale is 0.5 at forward speed 5 and 0
			// at 10. With full brake while moving forward at 5, the range is -10 to 0, the value
			// clamps to 1, and the full reverse force applies.
			rb.AddForce(transform.forward * currentMove * moveForce * Mathf.InverseLerp(maxSpeed * currentMove, 0f, speed * direction));
			angularVlocity = rb.angularVelocity;
			// The target has zero x and z, so pitch and roll spin are damped along with easing the
			// yaw toward turnForce times currentTurn.
			angularVlocity = Vector3.Lerp(angularVlocity, new Vector3(0f, turnForce * currentTurn, 0f), Time.deltaTime * angularVelocityLerp);
			rb.angularVelocity = angularVlocity;
			lastInUse = inUse;
		}
	}

	private void ResetInput()
	{
		currentMove = 0f;
		currentTurn = 0f;
	}
}
