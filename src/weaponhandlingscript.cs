using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's melee swing. Attack starts the swing animation; the animation's state opens and
/// closes the hit window (AttackStart, AttackEnd), and while it is open every breakable within
/// reach of the held weapon takes one hit per swing.
/// </summary>
public class weaponhandlingscript : MonoBehaviour
{
    public static weaponhandlingscript w;
    public Animator anim;
    public bool attacking;
    public meleeweaponscript current;
    private List<breakablescript> hitNow = new List<breakablescript>();

    private void Awake()
    {
        w = this;
    }

    public void Attack(meleeweaponscript _weapon)
    {
        current = _weapon;
        anim.SetTrigger("attack");
    }

    public void AttackStart()
    {
        attacking = true;
        hitNow.Clear();
    }

    public void AttackEnd()
    {
        attacking = false;
    }

    private void Update()
    {
        if (!attacking || current == null)
            return;
        foreach (Collider c in Physics.OverlapSphere(current.transform.position, current.reach))
        {
            breakablescript b = c.GetComponentInParent<breakablescript>();
            if (b != null && b.transform.root != current.transform.root && !hitNow.Contains(b))
            {
                hitNow.Add(b);
                b.Damage(current.damage, false, false);
            }
        }
    }
}
