/*
 * Groups transforms and materials under shared meshes in categories; Update has an empty body and
 * reads none of it.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class instancedRenderScript : MonoBehaviour { 
 
    public class obj
    {
        public Transform t;
        public Material m;
    }
    public class category
    {
        public Mesh mesh;
        public List<obj> objs;
    }
    public List<category> cats;

    void Update()
    {
    }
}
