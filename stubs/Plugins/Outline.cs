// Stand-in for the outline-effect component (a third-party renderer asset): it keeps the outline's
// colour, mode and width that the game sets; drawing the outline is the renderer's work.
using UnityEngine;

public class Outline : MonoBehaviour
{
	public enum Mode { OutlineAll, OutlineVisible, OutlineHidden, OutlineAndSilhouette, SilhouetteOnly }
	public Mode OutlineMode;
	public Color OutlineColor = Color.white;
	public float OutlineWidth = 2f;
}
