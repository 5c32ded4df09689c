using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A picture that shows one of several materials. index picks it; a painting that has not been
/// picked (or was saved unpicked, index -1) takes a random one.
/// </summary>
public class paintingScript : MonoBehaviour
{
    public Renderer R;
    public List<Material> paintings;
    public int index;
    public bool selected;

    public void FStart()
    {
        if (!selected)
        {
            index = -1;
            selected = true;
        }
        Refresh();
    }

    public void Refresh()
    {
        if (index < 0 || index >= paintings.Count)
            index = Random.Range(0, paintings.Count);
        R.material = paintings[index];
    }
}
