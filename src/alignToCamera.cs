/*
 * Before each render, copies the rendering camera's rotation so the object faces the same way as
 * that camera.
 */
using UnityEngine;

public class alignToCamera : MonoBehaviour
{
    void OnWillRenderObject()
    {
        transform.rotation = Camera.current.transform.rotation;
    }
}
