/*
 * Shrinks its object away after a randomized delay and then destroys it, optionally taking the
 * child mesh with it.
 */
using UnityEngine;

public class scaleDestroyScript : MonoBehaviour
{

    private float delayLength = 1.0f;
    private float scaleLength = 3.0f;
    private float random = 0.5f;

    private float startTime;
    private tosaveitemscript tosave;
    private float scale;
	public bool destroyModel;

    void Start () {
        scale = 1;
        startTime = Time.time;

        // Each length is scaled by a factor between 0.5 and 1.5, so the delay ranges 0.5 to 1.5
        // seconds and the shrink window 1.5 to 4.5 seconds.
        delayLength *= Random.Range(1.0f-random, 1.0f+random);
        scaleLength *= Random.Range(1.0f-random, 1.0f+random);
    }

    void Update () {
        if(Time.time > startTime + delayLength + scaleLength) {
            Destroy(this.gameObject);
        }
        if(Time.time > startTime + delayLength) {
            // Scale falls at one unit per second, so it bottoms out at 0.001 after about a second
            // and stays there until the window ends.
            if(scale < 0.001f){ scale = 0.001f; }
            transform.localScale = Vector3.one * scale;

            scale = Mathf.MoveTowards(scale, 0, Time.deltaTime);
        }
    }

	private void OnDestroy()
	{
		if (!destroyModel)
		{
			return;
		}

		MeshFilter MF = GetComponentInChildren<MeshFilter>();

		if (MF != null && MF.sharedMesh != null)
		{
			// Destroying sharedMesh removes the mesh asset itself, not just this filter's
			// reference.
			Destroy(MF.sharedMesh);
		}
	}
}
