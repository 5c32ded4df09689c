/*
 * Forces this object's LOD group to the shared current LOD level on start and registers it in a
 * shared list; it removes itself on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class lodisablescript : MonoBehaviour
{
    LODGroup lod;

    // Start is called before the first frame update
    void Start()
    {
        lod = GetComponent<LODGroup>();

        lod.ForceLOD(mainscript.s.lodsLast);

        mainscript.s.lods.Add(lod);
    }

    private void OnDestroy()
    {
        if (mainscript.s.lods.Contains(lod))
        {
            mainscript.s.lods.Remove(lod);
        }
    }
}
