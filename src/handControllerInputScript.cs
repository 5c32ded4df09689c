using UnityEngine;

/// <summary>
/// One VR hand controller's buttons, read each frame. button2 is the secondary face button
/// (Y on the left controller, B on the right in Unity's XR joystick mapping).
/// </summary>
public class handControllerInputScript : MonoBehaviour
{
	public KeyCode button2 = KeyCode.JoystickButton3;
	public bool button2Down;

	private void Update()
	{
		button2Down = Input.GetKeyDown(button2);
	}
}
