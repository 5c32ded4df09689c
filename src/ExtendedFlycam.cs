/*
 * Drives a free-flying camera from mouse and keyboard every frame. While the cursor is locked,
 * mouse movement adds to yaw and pitch, and the transform eases toward that orientation. The
 * Vertical and Horizontal axes plus Q and E move the camera. Start locks and hides the cursor, and
 * End or Escape toggles the lock, which also freezes mouse-look; keyboard movement keeps working
 * while the cursor is unlocked.
 */
using UnityEngine;

public class ExtendedFlycam : MonoBehaviour
{
    public float cameraSensitivity = 90;
    public float climbSpeed = 4;
    public float normalMoveSpeed = 10;
    public float slowMoveFactor = 0.25f;
    public float fastMoveFactor = 3;

    /// <summary>
    /// Accumulated yaw and pitch in degrees; the target rotation is rebuilt from these each frame,
    /// not from the current rotation.
    /// </summary>
    private float rotationX = 0.0f;
    private float rotationY = 0.0f;

    private void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Update()
    {
        if (Cursor.lockState != CursorLockMode.None)
        {
            rotationX += Input.GetAxis("Mouse X") * cameraSensitivity * Time.deltaTime;
            rotationY += Input.GetAxis("Mouse Y") * cameraSensitivity * Time.deltaTime;
        }
        // The clamp stops pitch at straight up or straight down, so the view never flips over.
        rotationY = Mathf.Clamp(rotationY, -90, 90);

        Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
        // Yaw about world up is applied first and pitch about the left axis in the yawed frame
        // second, so no roll is introduced.
        xQuaternion *= Quaternion.AngleAxis(rotationY, Vector3.left);

        // The interpolation factor is deltaTime × 5, about 0.083 at 60 fps, so each frame closes
        // roughly 8% of the remaining angle instead of snapping.
        transform.localRotation = Quaternion.Lerp(transform.localRotation, xQuaternion, Time.deltaTime * 5.0f);
        // Shift is tested before Control, so holding both gives fast movement. With the defaults,
        // fast is 10 × 3 = 30 units per second at full axis and slow is 10 × 0.25 = 2.5.
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            transform.position += transform.forward * (normalMoveSpeed * fastMoveFactor) * Input.GetAxis("Vertical") * Time.deltaTime;
            transform.position += transform.right * (normalMoveSpeed * fastMoveFactor) * Input.GetAxis("Horizontal") * Time.deltaTime;
            // Climbing uses world up, so Q and E move straight up and down wherever the camera
            // looks.
            if (Input.GetKey(KeyCode.Q)) { transform.position += Vector3.up * climbSpeed * fastMoveFactor * Time.deltaTime; }
            if (Input.GetKey(KeyCode.E)) { transform.position -= Vector3.up * climbSpeed * fastMoveFactor * Time.deltaTime; }
        }
        else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            transform.position += transform.forward * (normalMoveSpeed * slowMoveFactor) * Input.GetAxis("Vertical") * Time.deltaTime;
            transform.position += transform.right * (normalMoveSpeed * slowMoveFactor) * Input.GetAxis("Horizontal") * Time.deltaTime;
            if (Input.GetKey(KeyCode.Q)) { transform.position += Vector3.up * climbSpeed * slowMoveFactor * Time.deltaTime; }
            if (Input.GetKey(KeyCode.E)) { transform.position -= Vector3.up * climbSpeed * slowMoveFactor * Time.deltaTime; }
        }
        else
        {
            transform.position += transform.forward * normalMoveSpeed * Input.GetAxis("Vertical") * Time.deltaTime;
            transform.position += transform.right * normalMoveSpeed * Input.GetAxis("Horizontal") * Time.deltaTime;
            if (Input.GetKey(KeyCode.Q)) { transform.position += Vector3.up * climbSpeed * Time.deltaTime; }
            if (Input.GetKey(KeyCode.E)) { transform.position -= Vector3.up * climbSpeed * Time.deltaTime; }
        }
        if (Input.GetKeyDown(KeyCode.End) || Input.GetKeyDown(KeyCode.Escape))
        {
            if (Cursor.lockState == CursorLockMode.None)
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
            else
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }
    }
}
