using UnityEngine;

/// <summary>
/// A revolver's cylinder: which chambers hold a round, and which chamber is under the hammer.
/// </summary>
public class revolverScript : MonoBehaviour
{
    public bool[] bullets = new bool[6];
    public int CylinderRotated;
    public Transform cylinder;
    public GameObject[] bulletObjs;

    /// <summary>
    /// Turns the cylinder to chamber _i, counted round the cylinder.
    /// </summary>
    public void RotateTo(int _i)
    {
        CylinderRotated = (_i % bullets.Length + bullets.Length) % bullets.Length;
        if (cylinder != null)
            cylinder.localRotation = Quaternion.Euler(0f, 0f, CylinderRotated * 360f / bullets.Length);
    }

    /// <summary>
    /// Shows a round in each loaded chamber.
    /// </summary>
    public void LoadedFromSave()
    {
        for (int i = 0; i < bulletObjs.Length; i++)
            bulletObjs[i].SetActive(bullets[i]);
    }

    /// <summary>
    /// Fills empty chambers or empties loaded ones until _n are loaded; the others stay put.
    /// </summary>
    public void SetCount(int _n)
    {
        int c = 0;
        foreach (bool b in bullets)
            if (b) c++;
        for (int i = 0; i < bullets.Length && c != _n; i++)
        {
            if (c < _n && !bullets[i]) { bullets[i] = true; c++; }
            else if (c > _n && bullets[i]) { bullets[i] = false; c--; }
        }
    }

    /// <summary>
    /// Loaded chambers as bits, chamber 0 lowest.
    /// </summary>
    public int Mask()
    {
        int m = 0;
        for (int i = 0; i < bullets.Length; i++)
            if (bullets[i]) m |= 1 << i;
        return m;
    }
}
