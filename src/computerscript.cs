using UnityEngine;

/// <summary>
/// A computer that is turned on and off and, while on, takes the player's input until Escape or
/// turning it off gives it back.
/// </summary>
public class computerscript : MonoBehaviour
{
    public bool ON;
    private inputscript user;

    public void Turn()
    {
        ON = !ON;
        if (!ON)
            Release();
    }

    public void Use(inputscript _input)
    {
        user = _input;
    }

    private void Update()
    {
        if (user != null && Input.GetKeyDown(KeyCode.Escape))
            Release();
    }

    private void Release()
    {
        if (user != null)
            user.usingComputer = false;
        user = null;
    }
}
