using UnityEngine;

/// <summary>
/// A dropdown entry of the menu (the map list); no member is read yet.
/// </summary>
public class dropdownsetting : MonoBehaviour
{
}
