using UnityEngine;

/// <summary>
/// A weapon swung by hand. While it is picked up, handling is the player's swing and the left
/// mouse button swings it.
/// </summary>
public class meleeweaponscript : MonoBehaviour
{
    public weaponhandlingscript handling;
    public float damage = 10f;
    public float reach = 0.5f;

    private void Update()
    {
        if (handling != null && mainscript.s.player.input.lmbDown)
            handling.Attack(this);
    }
}
