using UnityEngine;

/// <summary>
/// A spray can; its renderers show the paint colour held in color. A can whose colour was not
/// given on spawn or by a save gets a random one.
/// </summary>
public class sprayscript : MonoBehaviour
{
    public colorscript color;
    public Renderer[] R = new Renderer[0];

    private void Start()
    {
        if (!color.set)
        {
            color.color = new Color(Random.value, Random.value, Random.value, 1f);
            color.set = true;
            color.SColor();
        }
        UpdColor();
    }

    public void UpdColor()
    {
        foreach (Renderer r in R)
            r.material.color = color.color;
    }
}
