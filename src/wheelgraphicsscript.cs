/*
 * Sets a wheel collider's radius, mass and friction each frame and moves a visual wheel transform
 * to the collider's pose. Values come from a mounted wheel part's stored floats, else from the
 * global hub table indexed by the car's hub type, else by the secondary type. A second collider,
 * if set, copies the first collider's settings. The car is notified when the radius changes.
 */
using UnityEngine;
public class wheelgraphicsscript : MonoBehaviour {
	public float sideStiffnessModifier;
	public carscript car;
	public mainscript.kerekagyTypes secondaryKerekagyType;
	public WheelCollider W;
	public WheelCollider W2;
	public Transform T;
	public partslotscript slot;
	private WheelFrictionCurve forwardCurve;
	private WheelFrictionCurve sidewaysCurve;

	public bool keepUpright;
	public Transform keepUprightParent;
	public Vector3 keepUprightTAxis;
	public Vector3 keepUprightPAxis;

	private float lastwradius;


	/// <summary>
	/// Uses the same three-step fallback as WheelSize: mounted wheel part, then the car's hub type,
	/// then the secondary hub type.
	/// </summary>
	public float GetRadius() {
		if (slot != null && slot.hasPart() && slot.part().tosave.P.wheel != null) {
			return slot.part().tosave.P.wheel.data.GetFloat("radius");
		} else if (car != null) {
			return mainscript.s.kerekagyProperties[(int)car.kerekagyType].radius;
		} else {
			return mainscript.s.kerekagyProperties[(int)secondaryKerekagyType].radius;
		}
	}
	public void WheelSize() {
		W.radius = GetRadius();
		if (slot != null && slot.hasPart() && slot.part().tosave.P.wheel != null) {
			W.mass = slot.part().tosave.P.wheel.data.GetFloat("mass");
			// A mass of zero from the part data is replaced by 20.
			if (W.mass == 0) {
				W.mass = 20;
			}
			forwardCurve = W.forwardFriction;
			sidewaysCurve = W.sidewaysFriction;
			forwardCurve.stiffness =slot.part().tosave.P.wheel.data.GetFloat("s1");
			// A modifier of zero leaves s2 unscaled. For example, s2 of 1.2 with a modifier of 0.5
			// gives a sideways stiffness of 0.6.
			if (sideStiffnessModifier != 0) {
				sidewaysCurve.stiffness =slot.part().tosave.P.wheel.data.GetFloat("s2")*sideStiffnessModifier;
			} else {
				sidewaysCurve.stiffness =slot.part().tosave.P.wheel.data.GetFloat("s2");
			}
			W.forwardFriction = forwardCurve;
			W.sidewaysFriction = sidewaysCurve;

		} else if (car != null) {
			W.mass = mainscript.s.kerekagyProperties[(int)car.kerekagyType].mass;
			forwardCurve = W.forwardFriction;
			sidewaysCurve = W.sidewaysFriction;
			forwardCurve.stiffness = mainscript.s.kerekagyProperties[(int)car.kerekagyType].slip1;
			sidewaysCurve.stiffness = mainscript.s.kerekagyProperties[(int)car.kerekagyType].slip2;
			W.forwardFriction = forwardCurve;
			W.sidewaysFriction = sidewaysCurve;
		} else {
			W.mass = mainscript.s.kerekagyProperties[(int)secondaryKerekagyType].mass;
			forwardCurve = W.forwardFriction;
			sidewaysCurve = W.sidewaysFriction;
			forwardCurve.stiffness = mainscript.s.kerekagyProperties[(int)secondaryKerekagyType].slip1;
			sidewaysCurve.stiffness = mainscript.s.kerekagyProperties[(int)secondaryKerekagyType].slip2;
			W.forwardFriction = forwardCurve;
			W.sidewaysFriction = sidewaysCurve;
		}
		// The second collider copies only radius and friction, so its mass is left as it was.
		if (W2 != null) {
			W2.radius = W.radius;
			W2.forwardFriction = W.forwardFriction;
			W2.sidewaysFriction = W.sidewaysFriction;
		}
		// lastwradius starts at 0, so the first call with a nonzero radius also triggers the lock
		// size update.
		if (car != null && lastwradius != W.radius) {
			car.UpdWheelLockSize();
		}
		lastwradius = W.radius;
	}
	void Update () {
		Graphics();
		WheelSize();
	}

	Quaternion rot;
	Vector3 pos;
	public void Graphics () {
		// Placement is skipped while the cursor is unlocked or the collider is disabled.
		if (!mainscript.s.crsrLocked || !W.enabled) {
			return;
		}

		W.GetWorldPose( out pos, out rot );

		if (W2 != null) {
			Quaternion q2;
			Vector3 p2;
			W2.GetWorldPose( out p2, out q2 );
			// With two colliders, the graphic sits midway between their positions, but its
			// rotation comes only from the first collider.
			pos = (pos + p2) * 0.5f;
		}

		if ( T != null ) {
			T.position = pos;

			if (keepUpright) {
				forward = (rot * Vector3.forward);
				// Aligns the chosen axis with the parent's axis, rolls the wheel about it to match
				// the collider's spin, then steers it around the root's up axis.
				T.rotation = Quaternion.LookRotation(keepUprightParent.TransformDirection(keepUprightPAxis)) * Quaternion.FromToRotation (Vector3.forward, keepUprightTAxis);
				T.Rotate(keepUprightTAxis,-Vector3.SignedAngle(forward,T.forward,T.TransformDirection(keepUprightTAxis)),Space.Self);
				T.Rotate(transform.root.up,W.steerAngle,Space.World);
			} else {
				T.rotation = rot;
			}

		}
	}
	Vector3 forward;
}
