/*
 * Every frame, copies position and rotation between the entries of T and Target that share an
 * index: Target follows T when inv is set, otherwise T follows Target.
 */
using UnityEngine;

public class arrayfollow : MonoBehaviour
{
    public bool inv;
    public Transform[] T;
    public Transform[] Target;

    void Update()
    {
        if (inv)
        {
            // The loops run over T's length, so Target needs at least as many entries; pairs with
            // a null side are skipped.
            for (int i = 0; i < T.Length; i++)
            {
                if (!(T[i] == null || Target[i] == null))
                {
                    Target[i].position = T[i].position;
                    Target[i].rotation = T[i].rotation;
                }
            }
        }
        else
        {
            for (int i = 0; i < T.Length; i++)
            {
                if (!(T[i] == null || Target[i] == null))
                {
                    T[i].position = Target[i].position;
                    T[i].rotation = Target[i].rotation;
                }
            }
        }
    }
}
