using System.Collections;
using UnityEngine;

/// <summary>
/// A gun: holds its rounds in ammo, reloads from and unloads into other ammo, and fires from the
/// player's hand. A break-action gun opens (FRValue 1) while reloading; a magazine gun fires only
/// with its magazine in.
/// </summary>
public class weaponscript : MonoBehaviour
{
    public tosaveitemscript tosave;
    public ammoscript ammo;
    public bbgunscript bbgun;
    public revolverScript revolver;

    public float FRValue;
    public Transform breakT;
    public Vector3 breakRot;
    public float reloadTime = 0.5f;
    public bool nowReloading;

    public bool hasMag;
    public GameObject mag;

    public float damage = 10f;
    public float range = 300f;
    public LayerMask shootLayer = ~0;
    public AudioClip[] shotClips = new AudioClip[0], emptyClips = new AudioClip[0];
    public float volume = 1f;

    private float reloadStart;

    private void Start()
    {
        if (tosave == null)
        {
            tosave = GetComponentInParent<tosaveitemscript>();
        }
        ammo.w = this;
        Refresh(false);
    }

    /// <summary>
    /// A gun without a magazine part always counts as loaded with one.
    /// </summary>
    public bool HasMag()
    {
        return mag == null || hasMag;
    }

    public bool CanReload(ammoscript _ammo)
    {
        return !nowReloading && ammo.CanReload(_ammo);
    }

    public bool CanUnload(ammoscript _ammo)
    {
        return !nowReloading && _ammo != ammo && ammo.GetAmmo() > 0f;
    }

    /// <summary>
    /// Loads from _ammo, or with _unload empties into _ammo. Unload with no _ammo means the rounds
    /// were already taken out of this gun's ammo and only the gun's state follows.
    /// </summary>
    public void Reload(ammoscript _ammo, bool _unload)
    {
        if (_unload)
        {
            if (_ammo != null)
            {
                _ammo.Reload(ammo, ammo.GetAmmo());
            }
            if (mag != null && ammo.GetAmmo() <= 0f)
            {
                hasMag = false;
            }
        }
        else
        {
            ammo.Reload(_ammo, ammo.max);
            if (_ammo.isMag)
            {
                hasMag = true;
            }
            if (breakT != null)
            {
                nowReloading = true;
                reloadStart = Time.time;
                Csoletores(FRValue, 1f);
            }
        }
        Refresh(true);
    }

    /// <summary>
    /// Breaks the barrel from one opening to another (0 shut, 1 open); the same value twice snaps
    /// it there.
    /// </summary>
    public void Csoletores(float _from, float _to)
    {
        FRValue = _to;
        StopAllCoroutines();
        if (_from != _to && gameObject.activeInHierarchy)
        {
            StartCoroutine(Break(_from, _to));
        }
        else
        {
            SetBreak(_to);
        }
    }

    private IEnumerator Break(float _from, float _to)
    {
        for (float t = 0f; t < 1f; t += Time.deltaTime / reloadTime)
        {
            SetBreak(Mathf.Lerp(_from, _to, t));
            yield return null;
        }
        SetBreak(_to);
    }

    private void SetBreak(float _v)
    {
        if (breakT != null)
        {
            breakT.localRotation = Quaternion.Euler(breakRot * _v);
        }
    }

    /// <summary>
    /// Shows the magazine and the revolver's rounds; with _send the state goes to the peers.
    /// </summary>
    public void Refresh(bool _send)
    {
        if (mag != null)
        {
            mag.SetActive(hasMag);
        }
        if (revolver != null)
        {
            revolver.SetCount((int)ammo.GetAmmo());
            revolver.LoadedFromSave();
        }
        if (_send)
        {
            SWeapon();
        }
    }

    public void SWeapon()
    {
        if (!syncScript.IsConnected() || tosave == null)
        {
            return;
        }
        syncScript.s.SendWeapon(tosave.idInSave, nowReloading, FRValue, hasMag, (bbgun != null) ? bbgun.power : 0, (revolver != null) ? revolver.Mask() : 0, (revolver != null) ? revolver.CylinderRotated : 0);
    }

    public void UpdFromMulti(bool _nowReloading, float _fr, bool _hasmag, int _bbgunPower, int _revolverBullets, int _cylinderRotated)
    {
        nowReloading = _nowReloading;
        reloadStart = Time.time;
        if (_fr != FRValue)
        {
            Csoletores(FRValue, _fr);
        }
        hasMag = _hasmag;
        if (bbgun != null)
        {
            bbgun.power = _bbgunPower;
        }
        if (revolver != null)
        {
            for (int i = 0; i < revolver.bullets.Length; i++)
            {
                revolver.bullets[i] = (_revolverBullets & (1 << i)) != 0;
            }
            revolver.RotateTo(_cylinderRotated);
            revolver.LoadedFromSave();
        }
        else if (mag != null)
        {
            mag.SetActive(hasMag);
        }
    }

    private void Update()
    {
        if (nowReloading && Time.time - reloadStart > reloadTime)
        {
            nowReloading = false;
            Csoletores(FRValue, 0f);
            SWeapon();
        }
        fpscontroller p = mainscript.s.player;
        if (p != null && tosave != null && p.inHandP == tosave.P && p.input.lmbDown)
        {
            Shoot();
        }
    }

    /// <summary>
    /// Fires one round along the barrel: needs the gun shut, a magazine, a round (in the chamber
    /// under the hammer for a revolver) and, for an air gun, pumped power, which scales the
    /// damage. A dry pull only clicks.
    /// </summary>
    public void Shoot()
    {
        if (nowReloading)
        {
            return;
        }
        bool loaded = HasMag() && ammo.GetAmmo() >= 1f && (revolver == null || revolver.bullets[revolver.CylinderRotated]) && (bbgun == null || bbgun.power > 0);
        if (!loaded)
        {
            Sound(1, Random.Range(0, emptyClips.Length));
            if (revolver != null)
            {
                revolver.RotateTo(revolver.CylinderRotated + 1);
            }
            return;
        }
        ammo.Decrease(1f);
        float dmg = damage;
        if (bbgun != null)
        {
            dmg *= bbgun.power / (float)bbgun.maxPower;
            bbgun.power = 0;
        }
        if (revolver != null)
        {
            revolver.bullets[revolver.CylinderRotated] = false;
            revolver.RotateTo(revolver.CylinderRotated + 1);
        }
        Vector3 end = transform.position + transform.forward * range;
        RaycastHit best = default(RaycastHit);
        bool hit = false;
        foreach (RaycastHit h in Physics.RaycastAll(transform.position, transform.forward, range, shootLayer))
        {
            if (h.transform.root != transform.root && (!hit || h.distance < best.distance))
            {
                best = h;
                hit = true;
            }
        }
        if (hit)
        {
            end = best.point;
            breakablescript b = best.collider.GetComponentInParent<breakablescript>();
            if (b != null)
            {
                b.Damage(dmg, true, false);
            }
            Hit(best.collider, best.point, best.normal, transform.forward, dmg);
        }
        mainscript.s.Shoot(transform.position, transform.forward, end);
        int clip = Random.Range(0, shotClips.Length);
        Sound(0, clip);
        if (syncScript.IsConnected() && tosave != null)
        {
            syncScript.s.SendWeaponShot(tosave.idInSave, 0, clip);
        }
        SWeapon();
    }

    /// <summary>
    /// What a shot or a melee hit reaches besides a breakable: food splits, another player takes
    /// the damage on its own side, and the surface hit (Metal, Flesh, Wood, Plant, other on layer
    /// 23) picks the hit effect, sprayed along _normal.
    /// </summary>
    public static void Hit(Collider _c, Vector3 _point, Vector3 _normal, Vector3 _dir, float _dmg)
    {
        ediblescript food = _c.GetComponentInParent<ediblescript>();
        if (food != null)
        {
            food.Shot(false);
        }
        mpplayerscript mp = _c.GetComponentInParent<mpplayerscript>();
        if (mp != null)
        {
            syncScript.s.SendDmgPlayer(mp, _dmg, _dir);
        }
        int decal = mainscript.GetDecal(_c);
        if (decal > 0)
        {
            mainscript.particle[] effects = { mainscript.particle.spark, mainscript.particle.blood, mainscript.particle.wood, mainscript.particle.plant, mainscript.particle.sand };
            mainscript.s.Particle(effects[decal - 1], _point, _normal, 10);
        }
    }

    /// <summary>
    /// A shot heard from a peer.
    /// </summary>
    public void RShot(int _soundType, int _sound)
    {
        Sound(_soundType, _sound);
    }

    /// <summary>
    /// Sound type 0 is a shot, 1 a dry click.
    /// </summary>
    private void Sound(int _soundType, int _sound)
    {
        AudioClip[] clips = (_soundType == 0) ? shotClips : emptyClips;
        if (_sound < clips.Length)
        {
            mainscript.PlayClipAtPoint(clips[_sound], transform.position, volume, true, mainscript.AudioPriorities[4]);
        }
    }
}
