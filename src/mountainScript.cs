/*
 * Holds only a 2D position, pos, with no behaviour.
 */
using UnityEngine;

public class mountainScript : MonoBehaviour
{
    public Vector2 pos;
}
