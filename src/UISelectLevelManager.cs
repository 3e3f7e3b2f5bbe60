/*
 * Paged level picker with five level slots per page. OnEnable and the arrow buttons set the
 * current page and redraw every slot through UpdateUI, which reads unlock state, scores and level
 * ids from GameSettings. Each slot button turns the page and slot into a level id and hands it to
 * the static PlayLevel. PlayLevel records that id as the current level and loads the scene for its
 * group.
 */
using UnityEngine;

public class UISelectLevelManager : MonoBehaviour
{
	/// <summary>
	/// UpdateUI indexes every per-slot array below from 0 to 4, so each array needs at least this
	/// many entries.
	/// </summary>
	private const int LevelButtonsPerScreen = 5;

    public GameObject[] LevelIconsEnabled;
	public AtlaserUILabel[] LevelLabelEnabled;
    public GameObject[]	LevelIconsDisabled;
	public AtlaserUILabel[] LevelLabelDisabled;
	public AtlaserUILabel[] LevelScoreLabel;
	public AtlaserSprite[] LevelThumbnails;
	public GameObject[] LevelScorePanel;
	public AtlaserUILabel PageLabel;
	public GameObject Btn_NavigateLeft;
	public GameObject Btn_NavigateRight;
	

	private int currentPage;
	private int PageCount;
	


	void Awake()
	{		
        // Integer division plus one: if the last playable id were 12, then 12 / 5 = 2 and the
        // count is 3 pages, covering ids 0 to 14.
        PageCount = GameSettings.LAST_PLAYABLE_LEVEL / LevelButtonsPerScreen + 1;
		
        currentPage = 0;
	}
    
    void OnEnable()
    {
        // Opening the screen always starts on the first page.
        currentPage = 0;
        UpdateUI();
    }

	void OnButtonLevel1 ()
    {
        // Slot k of page p maps to p * 5 + k + FIRST_PLAYABLE_LEVEL_ID; on page 1 this button asks
        // for 5 + FIRST_PLAYABLE_LEVEL_ID.
        PlayLevel(currentPage * LevelButtonsPerScreen + GameSettings.FIRST_PLAYABLE_LEVEL_ID);
	}

	void OnButtonLevel2 ()
    {
		PlayLevel(currentPage * LevelButtonsPerScreen + 1 + GameSettings.FIRST_PLAYABLE_LEVEL_ID);
    }

	void OnButtonLevel3 ()
    {
        PlayLevel(currentPage * LevelButtonsPerScreen + 2 + GameSettings.FIRST_PLAYABLE_LEVEL_ID);
    }

	void OnButtonLevel4 ()
    {
        PlayLevel(currentPage * LevelButtonsPerScreen + 3 + GameSettings.FIRST_PLAYABLE_LEVEL_ID);
    }

	void OnButtonLevel5 ()
    {
        PlayLevel(currentPage * LevelButtonsPerScreen + 4 + GameSettings.FIRST_PLAYABLE_LEVEL_ID);
    }

    public static void PlayLevel(int LvlNum)
    {
        // Ids outside the playable range are rejected before anything is stored, so CurrentLevel
        // is left unchanged.
        if ( (LvlNum < GameSettings.FIRST_PLAYABLE_LEVEL_ID) || (LvlNum > GameSettings.LAST_PLAYABLE_LEVEL) )
        {
            Debug.LogWarning("PlayLevel() - Wrong level number");
            return;
        }

        Debug.Log("UISelectLevelManager::PlayLevel(),  LvlNum: " + LvlNum);

        // Save current level id
        GameSettings.CurrentLevel = LvlNum;

        // Set proper scene
        switch (LvlNum)
        {
		// The five ids in a group load one shared scene; the exact id is kept only in
		// CurrentLevel, stored above.
		case GameSettings.LevelTutorialId:
			Loading.LoadLevel(GameSettings.LevelTutorialName);
			break;
		case GameSettings.LevelGuzmaniaId:
		case GameSettings.LevelGuzmania2Id:
		case GameSettings.LevelGuzmania3Id:
		case GameSettings.LevelGuzmania4Id:
		case GameSettings.LevelGuzmania5Id:
            Loading.LoadLevel(GameSettings.LevelGuzmaniaName);
            break;
		case GameSettings.LevelZonkilId:
		case GameSettings.LevelZonkil2Id:
		case GameSettings.LevelZonkil3Id:
		case GameSettings.LevelZonkil4Id:
		case GameSettings.LevelZonkil5Id:
            Loading.LoadLevel(GameSettings.LevelZonkilName);
            break;
		case GameSettings.LevelLiliaId:
		case GameSettings.LevelLilia2Id:
		case GameSettings.LevelLilia3Id:
		case GameSettings.LevelLilia4Id:
		case GameSettings.LevelLilia5Id:
            Loading.LoadLevel(GameSettings.LevelLiliaName);
            break;
		case GameSettings.LevelStorczykId:
		case GameSettings.LevelStorczyk2Id:
		case GameSettings.LevelStorczyk3Id:
		case GameSettings.LevelStorczyk4Id:
		case GameSettings.LevelStorczyk5Id:
            Loading.LoadLevel(GameSettings.LevelStorczykName);
            break;
		case GameSettings.LevelZinniaId:
		case GameSettings.LevelZinnia2Id:
		case GameSettings.LevelZinnia3Id:
		case GameSettings.LevelZinnia4Id:
		case GameSettings.LevelZinnia5Id:
            Loading.LoadLevel(GameSettings.LevelZinniaName);
            break;
        case GameSettings.LevelCreditsId:
            Loading.LoadLevel(GameSettings.LevelCreditsName);
            break;
		default:
            // An in-range id with no case still leaves CurrentLevel set, but no scene is loaded.
            Debug.LogWarning("PlayLevel() - Level: " + LvlNum + " not implemented");
			break;
        }
    }

	void OnButtonNavigateLeft()
	{
		currentPage--;
		// Clamped so that repeated presses stop at page 0.
		currentPage = Mathf.Max(currentPage,0);
		UpdateUI();
	}

	void OnButtonNavigateRight()
	{
		currentPage++;
        // Clamped to the last page, PageCount - 1.
        currentPage = Mathf.Min(currentPage, PageCount - 1);
		UpdateUI();
	}

	void UpdateNavigation()
	{
		// The arrows are hidden on the first and last page, so with a single page both are hidden.
		if (currentPage == 0) {
			Btn_NavigateLeft.SetActive (false);
		} else {
			Btn_NavigateLeft.SetActive (true);
		}

        if (currentPage == PageCount - 1)
        {
			Btn_NavigateRight.SetActive (false);
		} else {
			Btn_NavigateRight.SetActive (true);
		}

        // Shown 1-based, so page index 2 of 3 reads 3/3.
        PageLabel.text = (currentPage+1).ToString() + "/" + PageCount;
    }

	void UpdateUI()
	{
		UpdateNavigation();
		for(int i=0 ; i<LevelButtonsPerScreen ; i++)
		{
			// The slot id is i + page * 5, so slot 2 on page 1 is id 7.
			int LevelId = i + currentPage * LevelButtonsPerScreen;

            // Unlocked slots show the enabled icon, locked but playable slots show the disabled
            // one, and slots past the last playable id show neither.
            LevelIconsEnabled[i].SetActive(LevelId <= GameSettings.UnlockedMaxLevel);
            LevelIconsDisabled[i].SetActive(!LevelIconsEnabled[i].activeSelf && LevelId <= GameSettings.LAST_PLAYABLE_LEVEL);                       
            LevelScorePanel[i].SetActive(LevelId < GameSettings.LAST_PLAYABLE_LEVEL);           

            LevelThumbnails[i].gameObject.SetActive(LevelId <= GameSettings.LAST_PLAYABLE_LEVEL);


			string text;
			// Id 0 is labelled TUT. The slot whose id equals LAST_PLAYABLE_LEVEL is labelled CRED
			// and forced to look unlocked with its thumbnail shown, whatever UnlockedMaxLevel
			// says.
			if (LevelId == 0) {
				text = "TUT";
            } 
			else 
				if (LevelId == GameSettings.LAST_PLAYABLE_LEVEL) 
			{
                LevelIconsEnabled[i].SetActive(true);
                LevelIconsDisabled[i].SetActive(false);                

                LevelThumbnails[i].gameObject.SetActive(true);
			    text = "CRED";
			} else 
			{
				text = LevelId.ToString();
            }

			// Both icon variants get the same label, so the text stays the same when the slot
			// switches between them.
			LevelLabelDisabled[i].text = LevelLabelEnabled[i].text = text;

            text = GameSettings.GetLevelScore(LevelId).ToString();
			LevelScoreLabel[i].text = text;

            string textureName = string.Empty;
			// Each group of ids maps to one thumbnail sprite; the tutorial shares the lilia
			// thumbnail and credits use the storczyk one.
			switch(LevelId)
			{
			case GameSettings.LevelGuzmaniaId:
            case GameSettings.LevelGuzmania2Id:
            case GameSettings.LevelGuzmania3Id:
            case GameSettings.LevelGuzmania4Id:
            case GameSettings.LevelGuzmania5Id:
                textureName = "thumbnail_guzmania";
				break;
			case GameSettings.LevelZonkilId:
			case GameSettings.LevelZonkil2Id:
            case GameSettings.LevelZonkil3Id:
            case GameSettings.LevelZonkil4Id:
            case GameSettings.LevelZonkil5Id:           
                textureName = "thumbnail_zonkil";
				break;
			case GameSettings.LevelTutorialId:
			case GameSettings.LevelLiliaId:
			case GameSettings.LevelLilia2Id:
			case GameSettings.LevelLilia3Id:
			case GameSettings.LevelLilia4Id:
			case GameSettings.LevelLilia5Id:
                textureName = "thumbnail_lilia";
				break;
			case GameSettings.LevelStorczykId:
			case GameSettings.LevelStorczyk2Id:
			case GameSettings.LevelStorczyk3Id:
			case GameSettings.LevelStorczyk4Id:
			case GameSettings.LevelStorczyk5Id:
                textureName = "thumbnail_storczyk";
				break;
			case GameSettings.LevelZinniaId:
			case GameSettings.LevelZinnia2Id:
			case GameSettings.LevelZinnia3Id:
			case GameSettings.LevelZinnia4Id:
			case GameSettings.LevelZinnia5Id:
                textureName = "thumbnail_zinnia";
				break;
			case GameSettings.LevelCreditsId:
                textureName = "thumbnail_storczyk";
				break;
			default:
				break;
			}

            // Ids with no case keep whatever sprite the thumbnail already had.
            if (textureName != string.Empty)
            {
                LevelThumbnails[i].SpriteName = textureName;
            }
		}

	}
}
