using UnityEngine;

/// <summary>
/// A scrubbing tool (the player's pointing hand or a wire brush). Use, called each frame it is
/// used, keeps who uses it; objSlideOnColliderScript parts it touches meanwhile are scrubbed.
/// </summary>
public class drotkefescript : MonoBehaviour
{
    public Transform head;
    public float lastUse = -1f;

    public void Use(Transform _head, Transform _th, Transform _gyro)
    {
        head = _head;
        lastUse = Time.time;
    }

    public bool InUse()
    {
        return lastUse >= 0f && Time.time - lastUse < 0.1f;
    }
}
