using UnityEngine;

public class fedoscript : MonoBehaviour
{
	// Off for planes that only fly across the sky.
	public bool ai = true;
}
