/*
 * Destroys the mesh object's shared mesh when the component is destroyed.
 */
using UnityEngine;

public class releaseMeshOnDestroy : MonoBehaviour
{
	private void OnDestroy()
	{
		UnityEngine.Object.DestroyImmediate(GetComponent<MeshFilter>().sharedMesh, allowDestroyingAssets: true);
	}
}
