/*
 * Drives another player's body in a session. Its hit colliders stay off after spawning and again
 * after standing up. UpdCollider fits the body capsule and rigidbody to the current pose. Upd
 * moves a lip transform from the audio sample under the playhead of the source Speak last set, and
 * draws a marker line and distance label when the bacon setting is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mpplayerscript : MonoBehaviour
{
	public ulong steamID;

	public float startTime;

	public bool readyToMove;

	public playermodeloutfitscript outfit;

	public playeranimationscript anim;

	public helptextscript nameText;

	public AudioSource SVoice;

	public GameObject GTestVoice;

	public List<GameObject> GMenus;

	public Transform handParent;

	public massScript mass;

	public bool zooming;

	public Collider[] cols;

	public Transform HeadCollider;

	public CapsuleCollider CBody;

	public Transform THead;

	public Transform Th;

	public Transform TProneHeadPos;

	public float minBodyRadius;

	public float maxBodyRadius;

	private Vector3 hposy;

	private bool lastSitting;

	private bool[] ownTrigger;

	public AudioSource currentSpeak;

	public Transform lipT;

	public Transform lipC;

	public Transform lipO;

	public float lipMin;

	public float lipMax;

	public float lipSpeed;

	public float lipTarget;

	public float lipCurrent;

	public float[] audioCurrent;

	/// <summary>
	/// Colliders start disabled and come on after three seconds.
	/// </summary>
	private void Start()
	{
		startTime = Time.time;
		EnableColliders(false);
		StartCoroutine(EnableCollidersWithDelay(3f, _enable: true));
	}

	private IEnumerator EnableCollidersWithDelay(float _delay, bool _enable)
	{
		yield return new WaitForSeconds(_delay);
		EnableColliders(_enable);
	}

	public void EnableColliders(bool _enable)
	{
		for (int i = 0; i < cols.Length; i++)
		{
			cols[i].enabled = _enable;
		}
	}

	public void UpdCollider(float _duck, bool _sitting)
	{
		// Standing up disables collisions for one second before they are restored.
		if (lastSitting && !_sitting)
		{
			EnableColliders(false);
			StartCoroutine(EnableCollidersWithDelay(1f, _enable: true));
		}
		if (_sitting)
		{
			mass.RemoveRB();
		}
		else
		{
			// Rotation is frozen only when AddRB returns true, while the velocities are cleared in
			// either case.
			if (mass.AddRB())
			{
				mass.RB.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			}
			mass.RB.angularVelocity = Vector3.zero;
			mass.RB.velocity = Vector3.zero;
		}
		HeadCollider.position = THead.position;
		// The capsule spans vertically from the prone head position up to head height. With the
		// prone head at y 0.3 and the head at y 1.7, the centre is at y 1.0 and the height is 1.4.
		hposy = TProneHeadPos.position;
		hposy.y = THead.position.y;
		CBody.transform.position = (hposy + TProneHeadPos.position) * 0.5f;
		CBody.height = Vector3.Distance(hposy, TProneHeadPos.position);
		CBody.radius = Mathf.Lerp(minBodyRadius, maxBodyRadius, _duck);
		SetTrigger(_sitting);
		for (int i = 0; i < cols.Length; i++)
		{
			if (_sitting)
			{
				cols[i].gameObject.layer = 10;
			}
			else
			{
				cols[i].gameObject.layer = 0;
			}
		}
		lastSitting = _sitting;
	}

	public void IgnoreCollision(Transform _t, bool _ignore)
	{
		foreach (Collider _other in _t.GetComponentsInChildren<Collider>())
		{
			for (int j = 0; j < cols.Length; j++)
			{
				if (_other != null && cols[j] != null)
				{
					Physics.IgnoreCollision(_other, cols[j], _ignore);
				}
			}
		}
	}

	/// <summary>
	/// The original isTrigger flags are cached on first use, or when the collider count changes, so
	/// turning the trigger off gives back each collider's own setting instead of forcing false.
	/// </summary>
	public void SetTrigger(bool _trigger)
	{
		if (ownTrigger == null || (ownTrigger != null && ownTrigger.Length != cols.Length))
		{
			ownTrigger = new bool[cols.Length];
			for (int i = 0; i < cols.Length; i++)
			{
				ownTrigger[i] = cols[i].isTrigger;
			}
		}
		for (int j = 0; j < cols.Length; j++)
		{
			cols[j].isTrigger = _trigger || ownTrigger[j];
		}
	}

	public void Speak(AudioSource _source)
	{
		currentSpeak = _source;
	}

	/// <summary>
	/// Each frame copies the whole clip into a new array and reads the sample at the playhead. Its
	/// absolute value, mapped between lipMin and lipMax, is the mouth target, and lipCurrent eases
	/// toward it at lipSpeed.
	/// </summary>
	public void Upd()
	{
		if (currentSpeak != null && currentSpeak.clip != null && currentSpeak.isPlaying && currentSpeak.time >= 0f && currentSpeak.time < currentSpeak.clip.length)
		{
			if (currentSpeak.clip.samples > 0 && currentSpeak.timeSamples >= 0 && currentSpeak.timeSamples < currentSpeak.clip.samples)
			{
				audioCurrent = new float[currentSpeak.clip.samples];
				currentSpeak.clip.GetData(audioCurrent, 0);
				lipTarget = Mathf.InverseLerp(lipMin, lipMax, Mathf.Abs(audioCurrent[currentSpeak.timeSamples]));
			}
			else
			{
				lipTarget = 0f;
			}
		}
		else
		{
			lipTarget = 0f;
		}
		lipCurrent = Mathf.Lerp(lipCurrent, lipTarget, Time.deltaTime * lipSpeed);
		lipT.SetPositionAndRotation(Vector3.Lerp(lipC.position, lipO.position, lipCurrent), Quaternion.Lerp(lipC.rotation, lipO.rotation, lipCurrent));
		lipT.localScale = Vector3.Lerp(lipC.localScale, lipO.localScale, lipCurrent);
		if (kaposztaleves.s.settings.bacon)
		{
			deguScript.Line(base.transform.position + Vector3.up * 10f, base.transform.position + Vector3.up * 8000f, Color.red, 7f);
			// The distance to the local player is divided by 1000 and rounded to one decimal, so
			// 12345 units shows as 12.3 km.
			deguScript.Text(base.transform.position + Vector3.up * 1000f, nameText.Text[0] + "\n" + (Mathf.Round((base.transform.position - mainscript.s.player.BodyRot.position).magnitude / 1000f * 10f) / 10f) + " km", Color.white, 1000f);
		}
	}
}
