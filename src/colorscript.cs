using UnityEngine;

/// <summary>
/// One colour of an item; set tells that it has been given (painted on spawn or loaded).
/// </summary>
public class colorscript : MonoBehaviour
{
    public Color color = Color.white;
    public bool set;
    public tosaveitemscript tosave;
    public int idInTosave;

    /// <summary>
    /// Sends the colour to the peers.
    /// </summary>
    public void SColor()
    {
        if (tosave != null && syncScript.IsConnected())
            syncScript.s.SendSprayColor(tosave.idInSave, idInTosave, color);
    }
}
