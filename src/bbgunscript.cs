using UnityEngine;

/// <summary>
/// An air gun's pump: each reload press in hand adds power up to maxPower; a shot spends it all.
/// </summary>
public class bbgunscript : MonoBehaviour
{
    public weaponscript weapon;
    public int power;
    public int maxPower = 5;

    private void Update()
    {
        fpscontroller p = mainscript.s.player;
        if (p != null && weapon.tosave != null && p.inHandP == weapon.tosave.P && p.input.reloadDown && power < maxPower)
        {
            power++;
            weapon.SWeapon();
        }
    }
}
