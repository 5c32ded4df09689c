// Stand-in for the SteamManager component that comes with Steamworks.NET: it reports whether the
// Steam API started. The lobby and P2P stand-ins act as the client would, so it reports it running.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        get { return true; }
    }
}
