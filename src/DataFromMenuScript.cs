using UnityEngine;

/// <summary>
/// The menu's choices, kept across scene loads (DontDestroyOnLoad): a new game, a load, the save
/// name, the seed, the start car, the main menu, multiplayer and the host's map.
/// </summary>
public class DataFromMenuScript : MonoBehaviour
{
    public static DataFromMenuScript s;

    public int seed;
    public bool newgame;
    public bool load;
    public string savefilename;
    // car01 means no explicit choice: menuhandler then picks one at random.
    public itemdatabase.CarType startcar = itemdatabase.CarType.car01;
    public bool mainmenu;
    public bool noAutoContinue;
    public bool multi;
    public gamemodesettingsscript.mapClass multiMap = new gamemodesettingsscript.mapClass();
    public Vector3d multiHostPos;

    private void Awake()
    {
        s = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Clears the previous run's choices; the seed stays, as the menu's seed field shows it.
    /// </summary>
    public void ResetStuff()
    {
        newgame = false;
        load = false;
        savefilename = "";
        startcar = itemdatabase.CarType.car01;
        mainmenu = false;
        noAutoContinue = false;
        multi = false;
        multiMap = new gamemodesettingsscript.mapClass();
        multiHostPos = Vector3d.zero;
    }

    public void SetLoad(bool _load)
    {
        load = _load;
    }

    public void SetMulti(bool _multi)
    {
        multi = _multi;
    }
}
