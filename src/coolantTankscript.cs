using UnityEngine;

/// <summary>
/// Marks a tank as a coolant tank, which spawns empty.
/// </summary>
public class coolantTankscript : MonoBehaviour
{
}
