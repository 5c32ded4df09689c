using UnityEngine;

/// <summary>
/// A sliding door or window that moves towards its input (0 closed, 1 open) at speed along its
/// keyframed animation; state is where it is.
/// </summary>
public class door_move : MonoBehaviour
{
	public moveWindowAnim anim;
	public float speed = 1f;
	public float input;
	public float state;
	public bool isMoving;

	private void Update()
	{
		isMoving = state != input;
		if (isMoving)
		{
			state = Mathf.MoveTowards(state, input, speed * Time.deltaTime);
			anim.Upd(state);
		}
	}
}
