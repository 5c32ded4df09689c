/*
 * Drives the save and load screen: it lists save files from the save folder as thumbnail buttons
 * with paging, keeps three fixed autosave slots, and saves, loads, overwrites and deletes saves
 * with confirmation buttons. Open sets a default name, runs ReadFiles to rebuild the lists from
 * disk, then runs RefreshScreen. RefreshScreen redraws every button, text and visibility state
 * from CurrentTopLeft, CurrentSelected, selected and the autosave flags. Every handler changes
 * that shared state first and then calls RefreshScreen, Refresh or VeryRefresh. AutoSave rotates
 * autosave slot 1 to 2 to 3 before writing a new slot 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class newSaveScreenScript : MonoBehaviour
{
	/// <summary>
	/// Scrolling moves and rounds the first visible index in steps of this size.
	/// </summary>
	private int scrollStep = 2;
	/// <summary>
	/// Number of manual-save slots counted as one page; the paging maths and the scroll limits use
	/// it.
	/// </summary>
	private int savePerPage = 6;
	public List<savereference> LSaveReferences = new List<savereference>();
	/// <summary>
	/// Indexed 0..2 by ReadFiles and RefreshScreen, so it must already hold three entries;
	/// ReadFiles sets entries to null rather than removing them.
	/// </summary>
	public List<savereference> AutoSaveReferences = new List<savereference>();
	/// <summary>
	/// -1 means no message has been picked yet; the first pick then draws from 0..3 and later picks
	/// from 0..4.
	/// </summary>
	public int lastRandomCantSaveText;
	
	public TextMeshProUGUI TextMapName;

	public TextMeshProUGUI TextCantSave;
	public bool cantSave;
	
	public TMP_InputField TextScreenshotPath;

	public const int saveThumbnailWidth = 320;
	public const int saveThumbnailHeight = 180;

	public Sprite spriteNoImage;

	public GameObject GSaved;

	public GameObject[] ButtonGameObjects;
	public Image[] ButtonImages;
	public Image[] ButtonSelections;
	public TextMeshProUGUI[] ButtonNameTexts;

	public GameObject[] ButtonAutoSaveGameObject;
	public Image[] ButtonAutoSaveImage;
	public Image[] ButtonAutoSaveSelection;
	public TextMeshProUGUI[] ButtonAutoSaveText;

	public GameObject ButtonSave;
	public GameObject ButtonSaveYesNo;
	public GameObject ButtonLoad;
	public GameObject ButtonLoadYesNo;
	public GameObject ButtonDelete;
	public GameObject ButtonDeleteYesNo;
	public GameObject ButtonLoadLast;
	public GameObject ButtonLoadLastYesNo;
	public GameObject ButtonUp;
	public GameObject ButtonDown;
	public GameObject ButtonUpFast;
	public GameObject ButtonDownFast;
	public GameObject ButtonUpJump;
	public GameObject ButtonDownJump;
	public GameObject ButtonSetActive;

	public TextMeshProUGUI TextPage;
	public TextMeshProUGUI TextCount;

	public GameObject TextInfoObj;
	public TMP_InputField TextInfoName;
	public TMP_InputField TextInfoDate;
	public TMP_InputField TextInfoSeed;
	public TMP_InputField TextInfoDriven;
	public TMP_InputField TextInfoVersion;
	
	

	public Color ColorUnSelected;
	public Color ColorSelected;
	public Color ColorDefSaveName;
	public Color ColorLastSaveName;

	public GameObject InputFieldSaveNameObj;
	public TMP_InputField InputFieldSaveName;
	public TextMeshProUGUI TextSaveNameInput;

	private string currentDate;

	/// <summary>
	/// Index in LSaveReferences of the save shown in the first slot; ClampCurrentTopLeft keeps it a
	/// non-negative multiple of scrollStep.
	/// </summary>
	private int CurrentTopLeft;
	/// <summary>
	/// Absolute index in LSaveReferences, not a slot number; the highlighted slot is
	/// CurrentSelected - CurrentTopLeft.
	/// </summary>
	private int CurrentSelected;
	private bool BautoSaveSelected = false;
	/// <summary>
	/// 0..2 while an autosave is selected, -1 otherwise.
	/// </summary>
	public int selectedAutoSaveIndex;
	private float scrollWheel;
	public bool selected;
	private bool hasAutoSave;
	/// <summary>
	/// Counts only manual saves; autosaves are not included.
	/// </summary>
	public int saveCount;
	private int savePageCount;


	private bool inMainMenu;
	
	
	/// <summary>
	/// Set by SelectSlot so the name change it makes does not count as user typing;
	/// OnRefreshSaveNameInput clears it once.
	/// </summary>
	private bool inputNoChange;
	private int lastInputNameLength;
	
	public saveproperties tempProperties;
	public savepropertiesdisplay tempPropertiesDisplay;
	private string tempSavePath;
	/// <summary>
	/// Name last written by Save or set by PressedSetActive; VeryRefresh looks for it to reselect
	/// that save.
	/// </summary>
	private string savedName;
	private string tempStringThumb;
	private string tempStringProperties;
	private string tempStringData;
	public string lastSelectedSaveName;
	private string tempStringName;
	public Sprite tempSprite;
	public string tempPath;
	
	[System.Serializable]
	public class savereference
	{
		public string name;
		public Sprite sprite;
		public bool lastSave;
		
		public savereference(string _name, Sprite _sprite, bool _lastSave)
		{
			name = _name;
			sprite = _sprite;
			lastSave = _lastSave;
		}
	}
	
	
	// Use this for initialization
	void Start()
	{
		// A negative value makes the next random message pick use the smaller range.
		lastRandomCantSaveText = -1;
	}

	public void Open()
	{
		TextScreenshotPath.text = ls.l.g(ls.w.m3dscreenshot) + ":\n" + pathscript.path() + "/Screenshots";
		
		gameObject.SetActive(true);
		selected = false;
		
		inMainMenu = DataFromMenuScript.s.mainmenu;
		// Builds the default save name from the time as yy_MM_dd_HHmm.
		currentDate = System.DateTime.Now.ToString("yy_MM_dd_HHmm");
		
		var Name = currentDate;
		var i = 0;
		// Adds _1, _2 and so on while a file with that name exists; after 999 tries the last name
		// is used even if its file exists.
		while (File.Exists(pathscript.SaveDataName(Name)) && i < 999)
		{
			i++;
			Name = currentDate+"_" + i;
		}

		InputFieldSaveName.text = Name;
		
		BautoSaveSelected = false;
		selectedAutoSaveIndex = -1;
		
		// The lists must be rebuilt before RefreshScreen, which indexes into them.
		ReadFiles();

		RefreshScreen();
	}

	// Update is called once per frame
	private void Update()
	{
		// Mouse Scroll Wheel
		scrollWheel = Input.GetAxis ("Mouse ScrollWheel");
		// A positive wheel value scrolls toward the start of the list.
		if (scrollWheel > 0f) // back
		{
			Scroll(true);
		}
		else 
		if (scrollWheel < 0f) // forward
		{
			Scroll(false);
		} 
		
		if (Input.GetButtonDown("Cancel"))
		{
			// Cancel first clears a selection; only a second Cancel closes the screen.
			if (selected)
			{
				selected = false;
				InputFieldSaveName.text = "";
				RefreshScreen();
			}
			else
			{
				PressedBack();
			}
		}


		
		// Runs while the field has focus or when the name length has changed since the last frame,
		// so typing drops the selection.
		if ((InputFieldSaveName.text.Length != lastInputNameLength || InputFieldSaveName.isFocused))
		{
			OnRefreshSaveNameInput();
		}

		lastInputNameLength = InputFieldSaveName.text.Length;
	}

	public void Scroll(bool up)
	{
		if (up)
		{
			if (CanScrollUp())
			{
				// No bounds check beyond CanScrollUp; RefreshScreen clamps the result.
				CurrentTopLeft+=-scrollStep;
			}
		}
		else
		{
			if (CanScrollDown())
			{
				CurrentTopLeft+=scrollStep;
			}
		}
		
		RefreshScreen();
	}

	public void ScrollJump(bool up)
	{
		if (up)
		{
			CurrentTopLeft = 0;
		}
		else
		{
			// Past the end on purpose: ClampCurrentTopLeft in RefreshScreen pulls it back to the
			// last valid position.
			CurrentTopLeft = saveCount;
		}
		RefreshScreen();
	}

	public void ScrollFast(bool up)
	{
		if (up)
		{
			// With 6 saves per page and step 2 this moves 6 entries; the result is clamped later.
			CurrentTopLeft+= -(savePerPage/scrollStep)*scrollStep;
		}
		else
		{
			CurrentTopLeft+= (savePerPage/scrollStep)*scrollStep;
		}
		RefreshScreen();
	}

	public void SelectSlot(int i)
	{
		selected = true;
		
		// Autosave buttons pass -1, -2 or -3, which map to autosave indexes 0, 1 and 2.
		if (i < 0)
		{
			BautoSaveSelected = true;
			if (i == -1)
			{
				selectedAutoSaveIndex = 0;
			}
			if (i == -2)
			{
				selectedAutoSaveIndex = 1;
			}
			if (i == -3)
			{
				selectedAutoSaveIndex = 2;
			}
			
			InputFieldSaveName.text = AutoSaveReferences[selectedAutoSaveIndex].name;
		}
		else
		{
			BautoSaveSelected = false;
			selectedAutoSaveIndex = -1;
			// The slot number is made absolute, so the selection stays on the same save when the
			// view scrolls.
			CurrentSelected = CurrentTopLeft + i;
			InputFieldSaveName.text = LSaveReferences[CurrentSelected].name;
		}
		// Setting the name text above changes its length, which Update would treat as typing and
		// use to clear the selection.
		inputNoChange = true;
		ReadSaveProperties(InputFieldSaveName.text);
		RefreshScreen();
	}

	public void ReadSaveProperties(string _name)
	{
		tempProperties = null;
		try
		{
			tempProperties = pathscript.LoadBinary<saveproperties>(pathscript.SavePropertiesName(_name));
			
			tempPropertiesDisplay.date = tempProperties.date;
			tempPropertiesDisplay.seed = tempProperties.seed.ToString() ?? "";
			tempPropertiesDisplay.driven = String.Format("{0:0000} km", tempProperties.driven);
			tempPropertiesDisplay.startCar = tempProperties.startCar.ToString() ?? "";
			tempPropertiesDisplay.currentCar = tempProperties.currentCar.ToString() ?? "";
			tempPropertiesDisplay.version = "v" + tempProperties.version;
			
			tempPropertiesDisplay.mapName = tempProperties.map.map.mapName;
		}
		catch
		{
			tempPropertiesDisplay.date = "-";
			tempPropertiesDisplay.seed = "-";
			tempPropertiesDisplay.driven = "-";
			tempPropertiesDisplay.startCar = "-";
			tempPropertiesDisplay.currentCar = "-";
			tempPropertiesDisplay.version = "-";
			tempPropertiesDisplay.mapName = "-";
		}
	}


	public void PressedSetActive()
	{
		if (lastSelectedSaveName.Length > 0)
		{
			// Marks the name in the input field as the last save, then VeryRefresh rereads the
			// files so the name colours update and the save stays selected.
			mainscript.SetLastSave(InputFieldSaveName.text);
			savedName = InputFieldSaveName.text;
			VeryRefresh();
		}
	}
	
	public void PressedLoad()
	{
		// In the main menu loading takes effect at once; in game a confirmation is shown first.
		if (inMainMenu)
		{
			PressedLoadYes();
		}
		else
		{
			// Each of these calls RefreshScreen, which hides every Yes/No button, so the load
			// confirmation has to be shown after them.
			PressedDeleteNo();
			PressedSaveNo();
			PressedLoadLastNo();
			
			ButtonLoad.SetActive(false);
			ButtonLoadYesNo.SetActive(true);
		}
	}

	

	public void Load(string _name)
	{
		// Expects a full data path, as built by pathscript.SaveDataName or
		// mainscript.GetLastSavePath.
		if (File.Exists(_name))
		{
			Debug.Log("CLOG Load: " + _name);
			
			// A client connected to another host is disconnected before a scene load.
			if(!syncScript.IsHost() && syncScript.IsConnected())
			{
				syncScript.Disconnect();
			}
			// Load settings go into DataFromMenuScript before the scene change, so the loaded
			// scene can find the file name there.
			DataFromMenuScript.s.ResetStuff();
			DataFromMenuScript.s.SetLoad(true);
			DataFromMenuScript.s.savefilename = _name;
			menuhandler.s.LoadScene();
		}
		else
		{
			Debug.Log("CLOG Load Failed (File Doesn't Exist): " + _name);
		}
	}

	public void ReadSave(string _name)
	{
        savedatascript.s.data = pathscript.LoadBinary<savedata>(_name);
        // FixLoadStuff runs only when LoadBinary returned data.
        if (savedatascript.s.data != null)
        {
            savedatascript.s.FixLoadStuff();
        }
	}
	
	public void PressedSave()
	{
		PressedDeleteNo();
		PressedLoadNo();
		PressedLoadLastNo();
		tempSavePath = pathscript.SaveDataName(TextSaveNameInput.text);
		// An existing file with this name asks for an overwrite confirmation; otherwise the save
		// is written at once.
		if (File.Exists(tempSavePath))
		{
			ButtonSave.SetActive(false);
			ButtonSaveYesNo.SetActive(true);
		}
		else
		{
			SaveAndRefresh();
		}
	}

	public void SaveAndRefresh()
	{
		Debug.Log("CLOG PressedSave");
		// Saves a copy of the current data in one call (async false), so VeryRefresh can find the
		// new file straight after.
		Save(new savedata(savedatascript.s.data),
			mainscript.s.menuBackGroundSaveSprite, TextSaveNameInput.text, false);
		
		VeryRefresh();
		// Must come after VeryRefresh, because RefreshScreen hides GSaved.
		GSaved.SetActive(true);
		ButtonSave.SetActive(false);
	}
	
	public void VeryRefresh()
	{
		ReadFiles();
		// If savedName is not in the list, the screen is left with nothing selected.
		selected = false;
		for (int i = 0; i < LSaveReferences.Count; i++)
		{
			if (LSaveReferences[i].name == savedName)
			{
				// Only the first savePerPage-1 slots count as visible here. Example with 13 saves
				// and the saved entry at index 11 outside the view: CurrentTopLeft and
				// CurrentSelected become 11, the clamp moves the view to 8, and slot 3 is
				// highlighted.
				if (i >= CurrentTopLeft && i < CurrentTopLeft + (savePerPage-1))
				{
					SelectSlot(i - CurrentTopLeft);
				}
				else
				{
					CurrentTopLeft = i;
					SelectSlot(0);
				}
				break;
			}
		}
		RefreshScreen();
	}

	public void PressedLoadNo()
	{
		ButtonLoad.SetActive(true);
		ButtonLoadYesNo.SetActive(false);
		RefreshScreen();
	}
	
	public void PressedLoadYes()
	{
		if (BautoSaveSelected)
		{
			// Uses the selection made by SelectSlot; selectedAutoSaveIndex and CurrentSelected are
			// only valid after it.
			Load(pathscript.SaveDataName(AutoSaveReferences[selectedAutoSaveIndex].name));
		}
		else
		{
			Load(pathscript.SaveDataName(LSaveReferences[CurrentSelected].name));
		}
	}
	
	public void PressedSaveNo()
	{
		ButtonSave.SetActive(true);
		ButtonSaveYesNo.SetActive(false);
		RefreshScreen();
	}
	
	public void PressedSaveYes()
	{
		SaveAndRefresh();
	}

	public void PressedDeleteNo()
	{
		ButtonDelete.SetActive(true);
		ButtonDeleteYesNo.SetActive(false);
		RefreshScreen();
	}

	public void PressedDeleteYes()
	{
		// Hides the confirmation directly; selected is cleared first, so the refresh at the end
		// hides the info panel and the load and delete buttons.
		ButtonDelete.SetActive(true);
		ButtonDeleteYesNo.SetActive(false);
		selected = false;

		if (BautoSaveSelected)
		{
			tempStringThumb = pathscript.SaveThumbnailName(AutoSaveReferences[selectedAutoSaveIndex].name);
			tempStringProperties = pathscript.SavePropertiesName(AutoSaveReferences[selectedAutoSaveIndex].name);
			tempStringData = pathscript.SaveDataName(AutoSaveReferences[selectedAutoSaveIndex].name);
		}
		else
		{
			tempStringThumb = pathscript.SaveThumbnailName(LSaveReferences[CurrentSelected].name);
			tempStringProperties = pathscript.SavePropertiesName(LSaveReferences[CurrentSelected].name);
			tempStringData = pathscript.SaveDataName(LSaveReferences[CurrentSelected].name);
		}
		
		// Each of the three files of a save is deleted only if present, so a save missing its
		// thumbnail or properties still deletes.
		if (File.Exists(tempStringThumb))
		{

			File.Delete(tempStringThumb);
			
		}
		
		if (File.Exists(tempStringProperties))
		{
			File.Delete(tempStringProperties);
			
		}
		if (File.Exists(tempStringData))
		{
			File.Delete(tempStringData);
			
		}
		
		InputFieldSaveName.text = "";
		
		
		
		// Rereads the folder, so the deleted save drops out of the lists and saveCount.
		Refresh();
	}
	
	public void PressedDelete()
	{
		// These calls refresh the screen and hide all Yes/No buttons, so the delete confirmation
		// is turned on after them.
		PressedLoadNo();
		PressedSaveNo();
		PressedLoadLastNo();
		
		ButtonDelete.SetActive(false);
		ButtonDeleteYesNo.SetActive(true);
	}

	public void PressedBack()
	{
		gameObject.SetActive(false);
		selected = false;
		// The list starts from the top the next time the screen opens.
		CurrentTopLeft = 0;

	}
	
	public void RefreshScreen()
	{
		// Clamped first because every slot lookup below is offset by CurrentTopLeft.
		ClampCurrentTopLeft();

		// Any refresh cancels pending confirmations; handlers that show one do so after their last
		// refresh.
		ButtonSaveYesNo.SetActive(false);
		ButtonLoadYesNo.SetActive(false);
		ButtonDeleteYesNo.SetActive(false);
		ButtonLoadLastYesNo.SetActive(false);
		TextCantSave.gameObject.SetActive(false);
		cantSave = false;
		bool blockedBySleep = false;
		bool blockedBySitting = false;
		// The sleep check runs only in game, with a player present.
		if (mainscript.s != null && mainscript.s.player != null)
		{
			if (mainscript.s.sleeping)
			{
				cantSave = true;
				TextCantSave.text = ls.l.g(ls.w.cantSave) + "\n" + ls.l.g(ls.w.whileSleeping);
				blockedBySleep = true;
			}
			if (blockedBySleep && blockedBySitting)
			{
				int rand;
				int attempts = 0;
				// Draws a message index different from the previous one, giving up after 100
				// tries.
				do
				{
					rand = UnityEngine.Random.Range(0, lastRandomCantSaveText==-1?4:5);
					attempts++;
				}while(rand == lastRandomCantSaveText && attempts < 100);
				
				lastRandomCantSaveText = rand;
				
				switch(lastRandomCantSaveText)
				{
					case 0:
					TextCantSave.text = ls.l.g(ls.w.cantSave) + "\n" + ls.l.g(ls.w.whileSitting) + "\n" + ls.l.g(ls.w.OrSleeping);
					break;
					case 1:
					TextCantSave.text = ls.l.g(ls.w.cantSave) + "\n" + ls.l.g(ls.w.whileSleeping) + "\n" + ls.l.g(ls.w.OrSittingHere);
					break;
					case 2:
					TextCantSave.text = ls.l.g(ls.w.dontsleep) + "\n" + ls.l.g(ls.w.andsit);
					break;
					case 3:
					TextCantSave.text = ls.l.g(ls.w.dontsit) + "\n" + ls.l.g(ls.w.andsleep);
					break;
					case 4:
					TextCantSave.text = ls.l.g(ls.w.keeptrying);
					break;
				}
			}
		}

		ButtonLoadLast.SetActive(CanContinue());
		
		
		
		GSaved.SetActive(false);

		for (int i = 0; i < ButtonImages.Length; i++)
		{
			// Slots past the end keep their old content; the ButtonGameObjects loop below hides
			// them.
			if (CurrentTopLeft + i < LSaveReferences.Count)
			{
				ButtonImages[i].sprite = LSaveReferences[CurrentTopLeft + i].sprite;
				ButtonNameTexts[i].text = LSaveReferences[CurrentTopLeft + i].name;
				ButtonNameTexts[i].color = LSaveReferences[CurrentTopLeft + i].lastSave ? ColorLastSaveName : ColorDefSaveName;
			}
		}

		for (int i = 0; i < AutoSaveReferences.Count; i++)
		{
			if (AutoSaveReferences[i] == null)
			{
				ButtonAutoSaveGameObject[i].SetActive(false);
			}
			else
			{
				ButtonAutoSaveGameObject[i].SetActive(true);
				
				ButtonAutoSaveImage[i].sprite = AutoSaveReferences[i].sprite;
				ButtonAutoSaveText[i].text = AutoSaveReferences[i].name;
				ButtonAutoSaveText[i].color = AutoSaveReferences[i].lastSave ? ColorLastSaveName : ColorDefSaveName;
			}
		}
			
		
		// Rounds up: 13 saves with 6 per page gives 13/6 = 2 plus 1 for the remainder, 3 pages.
		savePageCount = saveCount / savePerPage;

		if ((saveCount % savePerPage) != 0)
			savePageCount++;

		// The page shown is CurrentTopLeft / savePerPage + 1, so a view starting at index 8 shows
		// page 2.
		TextPage.text = ls.l.g(ls.w.mpage)+": "+ ((CurrentTopLeft / savePerPage)+1) + "/" + savePageCount;

		if (selected)
		{
			TextInfoObj.gameObject.SetActive(true);
			ButtonLoad.SetActive(true);
			ButtonDelete.SetActive(true);
			
			if (BautoSaveSelected)
			{
				// Selecting a save sets lastSelectedSaveName, which decides at the end whether
				// ButtonSetActive is shown.
				lastSelectedSaveName = AutoSaveReferences[selectedAutoSaveIndex].name;
				TextInfoName.text = ls.l.g(ls.w.mname)+": " + AutoSaveReferences[selectedAutoSaveIndex].name;
				TextInfoDate.text = ls.l.g(ls.w.mdate)+": " + tempPropertiesDisplay.date;
				TextInfoSeed.text = ls.l.g(ls.w.mseed)+": " + tempPropertiesDisplay.seed;
				TextInfoDriven.text = ls.l.g(ls.w.mdriven)+": " + tempPropertiesDisplay.driven;
				TextInfoVersion.text = ls.l.g(ls.w.mversion)+": " + tempPropertiesDisplay.version;

				TextMapName.text = tempPropertiesDisplay.mapName;
				
				for (int i = 0; i < ButtonAutoSaveSelection.Length; i++)
				{
					ButtonAutoSaveSelection[i].color = ColorUnSelected;
				}
				ButtonAutoSaveSelection[selectedAutoSaveIndex].color = ColorSelected;

				for (int i = 0; i < ButtonSelections.Length; i++)
				{
					ButtonSelections[i].color = ColorUnSelected;
				}
			}
			else
			{
				lastSelectedSaveName = LSaveReferences[CurrentSelected].name;
				TextInfoName.text = ls.l.g(ls.w.mname)+": " + LSaveReferences[CurrentSelected].name;
				TextInfoDate.text = ls.l.g(ls.w.mdate)+": " + tempPropertiesDisplay.date;
				TextInfoSeed.text = ls.l.g(ls.w.mseed)+": " + tempPropertiesDisplay.seed;
				TextInfoDriven.text = ls.l.g(ls.w.mdriven)+": " + tempPropertiesDisplay.driven;
				TextInfoVersion.text = ls.l.g(ls.w.mversion)+": " + tempPropertiesDisplay.version;

				TextMapName.text = tempPropertiesDisplay.mapName;
			
				for (int i = 0; i < ButtonAutoSaveSelection.Length; i++)
				{
					ButtonAutoSaveSelection[i].color = ColorUnSelected;
				}
				
				
				for (int i = 0; i < ButtonSelections.Length; i++)
				{
					// Only the slot holding CurrentSelected is highlighted; if the selection has
					// scrolled out of view, no slot matches.
					ButtonSelections[i].color = i == CurrentSelected - CurrentTopLeft ? ColorSelected : ColorUnSelected;
				}
			}
		}
		else
		{
			lastSelectedSaveName = "";
			ButtonLoad.SetActive(false);
			ButtonDelete.SetActive(false);
			TextInfoObj.gameObject.SetActive(false);
			for (int i = 0; i < ButtonAutoSaveSelection.Length; i++)
			{
				ButtonAutoSaveSelection[i].color = ColorUnSelected;
			}
			
			for (int i = 0; i < ButtonSelections.Length; i++)
			{
				ButtonSelections[i].color = ColorUnSelected;
			}
		}

		if (CanScrollUp())
		{
			ButtonUp.SetActive(true);
			ButtonUpFast.SetActive(true);
			ButtonUpJump.SetActive(true);
		}
		else
		{
			ButtonUp.SetActive(false);
			ButtonUpFast.SetActive(false);
			ButtonUpJump.SetActive(false);
		}
		if (CanScrollDown())
		{
			ButtonDown.SetActive(true);
			ButtonDownFast.SetActive(true);
			ButtonDownJump.SetActive(true);
		}
		else
		{
			ButtonDown.SetActive(false);
			ButtonDownFast.SetActive(false);
			ButtonDownJump.SetActive(false);
		}
		
		for (int i = 0; i < ButtonGameObjects.Length;i++)
		{
			ButtonGameObjects[i].SetActive(CurrentTopLeft + i < saveCount);
		}
			
		// Saving is hidden in the main menu, after the player died, and while an autosave is
		// selected; && binds before ||, so only the selected autosave case needs both flags.
		if (inMainMenu || (mainscript.s != null && mainscript.s.died || selected && BautoSaveSelected))
		{
			ButtonSave.SetActive(false);
			InputFieldSaveNameObj.SetActive(false);
		}
		else if (cantSave)
		{
			ButtonSave.SetActive(false);
			TextCantSave.gameObject.SetActive(true);
		}
		else
		{
			// The save button needs a non-empty name, as checked by CanSave.
			ButtonSave.SetActive(CanSave());
			InputFieldSaveNameObj.gameObject.SetActive(true);
		}
		ButtonSetActive.SetActive(lastSelectedSaveName.Length > 0);
	}

	public bool CanScrollUp()
	{
		return CurrentTopLeft > 0;
	}
	public bool CanScrollDown()
	{
		// True while any save lies past the current page, for example top 6 with 13 saves (12 <
		// 13).
		return CurrentTopLeft + savePerPage < saveCount;
	}
	
	public bool CanSave()
	{
		return TextSaveNameInput.text.Length != 0;
	}

	public void OnRefreshSaveNameInput()
	{
		// Skips the one call that follows a name change made by SelectSlot, keeping that
		// selection.
		if (inputNoChange)
		{
			inputNoChange = false;
			return;
		}
		RefreshScreen();
		// Set after RefreshScreen, so the info panel updates on the next refresh.
		selected = false;
	}

	public void ReadFiles()
	{
		while (LSaveReferences.Count > 0)
		{
			// Thumbnail sprites loaded from disk are destroyed before the lists are rebuilt; the
			// shared placeholder sprite is kept because every entry without a thumbnail uses it.
			if (LSaveReferences[0].sprite != spriteNoImage)
				Destroy(LSaveReferences[0].sprite);

			LSaveReferences.RemoveAt(0);
		}

		for (int i = 0; i < AutoSaveReferences.Count; i++)
		{
			if(AutoSaveReferences[i] != null && AutoSaveReferences[i].sprite != null && AutoSaveReferences[i].sprite != spriteNoImage)
				Destroy(AutoSaveReferences[i].sprite);
			
			AutoSaveReferences[i] = null;
		}

		LSaveReferences.Clear();
		

		// Sorted by name, as Windows lists them, so the date-named saves come in date order.
		string[] files = Directory.GetFiles(pathscript.SavePath());
		Array.Sort(files, StringComparer.OrdinalIgnoreCase);
		foreach (string file in files)
		{
			// Both checks are run on the full path; the name is taken from the file name by
			// cutting off the prefix length, so it assumes the file name begins with
			// saveDataPreName.
			if (file.Contains(pathscript.saveDataPreName) && file.Contains(pathscript.saveDataFormat))
			{
				tempStringName = Path.GetFileNameWithoutExtension(file).Substring(pathscript.saveDataPreName.Length);
				tempPath = pathscript.SaveThumbnailName(tempStringName);
				// A null sprite from LoadImage is replaced by spriteNoImage below.
				pathscript.LoadImage(tempPath,out tempSprite);
				
				// The three autosave names go to their fixed slots; all other names are added to
				// the manual list in sorted order.
				if (tempStringName == pathscript.autosaveName1)
				{
					AutoSaveReferences[0] = new savereference(tempStringName, tempSprite != null ? tempSprite : spriteNoImage, tempStringName == mainscript.GetLastSaveName());
				}
				else
				if (tempStringName == pathscript.autosaveName2)
				{
					AutoSaveReferences[1] = new savereference(tempStringName, tempSprite != null ? tempSprite : spriteNoImage, tempStringName == mainscript.GetLastSaveName());
				}
				else
				if (tempStringName == pathscript.autosaveName3)
				{
					AutoSaveReferences[2] = new savereference(tempStringName, tempSprite != null ? tempSprite : spriteNoImage, tempStringName == mainscript.GetLastSaveName());
				}
				else
				{
					LSaveReferences.Add(new savereference(tempStringName, tempSprite != null ? tempSprite : spriteNoImage,
						tempStringName == mainscript.GetLastSaveName()));
				}
			}
		}

		saveCount = LSaveReferences.Count;
		TextCount.text = ls.l.g(ls.w.mcount) + ": " + saveCount;
	}

	public void AutoSave()
	{
		// Each slot has three files, data, properties and thumbnail, which are always moved
		// together.
		var path1 = pathscript.SaveDataName(pathscript.autosaveName1);
		var prop1 = pathscript.SavePropertiesName(pathscript.autosaveName1);
		var thumb1 = pathscript.SaveThumbnailName(pathscript.autosaveName1);
		
		var path2 = pathscript.SaveDataName(pathscript.autosaveName2);
		var prop2 = pathscript.SavePropertiesName(pathscript.autosaveName2);
		var thumb2 = pathscript.SaveThumbnailName(pathscript.autosaveName2);
		
		var path3 = pathscript.SaveDataName(pathscript.autosaveName3);
		var prop3 = pathscript.SavePropertiesName(pathscript.autosaveName3);
		var thumb3 = pathscript.SaveThumbnailName(pathscript.autosaveName3);

		try
		{
			// Rotation runs only when slot 1 exists. Slot 3 is deleted only when slot 2 exists to
			// replace it, so the moves never target an existing file. With only slot 1 and slot 3
			// present, slot 3 is kept and slot 1 moves to slot 2.
			if (File.Exists(path1))
			{
				if (File.Exists(path3) && File.Exists(path2))
				{
					File.Delete(path3);
					pathscript.Delete(prop3);
					pathscript.Delete(thumb3);
				}
				if (File.Exists(path2) && File.Exists(path1))
				{
					File.Move(path2, path3);
					pathscript.Move(prop2, prop3);
					pathscript.Move(thumb2, thumb3);
				}
				if (File.Exists(path1))
				{
					File.Move(path1, path2);
					pathscript.Move(prop1, prop2);
					pathscript.Move(thumb1, thumb2);
				}
			}
	
			// The new autosave always goes into slot 1 and is written async.
			Save(new savedata(savedatascript.s.data), mainscript.s.menuBackGroundSaveSprite, pathscript.autosaveName1, true);
		}
		catch
		{
			// If rotating or saving throws, the save is tried again in slot 1, then slot 2, then
			// slot 3, stopping at the first one that succeeds; all errors are swallowed.
			var saved = false;
			
			try
			{
				Save(new savedata(savedatascript.s.data), mainscript.s.menuBackGroundSaveSprite, pathscript.autosaveName1, true);
				saved = true;
			}
			catch
			{
				saved = false;
			}
			
			if (!saved)
			{
				try
				{
					Save(new savedata(savedatascript.s.data), mainscript.s.menuBackGroundSaveSprite, pathscript.autosaveName2, true);
					saved = true;
				}
				catch
				{
					saved = false;
				}
			}
			
			if (!saved)
			{
				try
				{
					Save(new savedata(savedatascript.s.data), mainscript.s.menuBackGroundSaveSprite,  pathscript.autosaveName3, true);
					saved = true;
				}
				catch
				{
					saved = false;
				}
			}
		}
	}

	public void Save(savedata _data, Texture2D _thumbnail, string _text, bool _async)
	{
		// savedName is also the name VeryRefresh looks for after a manual save.
		savedName = pathscript.UnDuckStringBecauseItIsDuckedByDefault(_text);
		
		//Saving save_name.data & propeties
		savedatascript.s.RefreshProperties(_data.properties);
		// Properties are refreshed and written before the data file; the async flag covers both
		// file writes but not the thumbnail.
		pathscript.SaveSave<saveproperties>(pathscript.SavePropertiesName(savedName), _data.properties, _async); 
		
		//Saving data for real
		savedatascript.s.SaveToData(_data);
		
		pathscript.SaveSave<savedata>(pathscript.SaveDataName(savedName), _data, _async); 

		// The last-save mark is set before the thumbnail is written, so the save is the continue
		// target even without an image.
		mainscript.SetLastSave(savedName);
		pathscript.SaveImage(pathscript.SaveThumbnailName(savedName), _thumbnail);
	}
	
	public void ClampCurrentTopLeft()
	{
		// Allows at most savePerPage-1 entries after the top. Example with 13 saves: 13-5 = 8,
		// already a multiple of 2, so the view starts at 8.
		if (CurrentTopLeft > saveCount - (savePerPage-1))
		{
			CurrentTopLeft = saveCount-(savePerPage-1);
		}
		// Rounds down to a multiple of scrollStep. With 3 saves, 3-5 = -2 stays -2 and is then
		// raised to 0 below.
		CurrentTopLeft = (CurrentTopLeft / scrollStep) * scrollStep;
		if (CurrentTopLeft < 0)
		{
			CurrentTopLeft = 0;
		}
	}

	public void Refresh()
	{
		ReadFiles();

		RefreshScreen();
	}

	/// <summary>
	/// Static so it can be called without a screen instance; it only checks that the last save file
	/// exists on disk.
	/// </summary>
	public static bool CanContinue()
	{
		return File.Exists(mainscript.GetLastSavePath());
	}

	public void PressedLoadLast()
	{
		if (inMainMenu)
		{
			PressedLoadLastYes();
		}
		else
		{
			PressedDeleteNo();
			PressedLoadNo();
			// PressedLoadLastNo turns ButtonLoadLast back on, so it is turned off again after this
			// call.
			PressedLoadLastNo();
			
			ButtonLoadLast.SetActive(false);
			ButtonLoadLastYesNo.SetActive(CanContinue());
		}
	}

	public void PressedLoadLastNo()
	{
		ButtonLoadLast.SetActive(CanContinue());
		ButtonLoadLastYesNo.SetActive(false);
	}

	public void PressedLoadLastYes()
	{
		// Checks again, since the file could have been deleted after the button was shown.
		if (CanContinue())
		{
			Load(mainscript.GetLastSavePath());
		}
	}
}
