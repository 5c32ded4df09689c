// Stand-in for the MeshCombiner asset: merges the meshes of its children into one mesh on its own
// object, one submesh per material (or a single one), and then deals with the merged children as
// its options say.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombiner : MonoBehaviour
{
    public bool CombineInactiveChildren;
    public bool CreateMultiMaterialMesh;
    public bool DeactivateCombinedChildren;
    public bool DeactivateCombinedChildrenMeshRenderers;
    public bool DestroyCombinedChildren;
    public bool GenerateUVMap;

    public void CombineMeshes(bool showCreatedMeshInfo)
    {
        Matrix4x4 toLocal = transform.worldToLocalMatrix;
        List<Material> materials = new List<Material>();
        List<List<CombineInstance>> groups = new List<List<CombineInstance>>();
        List<MeshFilter> combined = new List<MeshFilter>();
        foreach (MeshFilter filter in GetComponentsInChildren<MeshFilter>(CombineInactiveChildren))
        {
            MeshRenderer renderer = filter.GetComponent<MeshRenderer>();
            if (filter.gameObject == gameObject || filter.sharedMesh == null || renderer == null)
            {
                continue;
            }
            Material[] shared = renderer.sharedMaterials;
            for (int s = 0; s < filter.sharedMesh.subMeshCount; s++)
            {
                // Without a multi-material mesh every part goes into one submesh, with the first
                // material.
                Material material = shared.Length > 0 ? shared[Mathf.Min(s, shared.Length - 1)] : null;
                int k = CreateMultiMaterialMesh ? materials.IndexOf(material) : materials.Count - 1;
                if (k < 0)
                {
                    materials.Add(material);
                    groups.Add(new List<CombineInstance>());
                    k = materials.Count - 1;
                }
                CombineInstance part = new CombineInstance();
                part.mesh = filter.sharedMesh;
                part.subMeshIndex = s;
                part.transform = toLocal * filter.transform.localToWorldMatrix;
                groups[k].Add(part);
            }
            combined.Add(filter);
        }
        if (combined.Count == 0)
        {
            return;
        }
        // The parts of each material merge into one mesh, and those meshes become the submeshes of
        // the result.
        CombineInstance[] perMaterial = new CombineInstance[groups.Count];
        for (int k = 0; k < groups.Count; k++)
        {
            perMaterial[k].mesh = new Mesh();
            perMaterial[k].mesh.CombineMeshes(groups[k].ToArray(), true, true);
        }
        Mesh result = new Mesh();
        result.name = name + "_Combined";
        result.CombineMeshes(perMaterial, false, false);
        if (GenerateUVMap)
        {
            // The lightmap UV set; lighting is the renderer's and stays blank, so the texture UVs
            // serve.
            result.uv2 = result.uv;
        }
        MeshFilter ownFilter = GetComponent<MeshFilter>();
        if (ownFilter == null)
        {
            ownFilter = gameObject.AddComponent<MeshFilter>();
        }
        ownFilter.sharedMesh = result;
        MeshRenderer ownRenderer = GetComponent<MeshRenderer>();
        if (ownRenderer == null)
        {
            ownRenderer = gameObject.AddComponent<MeshRenderer>();
        }
        ownRenderer.sharedMaterials = materials.ToArray();
        foreach (MeshFilter filter in combined)
        {
            if (DestroyCombinedChildren)
            {
                Destroy(filter.gameObject);
            }
            else if (DeactivateCombinedChildren)
            {
                filter.gameObject.SetActive(false);
            }
            else if (DeactivateCombinedChildrenMeshRenderers)
            {
                filter.GetComponent<MeshRenderer>().enabled = false;
            }
        }
        if (showCreatedMeshInfo)
        {
            Debug.Log(name + ": combined " + combined.Count + " meshes into " + result.vertexCount + " vertices and " + materials.Count + " submeshes.");
        }
    }
}
