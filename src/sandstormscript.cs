/*
 * Runs one sand storm: it drifts across the XZ plane at a random heading and speed, gains or loses
 * life by player distance, scales sound and particle emission by life and size, and pushes nearby
 * rigidbodies with a wandering wind. Start registers it in napszakvaltakozas.s.sandStorms and
 * refreshes interior triggers, and OnDestroy reverses both. A once-per-second coroutine fills
 * windRbs and windExtends, which Wind reads every frame. Move and Wind run before currentDistance
 * and distanceLerp are recomputed, so they use the previous frame's values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class sandstormscript : MonoBehaviour
{
    public int prefabid;

    public int biome;
    public float lifeLossOnOtherBiome;
    public float lifeGain;

    public float destroyDist;

    public float size;
    public float life;

    public float xdir, ydir, speed;

    public float llerp;

    public Gradient dayColor1, dayColor2;
    public Color nightColor, skyColor, skyGroundColor, fogColor, CloudColor;
    public float fogDensity;
    public float atmosphereThickness;
    public float intensityMultipler;
    public float ambientMultipler;

    public float volume, ambientDecrease;

    public AudioSource source;
    float defVolume;

    public Transform smallParticle;

    public float yoffset;
    public float radius;

    Vector3 lastPos;
    float currentDistance;
    public float distanceLerp;

    public ParticleSystem bigParticleSystem, smallParticleSystem;
    ParticleSystem.EmissionModule bm, sm;
    ParticleSystem.MainModule bmm, smm;
    public ParticleSystem.TriggerModule bt, st;
    public ParticleSystem.ShapeModule bs, ss;

    public float defSRateT, defSRateD, defBRateT, defBRateD;
    float defRadiusB, defRadiusS;
    Transform particleSpace;

    public float windForce;
    public LayerMask windLm;
    /// <summary>
    /// Parallel to windRbs: entry i is the summed bounding-box size of every scanned collider of
    /// body i.
    /// </summary>
    public List<float> windExtends = new List<float>();
    public List<Rigidbody> windRbs = new List<Rigidbody>();
    public bool started = false;

    float yheight;
    public Vector3 currentForce, nextForce;
    float nextWindTime;

    bool inside;
    void Start()
    {
        napszakvaltakozas.s.sandStorms.Add(this);
        mainscript.s.UpdInteriorTriggers();

        bm = bigParticleSystem.emission;
        sm = smallParticleSystem.emission;

        bmm = bigParticleSystem.main;
        smm = smallParticleSystem.main;

        bt = bigParticleSystem.trigger;
        st = smallParticleSystem.trigger;

        bs = bigParticleSystem.shape;
        ss = smallParticleSystem.shape;

        defRadiusB = bs.radius;
        defRadiusS = ss.radius;

        defVolume = source.volume;

        // The simulation space is a separate root object, not a child, so particles are simulated
        // relative to it instead of the moving storm; OnDestroy removes it.
        particleSpace = new GameObject().transform;
        particleSpace.gameObject.name = "SandstormParticleSpace";
        particleSpace.gameObject.AddComponent<visszarako>();
        particleSpace.position = transform.position;

        bmm.customSimulationSpace = particleSpace;
        smm.customSimulationSpace = particleSpace;

        if (!started)
        {
            FStart();
        }

        bs.radius = defRadiusB * size;
        ss.radius = defRadiusS * size;

        StartCoroutine(WindScan());
    }
    void FStart()
    {
        started = true;
        size = Random.Range(0.5f, 1.5f);

        float r = Random.Range(0f, 2 * Mathf.PI);
        xdir = Mathf.Cos(r);
        ydir = Mathf.Sin(r);

        speed = Random.Range(3f, 12f);
    }
    void Update()
    {
        // llerp combines size and life: size 1.2 and life 0.5 give 0.6, so audio plays at 60% of
        // its starting volume, and a size above 1 can push values past the defaults.
        llerp = size * Mathf.Clamp(life, 0, 1);

        Move();
        Wind();

        source.volume = defVolume * llerp;


        currentDistance = (transform.position - mainscript.s.player.transform.position).magnitude;

        if (currentDistance < radius)
        {
            // Places the near-player emitter halfway between last frame's player position and a
            // point two seconds ahead at current velocity, lifted by half of yoffset. A 0.1 m step
            // in 0.02 s gives 5 m/s, a point 10 m ahead, and a result about 5 m ahead of lastPos;
            // the clamp avoids dividing by zero.
            smallParticle.position = (((mainscript.s.player.transform.position + ((mainscript.s.player.transform.position - lastPos) / Mathf.Clamp(Time.deltaTime, .0001f, 1) * 2)) + Vector3.up * yoffset) + lastPos) * .5f;

            // Fades from 0 at the radius edge to 1 at half the radius or closer; radius 100 and
            // distance 75 give 0.5, then scaled by llerp.
            distanceLerp = Mathf.InverseLerp(radius, radius * .5f, currentDistance) * llerp;

            sm.rateOverTimeMultiplier = defSRateT * distanceLerp;
            sm.rateOverDistanceMultiplier = defSRateD * distanceLerp;

            bm.rateOverTimeMultiplier = defBRateT * llerp;
            bm.rateOverDistanceMultiplier = defBRateD * llerp;
        }
        else
        {
            distanceLerp = 0;

            sm.rateOverTimeMultiplier = 0;
            sm.rateOverDistanceMultiplier = 0;

            bm.rateOverTimeMultiplier = defBRateT * llerp;
            bm.rateOverDistanceMultiplier = defBRateD * llerp;
        }

        lastPos = mainscript.s.player.transform.position;
    }
    private void OnDestroy()
    {
        if (napszakvaltakozas.s.sandStorms.Contains(this))
        {
            napszakvaltakozas.s.sandStorms.Remove(this);
            mainscript.s.UpdInteriorTriggers();
        }

        if (particleSpace != null)
        {
            Destroy(particleSpace.gameObject);
        }
    }
    public void SetColorLerp(float _f)
    {
        // Each start colour is a random blend of the two day gradients at the system's current
        // time, then lerped toward nightColor by _f, so 1 gives pure night colour.
        bmm.startColor = Color.Lerp(Color.Lerp(dayColor1.Evaluate(bigParticleSystem.time), dayColor2.Evaluate(bigParticleSystem.time), Random.Range(0f, 1f)), nightColor, _f);
        smm.startColor = Color.Lerp(Color.Lerp(dayColor1.Evaluate(smallParticleSystem.time), dayColor2.Evaluate(smallParticleSystem.time), Random.Range(0f, 1f)), nightColor, _f);
    }
    void Move()
    {
        yheight = (float)mainscript.s.visszarakva.y;
        transform.position = new Vector3(transform.position.x + xdir * speed * Time.deltaTime, yheight, transform.position.z + ydir * speed * Time.deltaTime);

        // Beyond destroyDist life drains at lifeLossOnOtherBiome per second and the storm is
        // destroyed at 0, so 0.2 empties full life in 5 s; closer, life regains lifeGain per
        // second, capped at 1.
        if (currentDistance >= destroyDist)
        {
            life = Mathf.Clamp(life - (Time.deltaTime * lifeLossOnOtherBiome), 0, 1);

            if (life <= 0)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            life = Mathf.Clamp(life + (Time.deltaTime * lifeGain), 0, 1);
        }
    }

    IEnumerator WindScan()
    {
        while(enabled)
        {
            windRbs.Clear();
            windExtends.Clear();

            foreach (Collider c in Physics.OverlapSphere(transform.position, radius, windLm))
            {
                if (c.attachedRigidbody != null)
                {
                    // A body with several colliders is listed once with its sizes summed: boxes
                    // 1×1×1 and 2×0.5×0.5 give 3 + 3 = 6.
                    if (!windRbs.Contains(c.attachedRigidbody))
                    {
                        windRbs.Add(c.attachedRigidbody);
                        windExtends.Add(c.bounds.size.x + c.bounds.size.y + c.bounds.size.z);
                    }
                    else
                    {
                        windExtends[windRbs.IndexOf(c.attachedRigidbody)]+= (c.bounds.size.x + c.bounds.size.y + c.bounds.size.z);
                    }
                }
            }

            yield return new WaitForSeconds(1f);
        }
    }
    void Wind()
    {
        if(Time.time > nextWindTime)
        {
            // A new target is picked every 0.1 to 1.5 s; insideUnitSphere has length at most 1 and
            // can point up or down.
            nextWindTime = Time.time + Random.Range(0.1f,1.5f);
            nextForce = Random.insideUnitSphere;
        }

        currentForce = Vector3.Lerp(currentForce, nextForce, Time.deltaTime);

        for (int i = 0; i < windRbs.Count; i++)
        {
            if (windRbs[i] != null)
            {
                inside = false;
                // A body is sheltered when its position lies inside the bounding box of an
                // interior collider from another root hierarchy; its own hierarchy's colliders do
                // not shelter it.
                for (int i2 = 0; i2 < mainscript.s.interiorCols.Count; i2++)
                {
                    if (mainscript.s.interiorCols[i2].bounds.Contains(windRbs[i].transform.position))
                    {
                        if (mainscript.s.interiorCols[i2].transform.root != windRbs[i].transform.root)
                        {
                            inside = true;
                            break;
                        }
                    }
                }

                if (!inside)
                {
                    // Force grows with summed size clamped to 1..30 and is scaled by distanceLerp,
                    // which depends on the player's distance, so nothing is pushed while the
                    // player is outside radius.
                    windRbs[i].AddForce(currentForce * windForce * Time.deltaTime * Mathf.Clamp(windExtends[i], 1, 30) * distanceLerp);
                }
            }
        }
    }
}
