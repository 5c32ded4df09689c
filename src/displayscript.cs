using UnityEngine;

/// <summary>
/// Marks a display the player can look at.
/// </summary>
public class displayscript : MonoBehaviour
{
}
