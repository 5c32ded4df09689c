/*
 * Spawns a random batch of flyer copies around this object, only on the set holiday, on host or
 * single player, and after a chance roll; each copy is registered with the save system under a new
 * key.
 */
using UnityEngine;

public class tempRandomFlyerSpawnScript : MonoBehaviour
{
    public GameObject randomFlyerPrefab;

    public float offsetty;

    public float rangeVertical;

    public float rangeHorizontalMin;

    public float rangeHorizontalMax;

    public int minCount;

    public int maxCount;

    public float chanceToSpawn;

    public mainscript.holiday holiday;

    public void Spawn()
    {
        // A holiday value of zero skips the date check entirely.
        if (holiday != 0 && !mainscript.CheckHoliday(holiday))
        {
            return;
        }
        if (!syncScript.IsHostOrSingle())
        {
            return;
        }
        if (Random.Range(0f, 1f) > chanceToSpawn)
        {
            return;
        }
        // The integer Range excludes its maximum, so minCount 2 and maxCount 5 yields 2, 3 or 4
        // flyers.
        int count = Random.Range(minCount, maxCount);
        for (int i = 0; i < count; i++)
        {
            SpawnOne();
        }
    }

    public void SpawnOne()
    {
        // A random yaw places the flyer at a horizontal distance between the two range bounds, at
        // height offsetty plus or minus half of rangeVertical.
        savedatascript.s.InitAfterSpawn(Instantiate(randomFlyerPrefab, transform.position + Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * new Vector3(0f, offsetty + Random.Range(-0.5f, 0.5f) * rangeVertical, Random.Range(rangeHorizontalMin, rangeHorizontalMax)), Quaternion.identity), savedatascript.s.GetNewKey());
    }
}
