// Stand-in for the BSP importer (BSPImporter.BSPLoader): reads a .bsp file's header and entity lump
// and creates one GameObject per entity, named by its classname and placed at its origin times the
// scale factor, then calls the entity callback for each. Geometry and textures are the renderer's
// and stay blank.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace BSPImporter
{
    public class BSPLoader
    {
        public enum AssetSavingOptions { None }
        public enum MeshCombineOptions { PerMaterial }

        public struct Settings
        {
            public string path;
            public string texturePath;
            public string materialPath;
            public string meshPath;
            public AssetSavingOptions assetSavingOptions;
            public MeshCombineOptions meshCombineOptions;
            public float scaleFactor;
            public int curveTessellationLevel;
            public Action<EntityInstance, List<EntityInstance>> entityCreatedCallback;
        }

        public struct EntityInstance
        {
            public Dictionary<string, string> entity;
            public GameObject gameObject;
        }

        public Settings settings;
        public Material matmat;
        public Dictionary<string, Texture2D> kokanytextures;

        public void LoadBSP()
        {
            // As the importer does, a path that leads to no file is reported and nothing is loaded.
            if (string.IsNullOrEmpty(settings.path) || !File.Exists(settings.path))
            {
                Debug.LogError("Cannot import " + settings.path + ": The path is invalid.");
                return;
            }
            List<EntityInstance> instances = new List<EntityInstance>();
            foreach (Dictionary<string, string> entity in ReadEntities(File.ReadAllBytes(settings.path)))
            {
                EntityInstance instance;
                instance.entity = entity;
                string classname;
                instance.gameObject = new GameObject(entity.TryGetValue("classname", out classname) ? classname : "");
                // BSP space is Z-up: its Y and Z swap into Unity's Y-up space.
                if (entity.ContainsKey("origin"))
                {
                    Vector3 v = Parse(entity["origin"]);
                    instance.gameObject.transform.position = new Vector3(v.x, v.z, v.y) * settings.scaleFactor;
                }
                // The facing is the yaw ("angle", or the second of "angles"): a yaw of 0 faces BSP +X,
                // which is Unity's yaw 90.
                float yaw = entity.ContainsKey("angle") ? Parse(entity["angle"]).x : entity.ContainsKey("angles") ? Parse(entity["angles"]).y : 0;
                instance.gameObject.transform.rotation = Quaternion.Euler(0, 90 - yaw, 0);
                instances.Add(instance);
            }
            foreach (EntityInstance instance in instances)
            {
                // The second argument holds the entities whose targetname is this entity's target.
                List<EntityInstance> targets = new List<EntityInstance>();
                string target;
                string targetname;
                if (instance.entity.TryGetValue("target", out target))
                {
                    foreach (EntityInstance other in instances)
                    {
                        if (other.entity.TryGetValue("targetname", out targetname) && targetname == target)
                        {
                            targets.Add(other);
                        }
                    }
                }
                settings.entityCreatedCallback(instance, targets);
            }
        }

        static Vector3 Parse(string s)
        {
            string[] parts = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            float[] f = new float[3];
            for (int i = 0; i < 3 && i < parts.Length; i++)
            {
                float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out f[i]);
            }
            return new Vector3(f[0], f[1], f[2]);
        }

        /// <summary>
        /// The entity lump is lump 0 in every BSP version. Quake and GoldSrc files start with the
        /// version number and then the lump directory; Quake 2/3 ("IBSP") and Source ("VBSP") files
        /// start with a magic and a version first.
        /// </summary>
        static List<Dictionary<string, string>> ReadEntities(byte[] file)
        {
            string magic = Encoding.ASCII.GetString(file, 0, 4);
            int directory = magic == "IBSP" || magic == "VBSP" ? 8 : 4;
            int offset = BitConverter.ToInt32(file, directory);
            int length = BitConverter.ToInt32(file, directory + 4);
            string text = Encoding.UTF8.GetString(file, offset, length).TrimEnd('\0');
            List<Dictionary<string, string>> entities = new List<Dictionary<string, string>>();
            Dictionary<string, string> entity = null;
            string key = null;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '{')
                {
                    entity = new Dictionary<string, string>();
                }
                else if (text[i] == '}' && entity != null)
                {
                    entities.Add(entity);
                    entity = null;
                }
                else if (text[i] == '"' && entity != null)
                {
                    int end = text.IndexOf('"', i + 1);
                    string token = text.Substring(i + 1, end - i - 1);
                    i = end;
                    if (key == null)
                    {
                        key = token;
                    }
                    else
                    {
                        entity[key] = token;
                        key = null;
                    }
                }
            }
            return entities;
        }
    }
}
