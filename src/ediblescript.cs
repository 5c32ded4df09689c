/*
 * Tracks how much of a food item is left and shows it, either in discrete parts or continuously.
 * Discrete items advance index by one per Eat and show only the current part, or the current group
 * of parts when moreParts is set. Continuous items lower hp from 1 to 0 and slide each part from
 * its start transform to its end transform. Eat returns one bite's share of the totals, and Shot
 * can split off a spawned copy that keeps part of what remains. Every visual change goes through
 * UpdParts, which can send index, hp and ateOnce to other players.
 */
using UnityEngine;
using static ls;

public class ediblescript : MonoBehaviour
{
    public tosaveitemscript tosave;
    public bool isSmoke;
    public bool hasParticle;
    public Transform particlePos;
    public mainscript.foodParticleType particleType;
    public int minParticle;
    public int maxParticle;
    public soundType sound;

    public GameObject[] parts;
    public bool moreParts;
    public foodPart[] moreFoodParts;
    public Transform[] start;
    public Transform[] end;
    public w text;

    public int index;


    public bool continous;
    public bool continousAuto;
    public float autoEatSpeed;
    public bool ateOnce;
    public bool destroyOnEnd;
    public float hp;
    public float eatSpeed;

    public float foodValue;
    public float waterValue;
    public float shitValue;
    public float hpValue;
    public bool dontShowStats;

    public bool emberInAuto;

    public bool spawnIfShot;//lövéskor darabol és kiszór darabot

    public emberScript ember;
    AudioClip clip; float volume; int particleCount;

    private void Start()
    {
        // An item already eaten keeps its hp, and others start full. Only the host or a single
        // player sends this starting state.
        if (!ateOnce) { hp = 1; }
        if (particlePos == null) { particlePos = transform; }
        UpdParts(syncScript.IsHostOrSingle());
    }
    public void Shot(bool onlySeparate)
    {
        if (spawnIfShot)//darabol
        {
            int split = 0;
            // Shooting splits off half of the remaining parts. For example, 7 remaining gives split
            // 3: this item loses 3, and a spawned copy keeps 3.
            if (moreParts) { if (moreFoodParts.Length - index >= 2) { split = (moreFoodParts.Length - index) / 2; } }
            else { if (parts.Length - index >= 2) { split = (parts.Length - index) / 2; } }
            for (int i = 0; i < split; i++)
            {
                RemoveOne();
            }
            // With fewer than two parts left there is nothing to split, so the shot only removes a
            // part, and not even that when onlySeparate is set.
            if (split == 0)//elkopik
            {
                if (!onlySeparate) { RemoveOne(); }
            }
            else
            {
                Spawn(split);//szétrobban
            }
        }
        else //elkopik
        {
            if (!onlySeparate)
            {
                RemoveOne();
            }
        }
    }
    private void RemoveOne()
    {
        // A silent bite whose returned values are discarded; on a continuous item it removes only
        // one frame's worth of eatSpeed.
        Eat(out _, out _, out _, false);
    }
    private void Spawn(int _count)
    {
        // The copy is a fresh item from the database, turned half a turn about y, and then trimmed
        // so it shows _count parts.
        ediblescript copy = Instantiate(itemdatabase.s.Item(tosave.id), transform.position, transform.rotation * Quaternion.Euler(0,180,0)).GetComponent<ediblescript>();
        copy.SetRemainingTo(_count);
        copy.tosave.FStart();
    }
    private void SetRemainingTo(int i)
    {
        // Turns a remaining count into an index. For example, with 8 parts at index 1, a shot
        // splits 3: this item moves to index 4 and keeps 4 parts, and the copy is set to 8 - 3 = 5
        // and keeps 3.
        if (moreParts) { i = moreFoodParts.Length - i; } else { i = parts.Length - i; }
        SetIndexTo(i);
    }
    private void SetIndexTo(int _index)
    {
        index = _index;
        UpdParts(true);
    }
    public float Eat(out float _shitvalue, out float _hpValue, out float _waterValue, bool _playSound, bool auto = false)//megnövelje az index-et disable 1 objectet
    {
        _shitvalue = 0;
        _hpValue = 0;
        _waterValue = 0;
        // An empty item gives nothing and changes nothing.
        if (hp <= 0) { return 0; }
        ateOnce = true;
        if (continous)
        {
            float speed;
            // Scaling by frame time makes the speed a per-second rate; for example, eatSpeed 0.5
            // empties a full item in two seconds of eating.
            if (auto) { speed = autoEatSpeed * Time.deltaTime; } else { speed = eatSpeed * Time.deltaTime; }
            hp = Mathf.Clamp(hp - speed, 0, 1);
            if (ember != null)
            {
                
                // Manual bites always drive the ember, but automatic eating drives it only with
                // emberInAuto; the ember ends when hp reaches 0.
                if (!auto || emberInAuto)
                {
                    ember.Up();
                    if (hp <= 0) { ember.End(); }
                }
            }
        }
        else
        {
            index++;
            // The last part eaten empties the item, so later bites give nothing.
            if (index >= (moreParts ? moreFoodParts.Length : parts.Length)) { hp = 0; }
            if (_playSound)
            {
                switch (sound)
                {
                    case (soundType.eat): clip = mainscript.s.soundEat[Random.Range(0, mainscript.s.soundEat.Length)]; volume = mainscript.s.eatVolume; break;
                    case (soundType.crunchy): clip = mainscript.s.soundEatCrunchy[Random.Range(0, mainscript.s.soundEatCrunchy.Length)]; volume = mainscript.s.eatCrunchyVolume; break;
                }
                // The sound plays at the player camera's position, not at the item.
                mainscript.PlayClipAtPoint(clip, mainscript.s.player.Cam.transform.position, volume);
            }
        }
        if (hasParticle)
        {
            // Random.Range excludes its upper bound for ints, hence the +1, so maxParticle itself
            // can be drawn.
            particleCount = Random.Range(minParticle, maxParticle + 1);
            if (particleCount > 0) { mainscript.s.FoodParticle(particleType, particlePos.position, particlePos.forward, particleCount); }
        }
        UpdParts(true);
        // Each call returns a fixed share of the totals. A continuous item returns this same share
        // on every call, including each frame of automatic eating.
        if (moreParts)
        {
            _shitvalue = shitValue / moreFoodParts.Length;
            _hpValue = hpValue / moreFoodParts.Length;
            _waterValue = waterValue / moreFoodParts.Length;
            return foodValue / moreFoodParts.Length;
        }
        else
        {
            _shitvalue = shitValue / parts.Length;
            _hpValue = hpValue / parts.Length;
            _waterValue = waterValue / parts.Length;
            return foodValue / parts.Length;
        }
    }
    void Update()
    {
        // Once eaten at all, an auto item keeps eating itself every frame until hp reaches 0.
        if (continousAuto && ateOnce) { Eat(out _, out _, out _, true, true); }
    }
    public void UpdParts(bool _updMulti)
    {
        if (continous)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                // hp 1 puts a part at its start transform and hp 0 at its end; for example, hp
                // 0.25 sits a quarter of the way from end to start. parts, start and end are read
                // at the same indices.
                parts[i].transform.position = Vector3.Lerp(end[i].position, start[i].position, hp);
                parts[i].transform.rotation = Quaternion.Lerp(end[i].rotation, start[i].rotation, hp);
                parts[i].transform.localScale = Vector3.Lerp(end[i].localScale, start[i].localScale, hp);
            }
        }
        else
        {
            if (moreParts)
            {
                for (int a = 0; a < moreFoodParts.Length; a++)
                {
                    for (int i = 0; i < moreFoodParts[a].parts.Length; i++)
                    {
                        // Every group is hidden, and then only the current one is shown. Once
                        // index passes the last group, nothing is shown, or the item is destroyed
                        // when destroyOnEnd is set.
                        moreFoodParts[a].parts[i].SetActive(false);
                    }
                }
                if (index < moreFoodParts.Length)
                {
                    for (int i = 0; i < moreFoodParts[index].parts.Length; i++)
                    {
                        moreFoodParts[index].parts[i].SetActive(true);
                    }
                }
                else
                {
                    if (destroyOnEnd)
                    {
                        // Anything attached below this item is detached before the item is
                        // destroyed.
                        foreach (attachablescript hold in GetComponentsInChildren<attachablescript>())
                        {
                            hold.Detach();
                        }
                        Destroy(gameObject);
                    }
                }
            }
            else
            {
                for (int i = 0; i < parts.Length; i++)
                {
                    parts[i].SetActive(false);
                }
                if (index < parts.Length)
                {
                    parts[index].SetActive(true);
                }
                else
                {
                    if (destroyOnEnd)
                    {
                        foreach (attachablescript hold in GetComponentsInChildren<attachablescript>())
                        {
                            hold.Detach();
                        }
                        Destroy(gameObject);
                    }
                }
            }
        }
        if (_updMulti)
        {
            UpdMulti();
        }
    }
    public void UpdMulti()
    {
        if (syncScript.IsConnected())
        {
            // Sends the save id together with index, hp and ateOnce, only while connected.
            syncScript.s.SendFood(tosave.idInSave, index, hp, ateOnce);
        }
    }


    [System.Serializable]
    public class foodPart
    {
        public GameObject[] parts;
    }
    public enum soundType { eat, crunchy}
}
