using UnityEngine;

/// <summary>
/// A hinged door that turns towards its input (0 closed, 1 open) at speed; state is where it is.
/// </summary>
public class door_rot : MonoBehaviour
{
	public Vector3 axis = Vector3.up;
	public float angle = 90f;
	public float speed = 1f;
	public float input;
	public float state;
	public bool isMoving;

	private Quaternion defRot;
	private bool started;

	private void Update()
	{
		isMoving = state != input;
		if (isMoving)
		{
			state = Mathf.MoveTowards(state, input, speed * Time.deltaTime);
			Refresh();
		}
	}

	public void Refresh()
	{
		if (!started)
		{
			started = true;
			defRot = transform.localRotation;
		}
		transform.localRotation = defRot * Quaternion.AngleAxis(state * angle, axis);
	}
}
