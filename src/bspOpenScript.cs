/*
 * Loads a BSP map into the scene and turns its entities into gameplay objects. Load configures
 * mapvis and a BSPLoader, and the loader calls CreatedEntity once per entity. That callback adds
 * lights, translucency, ladders, physics props, breakables and item spawns, chosen by the entity's
 * name and keys. Spawned items are collected in items so Load can remove them again when item
 * placement is off. After loading, a spawn point is picked from the scene's info_player_deathmatch
 * or info_player_start objects, and playerStart is moved onto it.
 */
using System.Collections.Generic;
using System.Linq;
using BSPImporter;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class bspOpenScript : MonoBehaviour
{
    /// <summary>
    /// Set to whichever instance last ran Load.
    /// </summary>
    public static bspOpenScript s;
    /// <summary>
    /// Every loader that Load creates receives this same dictionary, and Load never clears it.
    /// </summary>
    public Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Holds objects spawned by SpawnStuff during the current load.
    /// </summary>
    public List<GameObject> items = new List<GameObject>();
    public GenerateMapVis mapvis;
    public Material normalMaterial;
    public Material textureMaterial;
    public GameObject playerStart;
    public GameObject lightPrefab;
    public bool placeItems;
    public Transform selectedPlayerStart;
    public List<Transform> infoPlayerStarts;
    public List<Transform> infoPlayerDeathmatchs;
    /// <summary>
    /// True once FStartTransforms has filled both spawn lists; while it is set, unforced calls
    /// reuse those lists.
    /// </summary>
    public bool startPosGathered;

    public void Load(string mapPath, string mapName, bool _placeItems)
    {
        s = this;
        // The extension is added before mapName reaches mapvis and the loader path; for example,
        // mapPath "maps" and mapName "a" give "maps/a.bsp".
        mapName += ".bsp";
        string ujmap = mapPath + "/" + mapName;
        placeItems = _placeItems;
        // Items and spawn points of an earlier load are not this map's: the list starts empty and
        // the spawn points are scanned again.
        items.Clear();
        startPosGathered = false;
        // A failure in the mapvis setup is only logged, and the BSP load below still runs.
        try
        {
            mapvis.bspPath = mapPath;
            mapvis.wadPath = mapPath;
            mapvis.mapName = mapName;
            mapvis.FStart();
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        BSPLoader loader = new BSPLoader();
        loader.settings.assetSavingOptions = BSPLoader.AssetSavingOptions.None;
        loader.settings.meshCombineOptions = BSPLoader.MeshCombineOptions.PerMaterial;
        loader.settings.path = ujmap;
        loader.settings.texturePath = mapPath;
        loader.settings.materialPath = mapPath;
        loader.settings.meshPath = mapPath;
        loader.settings.scaleFactor = 0.022577778f;
        loader.settings.curveTessellationLevel = 3;
        loader.matmat = normalMaterial;
        loader.kokanytextures = textures;
        // The loader passes each entity it builds to CreatedEntity, which may add spawned objects
        // to items during LoadBSP.
        loader.settings.entityCreatedCallback = CreatedEntity;
        // The ignore-save flag stays raised only for the duration of LoadBSP; the finally block
        // lowers it again even if loading throws.
        savedatascript.s.SetNewKeyIgnoreSave(true);
        try
        {
            loader.LoadBSP();
        }
        finally
        {
            savedatascript.s.SetNewKeyIgnoreSave(false);
        }
        // Items are still spawned during loading and are undone here: each one with a
        // tosaveitemscript is removed through JustDestroy, and ones without it are only dropped
        // from the list.
        if (!placeItems)
        {
            for (int i = 0; i < items.Count; i++)
            {
                tosaveitemscript t = items[i].GetComponent<tosaveitemscript>();
                if(t!=null)
                {
                    t.JustDestroy();
                }
            }
            items.Clear();
        }
        // When the map has no spawn point, playerStart stays where it was.
        selectedPlayerStart = GetStartTransform();
        if (selectedPlayerStart != null)
            playerStart.transform.SetPositionAndRotation(selectedPlayerStart.position, selectedPlayerStart.rotation);
    }
    /// <summary>
    /// Replaces both lists by scanning every Transform that FindObjectsOfType returns for the two
    /// name prefixes; that call skips inactive objects, so disabled spawn points are missed. Unless
    /// _force is true, the scan runs at most once per load.
    /// </summary>
    public void FStartTransforms(bool _force)
    {
        if (startPosGathered && !_force)
            return;
        startPosGathered = true;
        Transform[] all = FindObjectsOfType<Transform>();
        infoPlayerDeathmatchs = new List<Transform>();
        infoPlayerStarts = new List<Transform>();
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].name.StartsWith("info_player_deathmatch"))
            {
                infoPlayerDeathmatchs.Add(all[i]);
            }
            else if (all[i].name.StartsWith("info_player_start"))
            {
                infoPlayerStarts.Add(all[i]);
            }
        }
    }
    /// <summary>
    /// Deathmatch spawns take priority: a random one is chosen when any exist, otherwise a random
    /// info_player_start, otherwise null. Range(0, Count) excludes Count, so with 3 deathmatch
    /// spawns the index is 0, 1 or 2.
    /// </summary>
    public Transform GetStartTransform()
    {
        FStartTransforms(false);
        Transform output = null;
        if (infoPlayerDeathmatchs != null && infoPlayerDeathmatchs.Count > 0)
        {
            output = infoPlayerDeathmatchs[UnityEngine.Random.Range(0, infoPlayerDeathmatchs.Count)];
        }
        else if (infoPlayerStarts != null && infoPlayerStarts.Count > 0)
        {
            output = infoPlayerStarts[UnityEngine.Random.Range(0, infoPlayerStarts.Count)];
        }
        return output;
    }
    MeshCollider[] currentMC;
    /// <summary>
    /// DestroyImmediate removes the colliders at once, including any on _g itself, so later lookups
    /// in the same CreatedEntity call no longer find them.
    /// </summary>
    public void RemoveColliders(GameObject _g)
    {
        currentMC = _g.GetComponentsInChildren<MeshCollider>();
        for (int i = 0; i < currentMC.Length; i++)
        {
            DestroyImmediate(currentMC[i]);
        }
    }
    Renderer[] currentR;
    /// <summary>
    /// Strips every Renderer on _g and its descendants immediately, so the object stops drawing
    /// while its colliders and scripts remain.
    /// </summary>
    public void RemoveRenderers(GameObject _g)
    {
        currentR = _g.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < currentR.Length; i++)
        {
            DestroyImmediate(currentR[i]);
        }
    }
    /// <summary>
    /// Runs once per entity from the loader. The checks are independent, so one entity can match
    /// several: a func_ladder gets collider removal and then ladder setup, and a func_pushable gets
    /// the physics-prop block and then the breakable block.
    /// </summary>
    public void CreatedEntity(BSPLoader.EntityInstance instance, List<BSPLoader.EntityInstance> namedEntities)
    {
        if (instance.gameObject.name == "worldspawn")
        {
            instance.gameObject.AddComponent<visszarako>().FStart(true, false, true);
        }
        if (instance.entity.ContainsKey("_light"))
        {
            // _light holds space-separated values: the first three are colour components out of
            // 255, and the fourth is divided by 200. Any value that fails to parse becomes 0,
            // because TryParse writes 0 on failure.
            string[] lightOpts = instance.entity["_light"].Split(" ");
            if (lightOpts.Length >= 4)
            {
                Light l = GameObject.Instantiate(lightPrefab, instance.gameObject.transform.position, instance.gameObject.transform.rotation).GetComponent<Light>();
                float r = 1;
                float g = 1;
                float b = 1;
                float i = 1;
                if (float.TryParse(lightOpts[0], out r))
                {
                    r /= 255;
                }
                if (float.TryParse(lightOpts[1], out g))
                {
                    g /= 255;
                }
                if (float.TryParse(lightOpts[2], out b))
                {
                    b /= 255;
                }
                if (float.TryParse(lightOpts[3], out i))
                {
                    i /= 200;
                }
                l.color = new Color(r, g, b);
                // Example: "255 128 0 200" gives colour (1, 0.502, 0) and i = 1, so intensity is
                // multiplied by 1.25 and range by 2.125. A fourth value of 600 gives i = 3, so
                // intensity is multiplied by 3 (the clamp cap) and range by an unclamped 6.375.
                l.intensity = l.intensity * Mathf.Clamp(i * 1.25f, 0, 3);
                l.range = l.range * (i * 2.125f);
            }
        }
        // rendermode 2 makes the entity translucent: renderamt 128 gives alpha 128/255 ≈ 0.5. A
        // new material copied from textureMaterial carries the old texture, so textureMaterial
        // itself stays unchanged, and only the first Renderer found receives it.
        if (instance.entity.ContainsKey("rendermode") && instance.entity["rendermode"] == "2")
        {
            float a = 1;
            if (float.TryParse(instance.entity["renderamt"], out a))
            {
                Renderer r = instance.gameObject.GetComponentInChildren<Renderer>();
                if (r != null)
                {
                    a /= 255f;
                    Material mat = new Material(textureMaterial);
                    mat.mainTexture = r.sharedMaterial.mainTexture;
                    mat.color = new Color(1, 1, 1, a);
                    r.sharedMaterial = mat;
                }
            }
        }
        if (instance.gameObject.name.StartsWith("trigger"))
        {
            // Trigger entities are deactivated, not destroyed.
            instance.gameObject.SetActive(false);
        }
        // These entities lose their mesh colliders so nothing collides with them; ladders get a
        // trigger volume below instead.
        if (instance.gameObject.name.StartsWith("func_ladder") || instance.gameObject.name.StartsWith("func_door") || instance.gameObject.name.StartsWith("func_door_rotating") || instance.gameObject.name.StartsWith("func_illusionary"))
        {
            RemoveColliders(instance.gameObject);
        }
        if (instance.gameObject.name.StartsWith("func_ladder"))
        {
            GameObject g = null;
            // The trigger and ladderscript go on the entity itself when it has no children,
            // otherwise on its first child only, and that object's renderers are then removed.
            if (instance.gameObject.transform.childCount == 0)
            {
                g = instance.gameObject;
            }
            else
            {
                g = instance.gameObject.transform.GetChild(0).gameObject;
            }
            if (g != null)
            {
                g.AddComponent<BoxCollider>().isTrigger = true;
                g.AddComponent<ladderscript>();
                RemoveRenderers(g);
            }
        }
        if (instance.gameObject.name.StartsWith("func_pushable") || instance.gameObject.name.StartsWith("func_physbox"))
        {
            // The centre is measured before anything moves. Children are detached, the root is
            // moved to the centre, and only children that carry a MeshCollider are re-attached.
            // Because detached children keep their world positions, the geometry stays put while
            // the root's pivot lands on the centre.
            Vector3 origin = mainscript.GetCenter(instance.gameObject.transform);
            List<Transform> t = new List<Transform>();
            foreach (MeshCollider a in instance.gameObject.GetComponentsInChildren<MeshCollider>())
            {
                t.Add(a.transform);
            }
            instance.gameObject.transform.DetachChildren();
            instance.gameObject.transform.position = origin;
            for(int i = 0; i < t.Count; i++)
            {
                t[i].SetParent(instance.gameObject.transform);
            }
            MeshCombiner combiner = instance.gameObject.AddComponent<MeshCombiner>();
            combiner.CombineInactiveChildren = false;
            combiner.CreateMultiMaterialMesh = true;
            combiner.DeactivateCombinedChildren = false;
            combiner.DeactivateCombinedChildrenMeshRenderers = false;
            combiner.DestroyCombinedChildren = true;
            combiner.GenerateUVMap = true;
            // The combiner is destroyed right after it merges the children into one multi-material
            // mesh.
            combiner.CombineMeshes(false);
            Destroy(combiner);
            instance.gameObject.AddComponent<MeshCollider>();
            massScript mass = instance.gameObject.AddComponent<massScript>();
            mass.SetMass(5);
            mass.AddRB();
            pickupable p = instance.gameObject.AddComponent<pickupable>();
            // Every remaining MeshCollider is made convex, which Unity requires for colliders on a
            // non-kinematic Rigidbody, and each gets a layerScript pointing back at the
            // pickupable; p.cols then lists those layerScripts.
            foreach (MeshCollider q in instance.gameObject.GetComponentsInChildren<MeshCollider>())
            {
                q.convex = true;
                q.gameObject.AddComponent<layerScript>().p = p;
            }
            p.cols = instance.gameObject.GetComponentsInChildren<layerScript>().ToList();
            p.collisionSoundM = 0.075f;
            p.collideSound = soundMainScript.s.defCollisionClip;
            tosaveitemscript ts = instance.gameObject.AddComponent<tosaveitemscript>();
            ts.P = p;
            ts.FStart();
            ts.mapSpawned = true;
            instance.gameObject.AddComponent<visszarako>().FStart();
            menuhandler.s.currentMainMap.fromMapStuff.Add(ts);
        }
        if (instance.gameObject.name.StartsWith("func_pushable") || instance.gameObject.name.StartsWith("func_breakable"))
        {
            // Without a health key, no breakablescript or physics change is added; a health value
            // that fails to parse becomes 0.
            if (instance.entity.ContainsKey("health"))
            {
                float health = 1;
                float.TryParse(instance.entity["health"], out health);
                breakablescript bs = instance.gameObject.AddComponent<breakablescript>();
                bs.noTrigger = true;
                bs.health = health;
                bs.sliceOnDestroy = true;
                Rigidbody r = instance.gameObject.GetComponent<Rigidbody>();
                // With no Rigidbody yet, the entity is merged into one mesh behind a convex
                // MeshCollider and a kinematic Rigidbody, so physics does not move it. With an
                // existing Rigidbody, only its collision detection and interpolation are changed.
                if (r == null)
                {
                    MeshCombiner combiner = instance.gameObject.AddComponent<MeshCombiner>();
                    combiner.CombineInactiveChildren = false;
                    combiner.CreateMultiMaterialMesh = true;
                    combiner.DeactivateCombinedChildren = false;
                    combiner.DeactivateCombinedChildrenMeshRenderers = false;
                    combiner.DestroyCombinedChildren = true;
                    combiner.GenerateUVMap = true;
                    combiner.CombineMeshes(false);
                    Destroy(combiner);
                    MeshCollider m = instance.gameObject.AddComponent<MeshCollider>();
                    m.convex = true;
                    r = instance.gameObject.AddComponent<Rigidbody>();
                    r.isKinematic = true;
                    r.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                }
                else
                {
                    r.collisionDetectionMode = CollisionDetectionMode.Continuous;
                    r.interpolation = mainscript.RBI();
                }
            }
            if (instance.entity.ContainsKey("material"))
            {
                // The material code is applied to the entity and every descendant, and a value
                // that fails to parse becomes 0.
                int material = 0;
                int.TryParse(instance.entity["material"], out material);
                foreach (Transform child in instance.gameObject.GetComponentsInChildren<Transform>())
                {
                    MaterialToTag(child.gameObject, material);
                }
            }
        }
        if (instance.gameObject.name.StartsWith("weapon_", StringComparison.OrdinalIgnoreCase) || instance.gameObject.name.StartsWith("ammo_", StringComparison.OrdinalIgnoreCase) || instance.gameObject.name.StartsWith("item_", StringComparison.OrdinalIgnoreCase))
        {
            SpawnStuff(instance);
        }

    }
    /// <summary>
    /// Codes 0 and 7 set layer 23, 1 sets Wood, 2 Metal, 3 Flesh and 6 ContainsMetal. Any other
    /// code, such as 4 or 5, leaves the object unchanged. Each branch returns, so an object gets a
    /// layer or a tag, never both from here.
    /// </summary>
    public void MaterialToTag(GameObject _g, int _material)
    {
        if (_material == 0 || _material == 7)
        {
            _g.layer = 23;
            return;
        }
        if (_material == 1)
        {
            _g.tag = "Wood";
            return;
        }
        if (_material == 2)
        {
            _g.tag = "Metal";
            return;
        }
        if (_material == 3)
        {
            _g.tag = "Flesh";
            return;
        }
        if (_material == 6)
        {
            _g.tag = "ContainsMetal";
            return;
        }
    }
    /// <summary>
    /// Branches are tried in order, all ignoring case, and the first match wins; names that match
    /// none spawn nothing. The 357 ammo test uses Contains, so that text anywhere in the name
    /// matches, but weapon_357 names are caught first.
    /// </summary>
    public void SpawnStuff(BSPLoader.EntityInstance instance)
    {
        GameObject item = null;
        if (instance.gameObject.name.StartsWith("weapon_9mmAR", StringComparison.OrdinalIgnoreCase)
            || instance.gameObject.name.StartsWith("weapon_smg1", StringComparison.OrdinalIgnoreCase)
            || instance.gameObject.name.StartsWith("weapon_ar2", StringComparison.OrdinalIgnoreCase))
        {
            item = mainscript.s.Spawn(itemdatabase.s.Item(itemdatabase.i.geppityu));
        }
        else if (instance.gameObject.name.StartsWith("ammo_9mmAR", StringComparison.OrdinalIgnoreCase)
            || instance.gameObject.name.StartsWith("item_ammo_ar2", StringComparison.OrdinalIgnoreCase)
            || instance.gameObject.name.StartsWith("item_ammo_smg1", StringComparison.OrdinalIgnoreCase))
        {
            item = mainscript.s.Spawn(itemdatabase.s.Item(itemdatabase.i.geppityuammo));
        }
        else if (instance.gameObject.name.StartsWith("weapon_shotgun", StringComparison.OrdinalIgnoreCase))
        {
            item = mainscript.s.Spawn(itemdatabase.s.Item(itemdatabase.i.shotgun1));
        }
        else if (instance.gameObject.name.StartsWith("ammo_buckshot", StringComparison.OrdinalIgnoreCase)
            || instance.gameObject.name.StartsWith("item_box_buckshot", StringComparison.OrdinalIgnoreCase))
        {
            item = mainscript.s.Spawn(itemdatabase.s.Item(itemdatabase.i.shotgunammo));
        }
        else if (instance.gameObject.name.StartsWith("weapon_357", StringComparison.OrdinalIgnoreCase))
        {
            item = mainscript.s.Spawn(itemdatabase.s.Item(itemdatabase.i.magnum));
        }
        else if (instance.gameObject.name.Contains("ammo_357", StringComparison.OrdinalIgnoreCase))
        {
            item = mainscript.s.Spawn(itemdatabase.s.Item(itemdatabase.i.revolverammo));
        }
        else if (instance.gameObject.name.StartsWith("weapon_crowbar", StringComparison.OrdinalIgnoreCase))
        {
            item = mainscript.s.Spawn(itemdatabase.s.Item(itemdatabase.i.crowbar));
        }
        else if (instance.gameObject.name.StartsWith("item_healthkit", StringComparison.OrdinalIgnoreCase))
        {
            item = mainscript.s.Spawn(itemdatabase.s.Item(itemdatabase.i.szalonna));
        }
        else if (instance.gameObject.name.StartsWith("item_battery", StringComparison.OrdinalIgnoreCase))
        {
            item = mainscript.s.Spawn(itemdatabase.s.Item(itemdatabase.i.beer));
        }
        // Each item is recorded in items so Load can remove it when placeItems is false. It is
        // then placed at the entity's position, and SetParent keeps that world position under
        // mapParent.
        if (item != null)
        {
            items.Add(item);
            item.transform.position = instance.gameObject.transform.position;
            item.transform.SetParent(menuhandler.s.currentMainMap.mapParent);
        }
    }
}
