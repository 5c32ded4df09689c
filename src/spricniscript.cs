using UnityEngine;

/// <summary>
/// Marks an item as a syringe.
/// </summary>
public class spricniscript : MonoBehaviour
{
}
