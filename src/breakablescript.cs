using UnityEngine;

/// <summary>
/// Health of a thing that can be broken. Shots wear shootHealth and blasts explosionHealth while
/// those last; everything else, and what is left over, wears health. At health 0 it breaks, and
/// with sliceOnDestroy it is removed.
/// </summary>
public class breakablescript : MonoBehaviour
{
    public float health = 1f;
    public float shootHealth;
    public float explosionHealth;
    public bool noTrigger;
    public bool sliceOnDestroy;
    public bool broken;

    public void Damage(float _damage, bool _shot, bool _explosion)
    {
        if (_shot && shootHealth > 0f)
        {
            shootHealth -= _damage;
        }
        else if (_explosion && explosionHealth > 0f)
        {
            explosionHealth -= _damage;
        }
        else
        {
            health -= _damage;
        }
        Upd();
        tosaveitemscript tosave = GetComponent<tosaveitemscript>();
        if (tosave != null && syncScript.IsConnected())
        {
            tosave.BreakableUpd();
        }
    }

    /// <summary>
    /// Breaks once health is used up.
    /// </summary>
    public void Upd()
    {
        if (broken || health > 0f)
        {
            return;
        }
        broken = true;
        if (sliceOnDestroy)
        {
            Destroy(gameObject);
        }
    }
}
