// Stand-in for the SteamManager component that comes with Steamworks.NET: it reports whether the
// Steam API started, and the Steam client is absent, so it never has.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        get { return false; }
    }
}
