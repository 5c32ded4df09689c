/*
 * Unity component that only holds a mesh filter, a mesh collider and a 2D coordinate.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

public class terrainscript : MonoBehaviour
{
	public MeshFilter meshfilter;

	public MeshCollider meshcollider;

	public Vector2 coord;
}
