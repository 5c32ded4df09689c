using UnityEngine;

/// <summary>
/// A lamp's level; 0 is a new lamp.
/// </summary>
public class ginlampscript : MonoBehaviour
{
    public float value;
}
