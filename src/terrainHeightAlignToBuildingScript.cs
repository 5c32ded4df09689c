using UnityEngine;

/// <summary>
/// Marks a point of a building that the terrain is levelled to: its local position is the point
/// and its local x scale the radius of full alignment (read by poiGenScript.alignClass).
/// </summary>
public class terrainHeightAlignToBuildingScript : MonoBehaviour
{
}
