using UnityEngine;

public partial class fpscontroller : MonoBehaviour
{
    public void Revive()
    {
        // restore ability to hear
        hearing = 1;

        // disable ringing
        earRinging = 0;

        earRingingTarget = 0;

        // enable collisions for ragdoll colliders which matches with player moving collider
        if (ragdolColliders != null)
        {
            // Inactive children are included (true), so colliders that are disabled right now also
            // collide with the ragdoll again.
            foreach (var playerCollider in GetComponentsInChildren<Collider>(true))
            {
                for (int i = 0; i < ragdolColliders.Length; i++)
                {
                    if (playerCollider != null && ragdolColliders[i] != null)
                    {
                        Physics.IgnoreCollision(playerCollider, ragdolColliders[i], false);
                    }
                }
            }
        }

        // restore health and stamina
        survival.Restart();

        // enable godmod while player not in grounded
        // for the cases if he was unconscious on air
        godModeTillGrounded = true;

        // raise player head a little for ground
        if (!Bsitting)
        {
            transform.position += Vector3.up;
            // Adding up before flattening tilts the facing toward where the head pointed, and
            // projecting onto the horizontal plane keeps the body upright.
            BodyRot.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(BodyRot.forward + BodyRot.up, Vector3.up).normalized);
        }
    
        SDeathBellSource.Stop();
        
        // restore movement
        mind = true;
        died = false;

        // restore rigidbody constraints
        if (RB != null)
        {
            RB.constraints = defaultRBc;
        }

        // restore default physic materials
        for (int i = 0; i < C.Length; i++)
        {
            // Assumes defPhysMats has at least as many entries as C; index i is shared between the
            // two arrays.
            C[i].sharedMaterial = defPhysMats[i];
        }

        mainscript.s.Revive();       


        // Runs last, after constraints and physic materials are restored, so the ragdoll reset
        // sees the player's normal physics state.
        RagdolReset();
    }

    public void GetLook()
    {
        LOOKY = input.lookY * settingsscript.s.S.FMouseSensXY * settingsscript.s.S.FMouseSensY;

        if (settingsscript.s.S.BInvertMouseSensY)
        {
            LOOKY = -LOOKY;
        }

        LOOKX = input.lookX * settingsscript.s.S.FMouseSensXY * settingsscript.s.S.FMouseSensX;
        
        if (settingsscript.s.S.BInvertMouseSensX)
        {
            LOOKX = -LOOKX;
        }

        BkeyLook = false;
        if (Bsitting && !Bleaning)
        {
            if (input.keyLooking)
            {
                BkeyLook = true;
                // Key look replaces the mouse values entirely and ignores the mouse sensitivity
                // and invert settings.
                LOOKX = (input.right - input.left) * settingsscript.s.S.FKeyLookSens;
                LOOKY = (input.forward - input.backward) * settingsscript.s.S.FKeyLookSens;
            }
        }
        

        if (LOOKX != 0 || LOOKY != 0)
        {
            LookingTime = 0.1f;          
            
            Looking = true;
        }
        else
        {
            if (LookingTime > 0)
            {
                // After input stops, Looking stays true for 0.1 seconds, counted down by dt, so
                // brief gaps between input frames don't flicker it.
                LookingTime -= dt;
            }
            else
            {
                Looking = false;
            }
        }
    }

    public bool otherView()
    {
        if (camView)
        {
            return true;
        }

        if (mapView)
        {
            return true;
        }

        return false;
    }
}
