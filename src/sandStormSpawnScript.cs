/*
 * Spawns storm prefabs on a random timer: once the interval picked at lastTime has passed, Update
 * picks a new interval and instantiates itemdatabase.s.storms[prefabid] on a horizontal circle of
 * the given radius around the player, with a random yaw.
 */
using UnityEngine;

public class sandStormSpawnScript : MonoBehaviour
{
    public float minTime;
    public float maxTime;
    public float nextTime;
    public float lastTime;

    public float radius;

    public int prefabid;

    float angle;
    Vector3 pos;
    void Start()
    {
        // A nonzero lastTime means a timer was already set, so the schedule is left as it is.
        if(lastTime == 0)
        {
            UpdTime();
        }
    }
    void UpdTime()
    {
        lastTime = Time.time;
        // nextTime is a duration, not a timestamp, so lastTime 10 and nextTime 25 make Update
        // spawn at time 35.
        nextTime = Random.Range(minTime,maxTime);
    }

    void Update()
    {
        if(Time.time >= lastTime + nextTime)
        {
            UpdTime();
            Spawn();
        }
    }
    public void Spawn()
    {
        angle = Random.Range(0f, 2 * Mathf.PI);

        pos = mainscript.s.player.transform.position+(Vector3.right * Mathf.Cos(angle) * radius) + (Vector3.forward * Mathf.Sin(angle) * radius);

        SpawnAt(pos);
    }

    public void SpawnAtPlayer()
    {
        SpawnAt(mainscript.s.player.transform.position);
    }
    public void SpawnAt(Vector3 _pos)
    {
        Instantiate(itemdatabase.s.storms[prefabid], _pos, Quaternion.Euler(0,Random.Range(0f,360f),0));
    }
}
