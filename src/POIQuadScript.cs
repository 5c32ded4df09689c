/*
 * Hides the quad's renderer at start and gives its four mesh corners in world space, so the quad
 * serves as an invisible outline rather than a visual.
 */
using UnityEngine;

public class POIQuadScript : MonoBehaviour
{
    public quadType tip;
    public Renderer R;
    public MeshFilter MF;
    public enum quadType
    {
        terrainHole,
        noObj
    }
    
    // Start is called before the first frame update
    void Start()
    {
        if (R != null)
        {
            R.enabled = false;
        }    
    }

    public Vector3[] GetVertices()
    {
        // Null covers every mesh that is not exactly four vertices, so callers get either all four
        // corners or nothing.
        if (MF == null || MF.sharedMesh == null || MF.sharedMesh.vertexCount != 4)
        {
            return null;
        }
        else
        {
            Vector3[] t = MF.sharedMesh.vertices;
            for (int i = 0; i < t.Length; i++)
            {
                t[i] = transform.TransformPoint(t[i]);
            }
            return t;
        }
    }

}
