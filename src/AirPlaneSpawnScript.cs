/*
 * Spawns aircraft around the player and flies each one straight ahead until it drifts too far
 * away. Start creates an empty PlaneCustomSpace transform, turns chances into running totals and
 * registers the spawner in mainscript.s.airPlaneSpawns, which calls Upd. Each Upd call first moves
 * or culls the existing planes. When sky objects are enabled, it then recentres PlaneCustomSpace
 * above the player and spawns at most one plane under it, choosing the prefab by weighted chance.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirPlaneSpawnScript : MonoBehaviour
{
    public Transform PlaneCustomSpace;
    public GameObject[] AirPlanePrefabs;
    public float[] chances;
    float maxChance;
    public List<Transform> Planes;
    public float lastSpawnedTime;
    public float minSpawnTime;
    public float maxSpawnTime;
    public float nextSpawnTime;

    public int maxPlaneNum;
    public float height;
    public float speed;
    public float rate;
    public float destroyDistance;
    public float spawnDistance;
    public float maxAngle;

    public List<Transform> ToDestroy;


    void Start()
    {
        PlaneCustomSpace = new GameObject().transform;
        PlaneCustomSpace.gameObject.name = "PlaneCustomSpace";

        maxChance = 0f;
        // Rewrites chances in place as cumulative sums, so {2, 1, 3} becomes {2, 3, 6} with
        // maxChance 6; GetRandomPlaneIndex depends on this form.
        for (int i = 0; i < chances.Length; i++)
        {
            maxChance += chances[i];
            chances[i] = maxChance;
        }

        mainscript.s.airPlaneSpawns.Add(this);
    }

    public void Upd()
    {
        for (int i = 0; i < Planes.Count; i++)
        {
            if(Planes[i] == null || Vector3.Distance(Planes[i].position, PlaneCustomSpace.position) > destroyDistance)
            {
                if (Planes[i] != null)
                    Destroy(Planes[i].gameObject);
                // Removing while looping forward needs the i-- so that the element shifted into
                // slot i is not skipped.
                Planes.RemoveAt(i);
                i--;
            }
            else
            {
                Planes[i].position += Planes[i].forward * speed * Time.deltaTime;
            }
        }

        // Movement and culling still run when sky objects are disabled, so existing planes fly off
        // and are destroyed; only recentring and spawning stop.
        if (!settingsscript.s.S.BSkyObjs)
        {
            return;
        }

        if(mainscript.s.player != null)
            PlaneCustomSpace.position = mainscript.s.player.transform.position + Vector3.up * height;

        if(Time.time - lastSpawnedTime >= nextSpawnTime && Planes.Count < maxPlaneNum)
        {
            lastSpawnedTime = Time.time;
            nextSpawnTime = Random.Range(minSpawnTime, maxSpawnTime);

            // Picks a random point in a disc of radius spawnDistance, laid flat at
            // PlaneCustomSpace's height; the circle's y becomes world z.
            Vector3 point = Random.insideUnitCircle * spawnDistance;
            Vector3 spawnPoint = PlaneCustomSpace.position + new Vector3(point.x, 0f, point.y);

            GameObject plane = Instantiate(AirPlanePrefabs[GetRandomPlaneIndex()], spawnPoint, Quaternion.identity, PlaneCustomSpace);


            Rigidbody planeRb = plane.GetComponent<Rigidbody>();
            if (planeRb != null)
                planeRb.isKinematic = true;
            fedoscript fedo = plane.GetComponent<fedoscript>();
            if (fedo != null)
                fedo.ai = false;

            plane.transform.Rotate(0, Random.Range(-maxAngle, maxAngle), 0f);

            Planes.Add(plane.transform);

            ParticleSystem particles = plane.GetComponentInChildren<ParticleSystem>();
            if(particles != null)
            {
                ParticleSystem.MainModule main = particles.main;
                // Particles simulate in PlaneCustomSpace, so the trails move with it when it is
                // recentred on the player.
                main.customSimulationSpace = PlaneCustomSpace;

                ParticleSystem.EmissionModule emission = particles.emission;
                emission.rateOverTime = rate;
            }
        }

    }

    public int GetRandomPlaneIndex()
    {
        int i = 0;
        // Walks the cumulative totals: with {2, 3, 6}, a roll of 2.5 passes 2 and stops at 3,
        // returning index 1; a roll equal to maxChance falls through to 0.
        float chance = Random.Range(0f, maxChance);
        for (; i < chances.Length; i++)
        {
            if(chance < chances[i])
            {
                return i;
            }
        }
        return 0;
    }
}
