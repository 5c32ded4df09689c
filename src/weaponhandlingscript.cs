using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's melee swing. Attack starts the swing animation; the animation's state opens and
/// closes the hit window (AttackStart, AttackEnd), and while it is open every breakable within
/// reach of the held weapon takes one hit per swing. What is in reach when the swing first meets
/// something takes the swing's hit (weaponscript.Hit) once, so food split by it is not struck again.
/// </summary>
public class weaponhandlingscript : MonoBehaviour
{
    public static weaponhandlingscript w;
    public Animator anim;
    public bool attacking;
    public meleeweaponscript current;
    private List<breakablescript> hitNow = new List<breakablescript>();
    private List<Transform> hitRoots = new List<Transform>();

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
        hitRoots.Clear();
    }

    public void AttackEnd()
    {
        attacking = false;
    }

    private void Update()
    {
        if (!attacking || current == null)
            return;
        bool firstContact = hitRoots.Count == 0;
        foreach (Collider c in Physics.OverlapSphere(current.transform.position, current.reach))
        {
            breakablescript b = c.GetComponentInParent<breakablescript>();
            if (b != null && b.transform.root != current.transform.root && !hitNow.Contains(b))
            {
                hitNow.Add(b);
                b.Damage(current.damage, false, false);
            }
            Transform root = c.transform.root;
            if (firstContact && root != current.transform.root && !hitRoots.Contains(root))
            {
                hitRoots.Add(root);
                weaponscript.Hit(c, c.ClosestPoint(current.transform.position), -current.transform.forward, current.transform.forward, current.damage);
            }
        }
    }
}
