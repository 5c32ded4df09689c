using UnityEngine;

/// <summary>
/// A container of cigarettes; prefab is the item taken out of it.
/// </summary>
public class cigiscript : MonoBehaviour
{
    public GameObject prefab;
}
