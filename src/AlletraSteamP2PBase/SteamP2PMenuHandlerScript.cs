/*
 * Holds the multiplayer menu's settings and its open and focused flags, shows or hides its window,
 * and forwards the host and disconnect buttons to the lobby calls on networkingScript.s.hood. ss
 * points to the first instance to awaken, and later instances leave it unchanged.
 */
using UnityEngine;

namespace AlletraSteamP2PBase
{
    public class SteamP2PMenuHandlerScript : MonoBehaviour
    {
        public static SteamP2PMenuHandlerScript ss;
        //where a joining player spawns: in the start house or at the host
        public enum startSpawnType { atStart, atHost }
        [System.Serializable]
        public class settingsClass
        {
            public bool BShowNames = true;
            public startSpawnType spawnType;
        }
        public settingsClass settings = new settingsClass();
        public GameObject window;
        public bool menuOpen;
        public bool windowFocused;

        private void Awake()
        {
            //the one kept across scene loads stays
            if (ss == null)
            {
                ss = this;
            }
        }
        public void APressedMulti()
        {
            window.SetActive(true);
            menuOpen = true;
            windowFocused = true;
        }
        public void Close()
        {
            window.SetActive(false);
            menuOpen = false;
            windowFocused = false;
        }
        /// <summary>
        /// APressedMulti and Close always set menuOpen and windowFocused together, so this is true
        /// exactly while the window is open through them.
        /// </summary>
        public bool NoInput()
        {
            return windowFocused;
        }
        public startSpawnType GetSpawnType()
        {
            return settings.spawnType;
        }
        /// <summary>
        /// Returns before any lobby exists; the hood sets ConnectedLobbyID later, in its
        /// LobbyCreated callback.
        /// </summary>
        public void APressedHost()
        {
            networkingScript.s.hood.CreateLobby();
        }
        public void APressedDisconnect()
        {
            networkingScript.s.hood.LeaveLobby();
        }
    }
}
