/*
 * Bends a chain of bones so its end reaches a target. FStart runs lazily from DoStuff. It collects
 * chainLength ancestors of endBone, measures the segment lengths, records start directions and
 * rotations, and reparents every bone directly under this transform. Each LateUpdate solves toward
 * the pole first when one is used, then toward the target. Each solve moves positions along fixed
 * segment lengths, then rotates each bone from its start direction to its new one.
 */
using UnityEngine;
 
public class IKscript : MonoBehaviour
{
    public Transform target;
    public bool usePole;
    public Transform pole;
    public Transform endBone;
    public int chainLength;
    public bool forceEnd;
    public bool stretch;
    public Vector3 offsets;
    float sumLength;
    float sumLengthSqr;
    Quaternion endBoneOffset;
    Transform[] bones;
    float[] lengths;
    Vector3[] startDirs;
    Quaternion[] startRots;
    public bool started;
    public void FStart()
    {
        if (started)
        {
            return;
        }
        started = true;
        // bones[0] is the root of the chain and bones[chainLength] is endBone, so endBone needs at
        // least chainLength ancestors.
        bones = new Transform[chainLength + 1];
        bones[chainLength] = endBone;
        for (int i = chainLength - 1; i >= 0; i--)
        {
            bones[i] = bones[i + 1].parent;
        }
        sumLength = 0;
        lengths = new float[chainLength];
        for (int i = 0; i < chainLength; i++)
        {
            lengths[i] = (bones[i].position - bones[i + 1].position).magnitude;
            sumLength += lengths[i];
        }
        // Rotation of endBone relative to the target at start, reapplied each frame so the end
        // keeps that relative turn.
        endBoneOffset = Quaternion.Inverse(target.rotation) * endBone.rotation;
        startDirs = new Vector3[chainLength];
        for (int i = chainLength - 1; i >= 0; i--)
        {
            startDirs[i] = transform.InverseTransformPoint(bones[i + 1].position) - transform.InverseTransformPoint(bones[i].position);
        }
        for (int i = 0; i < bones.Length; i++)
        {
            // With all bones children of this transform, their localPosition differences share the
            // space of startDirs, which the final rotation step relies on.
            bones[i].parent = this.transform;
        }
        startRots = new Quaternion[chainLength];
        for (int i = chainLength - 1; i >= 0; i--)
        {
            startRots[i] = bones[i].localRotation;
        }
        sumLengthSqr = sumLength * sumLength;
    }
    private void LateUpdate()
    {
        LUpd();
    }
    public void LUpd()
    {
        if (target != null && endBone != null)
        {
            if (usePole)
            {
                if (pole != null)
                {
                    DoStuff(pole);
                }
            }
            DoStuff(target);
        }
    }
    public void DoStuff(Transform _target)
    {
        FStart();
        endBone.position = _target.position;
        // A pass from the end back toward the root leaves bones[0] in place; the next pass runs
        // forward from that root, and a shorter backward pass follows.
        for (int i = chainLength - 1; i > 0; i--)
        {
            bones[i].position = bones[i + 1].position + (bones[i].position - bones[i + 1].position).normalized * lengths[i];
        }
        for (int i = 1; i < bones.Length; i++)
        {
            bones[i].position = bones[i - 1].position + (bones[i].position - bones[i - 1].position).normalized * lengths[i - 1];
        }
        endBone.position = _target.position;
        for (int i = chainLength - 1; i > 1; i--)
        {
            bones[i].position = bones[i + 1].position + (bones[i].position - bones[i + 1].position).normalized * lengths[i];
        }
        if (stretch)
        {
            // Squared lengths avoid a square root; with segments 1 and 2, bones[1] moves a third
            // and bones[2] two thirds of the way from their positions to the target.
            if ((target.position - transform.position).sqrMagnitude > sumLengthSqr)
            {
                for (int i = 1; i < bones.Length; i++)
                {
                    bones[i].position = Vector3.Lerp(bones[i].position, target.position, Mathf.InverseLerp(0f, sumLength, lengths[i - 1]));
                }
            }
        }
        if (forceEnd)
        {
            endBone.position = _target.position;
        }
        endBone.rotation = _target.rotation * endBoneOffset;
 
        for (int i = chainLength - 1; i >= 0; i--)
        {
            // offsets adds a fixed Euler turn after each bone's start rotation.
            bones[i].localRotation = Quaternion.FromToRotation(startDirs[i], bones[i + 1].localPosition - bones[i].localPosition) * startRots[i] * Quaternion.Euler(offsets);
        }
    }
}
