/*
 * Sets up a point of interest once. FStart collects child colliders and gives each usable, part
 * slot, tank and seat an id made of the POI generator id, the position id and its list index. It
 * also seeds the random selectors from the position, and on clients it asks the host for this
 * POI's data. SpawnStuff spawns loose items and fixed content only on the host or in single
 * player, and uses flags on the passed poiClass so each happens once. ConnectRope retries linking
 * ropes to road ropes, and SyncAll resends the state of started children.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class poiScript : MonoBehaviour
{
    public bool isFixPOI;
    public float roadMinDist;
    public float roadMaxDist;
    public float roadMinSlope;
    public float roadMaxSlope;
    // POI id
    public int poigenid;
    public Vector3d posID;
    public GameObject fixedSpawn;
    public bool started;
    public bool fixPoiLoaded;
    public roadGenScript roadgen;
    public List<usablescript> usables;
    public List<partslotscript> partslots;
    public List<tankscript> tanks;
    public List<seatscript> seats;
    public List<ropeScript> ropes;
    public List<randomTypeSelector> randoms;
    public List<Collider> cols;
    public bool connectedRope;
    public void FStart(int _poigenid, Vector3d _posID)
    {
      // The guard makes FStart run once; a second pass would re-seed the randoms and send the data
      // request again.
      if (started)
        {
            return;
        }
        started = true;
        cols = GetComponentsInChildren<Collider>().ToList();
        poigenid = _poigenid;
        posID = _posID;
        if (usables != null)
        {
            for (int i = 0; i < usables.Count; i++)
            {
                // The list index is part of each id, so reordering these lists changes which id a
                // child receives.
                usables[i].SetID(poigenid, posID, i);
            }
        }
        if (partslots != null)
        {
            for (int i = 0; i < partslots.Count; i++)
            {
                partslots[i].SetID(poigenid, posID, i);
            }
        }
        if (tanks != null)
        {
            for (int i = 0; i < tanks.Count; i++)
            {
                tanks[i].SetID(poigenid,posID, i);
            }
        }
        if (seats != null)
        {
            for (int i = 0; i < seats.Count; i++)
            {
                seats[i].SetID(poigenid, posID, i, transform);
            }
        }
        if(randoms != null)
        {
            for(int i = 0; i < randoms.Count; i++)
            {
                // Seeds are the position hash plus the index, so selectors in one POI differ; for
                // a hash of 1000 they get 1000, 1001, 1002.
                randoms[i].SetSeed(posID.GetHashCode() + i);
                randoms[i].FStart();
            }
        }
        foreach (kozlampa k in GetComponentsInChildren<kozlampa>())
        {
            k.FStart();
        }
        // Clients request this POI's data from the host using the same id pair that was just
        // assigned.
        if (!syncScript.IsHostOrSingle())
        {
            syncScript.s.SendAskPoiData(poigenid, posID);
        }
    }

    public void SpawnStuff(poiGenScript.poiClass _poiClass)
    {
        if (!syncScript.IsHostOrSingle())
        {
            // Clients mark both steps done without spawning anything, so later calls skip them
            // too.
            _poiClass.spawnedItems = true;
            _poiClass.spawnedFixed = true;
            return;
        }
        if (!_poiClass.spawnedItems)
        {
            // Each flag is set before its spawn runs, so a repeated call never spawns twice.
            _poiClass.spawnedItems = true;
            ItemSpawn();
        }
        if (!_poiClass.spawnedFixed)
        {
            _poiClass.spawnedFixed = true;
            FixedSpawn();
        }
    }

    public void ConnectRope()
    {
        if (roadgen != null && ropes != null && ropes.Count != 0)
        {
            StartCoroutine(DoConnectRope());
        }
        else
        {
            // With no road generator or no ropes there is nothing to link, so the POI counts as
            // connected at once.
            connectedRope = true;
        }
    }

    IEnumerator DoConnectRope()
    {
        WaitForSeconds wf = new WaitForSeconds(0.5f);
        int tries = 0;
        // At most 50 passes half a second apart, about 25 seconds. Every rope is reconnected on
        // each pass, including ones already connected.
        while (!ConnectedRopes() && tries < 50)
        {
            yield return wf;
            tries++;
            for (int i = 0; i < ropes.Count; i++)
            {
                ropes[i].Connect(roadgen.ClosestRope(ropes[i].transform.position, 200));
            }
        }
        // Set after success or after giving up, so it means the attempt is over, not that every
        // rope is linked.
        connectedRope = true;
    }

    public bool ConnectedRopes()
    {
        // An empty list counts as connected. The caller must have checked that ropes is not null.
        for (int i = 0; i < ropes.Count; i++)
        {
            if (!ropes[i].connected)
            {
                return false;
            }
        }
        return true;
    }

    public void SyncAll()
    {
        // Before FStart no ids are assigned, so there is nothing meaningful to send.
        if (!started)
        {
            return;
        }
        if (usables != null)
        {
            for (int i = 0; i < usables.Count; i++)
            {
                usables[i].SyncMulti(true);
            }
        }
        if (partslots != null)
        {
            for (int i = 0; i < partslots.Count; i++)
            {
                // Only slots that hold parts are synced, by forcing each attached part's save data
                // to update.
                if (partslots[i].hasPart())
                {
                    for (int j = 0; j < partslots[i].parts.Count; j++)
                    {
                        partslots[i].parts[j].tosave.ForceAttachableUpd();
                    }
                }
            }
        }
        if (tanks != null)
        {
            for (int i = 0; i < tanks.Count; i++)
            {
                tanks[i].SyncMulti();
            }
        }
    }

    public void FixedSpawn()
    {
        if (fixedSpawn != null)
        {
            // The fixed prefab is parented to the POI at its position and rotation, so its own
            // spawn script and flyer spawners become children.
            GameObject g = Instantiate(fixedSpawn, transform.position, transform.rotation, transform);
            if (g != null)
            {
                fixedSpawnScript f = g.GetComponentInChildren<fixedSpawnScript>();
                if (f != null)
                {
                    f.FStart();
                }
            }
        }
        // Unlike FStart, this loop needs partslots to be assigned.
        for (int i = 0; i < partslots.Count; i++)
        {
            partslots[i].FStart();
        }
        // Searched after instantiation, so flyer spawners inside the fixed prefab are included.
        foreach (tempRandomFlyerSpawnScript f in GetComponentsInChildren<tempRandomFlyerSpawnScript>())
        {
            f.Spawn();
        }
    }

    public void ItemSpawn()
    {
        // Passing true includes inactive children for random stuff spawners; underground spawners
        // run only when active.
        foreach (newRandomStuffSpawnScript i in GetComponentsInChildren<newRandomStuffSpawnScript>(true))
        {
            i.Spawn();
        }
        foreach (undergroundSpawnScript n in GetComponentsInChildren<undergroundSpawnScript>())
        {
            n.Spawn();
        }
    }
}
