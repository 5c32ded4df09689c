/*
 * Draws a fluid surface inside a tank. A value between minValue and maxValue places and scales the
 * level transform between the min and max markers, and a color drives the material's shader
 * properties. Upd is the entry point: it calls FStart to clone the material once, then runs
 * UpdTiltedLevel, UpdPosRot and UpdScale in that order, because the later two read the currentLerp
 * and tiltedLerp set before them. With keepLevel set, Update reruns the same three steps every
 * frame, reusing the last currentLerp, so the surface stays horizontal as the tank tilts.
 */
using System.Collections.Generic;
using UnityEngine;

public class fluidGraphicScript : MonoBehaviour
{
	public Material mat;

	public Renderer R;

	public Transform tankT;

	public Transform level;

	public Transform level2;

	public Transform min;

	public Transform max;

	public List<Collider> colliders;

	public GameObject deguMin;

	public GameObject deguMax;

	public float colliderMaxOffsetUp;

	public float colliderMinOffsetUp;

	public float disableValue;

	public float minValue;

	public float maxValue;

	public bool keepLevel;

	public float levelScaleMultiplier;

	public bool currentEnabled;

	public float currentLerp;

	public float tiltedLerp;

	public float tiltedLerpLinear;

	public float lastValue;

	public bool started;

	private Vector3 minPos;

	private Vector3 maxPos;

	private Vector3 maxPosD;

	private Vector3 forw;

	private Vector3 scale;

	private float levelMaxPosy;

	public void FStart()
	{
		if (started)
		{
			return;
		}
		started = true;
		if (mat != null && R != null)
		{
			// The material is copied before changes, so the color and texture offset set here
			// affect only this renderer; the random offset varies the texture between instances.
			mat = new Material(mat);
			R.sharedMaterial = mat;
			mat.SetTextureOffset("_MainTex", new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
		}
	}

	private void Update()
	{
		if (keepLevel)
		{
			UpdTiltedLevel();
			UpdPosRot();
			UpdScale();
		}
	}

	public void Upd(float _value, Color _color)
	{
		FStart();
		lastValue = _value;
		// A value at or below disableValue hides the level object and skips the material update
		// below.
		currentEnabled = _value > disableValue;
		// InverseLerp clamps to 0..1. For example, min 0, max 100 and value 25 give 0.25, and 150
		// gives 1.
		currentLerp = Mathf.InverseLerp(minValue, maxValue, _value);
		UpdTiltedLevel();
		UpdPosRot();
		UpdScale();
		level.gameObject.SetActive(currentEnabled);
		if (!currentEnabled || R == null || mat == null)
		{
			return;
		}
		mat.SetColor("_Color", _color);
		mat.SetFloat("_SurfaceAlpha", Mathf.Pow(_color.a, 2f) * 0.6f);
		mat.SetFloat("_FogAlpha", Mathf.Pow(_color.a, 2f) * 0.8f * 1.75f);
		// Alpha 0.25 or less gives metallic 0, and 0.75 or more gives 1. Glossiness falls from 1
		// at alpha 0 to 0 at alpha 0.5.
		mat.SetFloat("_Metallic", Mathf.InverseLerp(0.25f, 0.75f, _color.a));
		mat.SetFloat("_Glossiness", Mathf.Clamp(1f - _color.a * 2f, 0f, 1f));
	}

	public void UpdTiltedLevel()
	{
		tiltedLerpLinear = Mathf.InverseLerp(0f, 90f, Vector3.Angle(Vector3.up, tankT.up));
		// Tilt from 0 to 90 degrees maps to 0..1, and 1 + sin(lerp(3π/2, π, t)) eases it in.
		// Upright gives 0, 90 degrees gives 1, and 45 degrees gives about 0.29.
		tiltedLerp = 1f + Mathf.Sin(Mathf.Lerp(Mathf.PI * 3f / 2f, Mathf.PI, tiltedLerpLinear));
	}

	public void UpdPosRot()
	{
		minPos = min.position;
		maxPos = max.position;
		maxPosD = max.position;
		if (keepLevel)
		{
			forw = (max.position - min.position).normalized;
			// A vertical min-to-max axis would project to a zero vector on the ground plane, so
			// the level's current forward is used instead.
			if (forw == Vector3.up || forw == Vector3.down)
			{
				forw = level.forward;
			}
			// Both reference points below use a position 10000 units under this object.
			maxPosD = mainscript.ClosestPointOnCircle(max.position, tankT.up, max.localScale.x * 0.5f, transform.position + Vector3.down * 10000f);
			maxPos = min.position + Vector3.Project(maxPosD - min.position, max.position - min.position);
			minPos = mainscript.ClosestPointOnColliders(colliders, transform.position + Vector3.down * 10000f) + Vector3.up * colliderMinOffsetUp;
			if (deguMax != null)
			{
				deguMax.transform.position = maxPosD;
			}
			if (deguMin != null)
			{
				deguMin.transform.position = minPos;
			}
			level.SetPositionAndRotation(Vector3.Lerp(minPos, maxPos, currentLerp), Quaternion.LookRotation(Vector3.ProjectOnPlane(forw, Vector3.up).normalized));
			// The level is capped at the higher of two heights: the max-side point plus
			// colliderMaxOffsetUp, or the min marker plus colliderMinOffsetUp.
			levelMaxPosy = Mathf.Max(maxPosD.y + colliderMaxOffsetUp, min.position.y + colliderMinOffsetUp);
			if (level.position.y > levelMaxPosy)
			{
				level.position = new Vector3(level.position.x, levelMaxPosy, level.position.z);
			}
			if (level2 != null)
			{
				level2.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(tankT.forward, Vector3.up).normalized);
			}
		}
		else
		{
			// Without keepLevel the level blends both position and rotation between the min and
			// max markers.
			level.SetPositionAndRotation(Vector3.LerpUnclamped(minPos, maxPos, currentLerp), Quaternion.SlerpUnclamped(min.rotation, max.rotation, currentLerp));
		}
	}

	public void UpdScale()
	{
		level.localScale = Vector3.LerpUnclamped(min.localScale, max.localScale, currentLerp);
		if (keepLevel)
		{
			scale = level.localScale;
			// Local z grows by the horizontal min-to-max distance times levelScaleMultiplier and
			// tiltedLerp.
			scale += Vector3.forward * Vector3.ProjectOnPlane(max.position - min.position, Vector3.up).magnitude * levelScaleMultiplier * tiltedLerp;
			// Below half full, the x scale shrinks. At empty it is reduced by tiltedLerp times its
			// size, and from 0.5 upward it is not reduced.
			scale -= Vector3.Project(scale, Vector3.right) * Mathf.InverseLerp(0.5f, 0f, currentLerp) * tiltedLerp;
			level.localScale = scale;
		}
	}
}
