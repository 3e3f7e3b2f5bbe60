/*
 * Runs scene changes through a single persistent object that steps through phases each frame. A
 * static LoadLevel call creates the object if needed, records the target scene, and starts either
 * a delay or a fade to black. Once the screen is black, Update loads the intermediate loading
 * scene and waits for PostLoad, which PostLoader calls from that scene's Start. The target scene
 * then loads asynchronously with activation held back, the screen fades in, the scene is
 * activated, and the screen fades out again. OnGUI reads the same fade value each frame to draw
 * the blackout, plus a loading image and spinner while the target scene loads.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour
{
    /// <summary>
    /// Phases in the order Update normally walks them. DelayingLoading is skipped when no delay is
    /// given, and DisplayingMovie only follows PostLoad when a cutscene was requested.
    /// </summary>
    private enum ELoadingPhase {
        None,
        DelayingLoading,
        FadeIn,
        WaitingForClear,
        DisplayingMovie,
        LoadingLevel,
        PostLoadFadeIn,
        FadeOut,
    }

    /// <summary>
    /// Set by the first Awake. Later copies destroy themselves, so every static call reaches this
    /// object.
    /// </summary>
    private static Loading instance;
	
    private ELoadingPhase loadingPhase = ELoadingPhase.None;
	
	//
	// Delayed loading
	//
	private float loadingDelay   = 0.0f;
    /// <summary>
    /// Seconds counted up in DelayingLoading. With a delay of 1.5, FadeIn starts on the first frame
    /// this reaches 1.5.
    /// </summary>
    private float currentLoadingDelay = 0.0f;
	
	
	//
	// Load a level either by name or by index.
	//
	private bool wantLoadByName = false;
	/// <summary>
	/// If the name is not used or is empty and the number is negative, the coroutine falls back to
	/// the main menu scene.
	/// </summary>
	private int levelNumberToLoad = -1;
	private string levelNameToLoad = null;
	
	//
	// Display an asoscition cutscene before loading the game
	//
	private bool wantDisplayCutscene = false;
	
	//
	// Blackout texture
	//
	public Texture2D blackTexture;
	
	//
	// Loading texture
	//
	public Texture2D loadingTexture;
    public Texture2D loadingCircle;
    /// <summary>
    /// Seconds since start. OnGUI multiplies it by 360, which gives the spinner one full turn per
    /// second.
    /// </summary>
    private float loadingCircleAngle;
	
	//
	// Fade Controller
	//
    private FadeController fadeController = new FadeController(0f);
	/// <summary>
	/// Fade durations in seconds. The start fade darkens the screen before loading; the stop fade
	/// is used for the later fade in and fade out.
	/// </summary>
	private static float LOADING_START_FADE_TIME = 0.6f;
	private static float LOADING_STOP_FADE_TIME = 0.3f;
	
	
	//
	// Font texture
	//
	public Font textFont;
	/// <summary>
	/// Given the font and a white text colour in Start.
	/// </summary>
	private GUIStyle s_guiStyle = new GUIStyle();
	
    /// <summary>
    /// Set by Coroutine_LoadLevel and cleared once the scene is active. Update checks it for null
    /// so it never starts a second load.
    /// </summary>
    private AsyncOperation loadingLevelOperation = null;
	
	/// <summary>
	/// Creates the object on first use by instantiating the Loading resource. The return value
	/// relies on a Loading component on that prefab having set instance in Awake during
	/// Instantiate.
	/// </summary>
	public static Loading Instance()
	{
		if( instance == null )
		{
            GameObject loadingPrefab = Instantiate( Resources.Load("Loading") ) as GameObject;
            loadingPrefab.name = "Loading";
		}
		
		return instance;
	}
	
	/// <summary>
	/// Both LoadLevel overloads switch to the menu music before passing the request to the
	/// instance.
	/// </summary>
	public static void LoadLevel(string levelName, float delay = 0.0f, bool wantCutscene = false,
	                             string cutsceneName = null)
	{
        // Start playing menu music.
        MenuMusic.PlayMenuMusic();

		Loading instance = Instance();
			
		instance.loadLevel(levelName, delay, wantCutscene, cutsceneName);
	}
	
	public static void LoadLevel(int levelNumber, float delay = 0.0f, bool wantCutscene = false,
	                             string cutsceneName = null)
	{
        // Start playing menu music.
        MenuMusic.PlayMenuMusic();
		
		Loading instance = Instance();

		instance.loadLevel(levelNumber, delay, wantCutscene, cutsceneName);
	}
	
	/// <summary>
	/// Requests the build index after the active scene; from index 3 it loads 4.
	/// </summary>
	public static void LoadNextLevel(float delay = 0.0f, bool withCutscene = false, string cutsceneName = null)
	{
		int levelNumber = Application.loadedLevel;
		++levelNumber;
		
		LoadLevel(levelNumber, delay, withCutscene, cutsceneName);
	}
	
	public static void Hide()
	{
	}
	
	public static void Quit()
	{
        Application.Quit();
	}
	
	/// <summary>
	/// Overwrites any request already running: the target, delay and phase are reset to
	/// DelayingLoading or FadeIn, whatever phase was active.
	/// </summary>
	private void loadLevel(string levelName, float delay, bool wantCutscene, string cutsceneName)
	{
		wantLoadByName = true;
		levelNameToLoad = levelName;

		// Fades toward full black (1) over 0.6 s; the FadeIn phase waits for this fade to end.
		fadeController.SetDestinationValue(1f, LOADING_START_FADE_TIME, true);
		// A request from a paused scene would otherwise stall the Time.deltaTime-driven fades.
		Time.timeScale = 1.0f;

		// A zero or negative delay goes straight to FadeIn.
		if( delay > 0.0f )
		{
            loadingPhase = ELoadingPhase.DelayingLoading;
		}
		else
		{
			// Get moving
            loadingPhase = ELoadingPhase.FadeIn;
		}
		
		wantDisplayCutscene = wantCutscene;
		
		loadingDelay = delay;
		currentLoadingDelay = 0f;
	}
	
	
	/// <summary>
	/// Same as the name overload, but marks the request as by index, so the coroutine ignores
	/// levelNameToLoad.
	/// </summary>
	private void loadLevel(int levelNumber, float delay, bool wantCutscene = false, string cutsceneName = null)
	{
		wantLoadByName = false;
		levelNumberToLoad = levelNumber;

		fadeController.SetDestinationValue(1f, LOADING_START_FADE_TIME, true);
		// A request from a paused scene would otherwise stall the Time.deltaTime-driven fades.
		Time.timeScale = 1.0f;

		if( delay > 0.0f )
		{
            loadingPhase = ELoadingPhase.DelayingLoading;
		}
		else
		{
			// Get moving
            loadingPhase = ELoadingPhase.FadeIn;
		}
		
		wantDisplayCutscene = wantCutscene;

		loadingDelay = delay;
		currentLoadingDelay = 0f;
	}	

	//
	// Hide the loading screen.
	//
	private void hide()
	{
		// Fade out
		fadeController.SetDestinationValue(0f, LOADING_STOP_FADE_TIME, true);
	
	}
	
	private void quit()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Keeps one instance alive across scene loads; any later copy, such as one placed in a
	/// reloaded scene, destroys itself.
	/// </summary>
	private void Awake()
	{
		// Destroy all but the instance.
		if(instance != null)
		{
			// It's a bit sad that we can't cache this gameObject so we can
			// use it after Destroy in this scope...
			Destroy(gameObject);
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(transform.gameObject);
		}
	}
	
	private void Start()
	{
		s_guiStyle.font = textFont;
		s_guiStyle.normal.textColor = Color.white;
		Time.timeScale = 1.0f;
	}
	
	/// <summary>
	/// Moves on at most one phase per frame; the None case returns at once.
	/// </summary>
	private void Update()
	{
        loadingCircleAngle += Time.deltaTime;

        switch (loadingPhase) {
            // Waiting for something to trigger level load.
            case ELoadingPhase.None:
                {
                    return;
                }

            // Loading level with some simlationalised loading.
            case ELoadingPhase.DelayingLoading:
                {
                    currentLoadingDelay += Time.deltaTime;
                    if (currentLoadingDelay >= loadingDelay)
                    {
                        loadingPhase = ELoadingPhase.FadeIn;
                    }
                }
                break;

            // Fade in until all [time] as covered.
            case ELoadingPhase.FadeIn:
                {
                    // Input on the UI event handler, if one exists, is switched off during the
                    // transition and only switched back on at the end of FadeOut.
                    AtlaserUICamera eventHandler = AtlaserUICamera.eventHandler;
                    if (eventHandler)
                    {
                        eventHandler.CanProcessInput = false;
                    }

                    // The phase holds while fadeController.Update returns true; on the frame it
                    // returns false, the loading scene is requested.
                    if (!fadeController.Update(Time.deltaTime))
                    {
                        loadingPhase = ELoadingPhase.WaitingForClear;
                        // The PostLoader in this scene calls PostLoad, which moves the phase on
                        // from WaitingForClear.
                        Application.LoadLevelAsync(GameSettings.LevelLoading);
                    }
                }
                break;

            // Waiting for PostLevelLoad event.
            case ELoadingPhase.WaitingForClear:
                {
                }
                // Nothing happens here; only postLoad changes this phase.
                break;

            // Display cutscene fullscreen movie.
            case ELoadingPhase.DisplayingMovie:
                {
                    // No movie is played; the phase passes to LoadingLevel on the next frame.
                    loadingPhase = ELoadingPhase.LoadingLevel;
                }
                break;

            // Loading in the actual level.
            case ELoadingPhase.LoadingLevel:
                {
                    fadeController.SetDestinationValue(0f, 0f, true);

                    if (loadingLevelOperation == null)
                    {
                        // StartCoroutine runs the coroutine up to its first yield, so
                        // loadingLevelOperation is already set when this call returns.
                        StartCoroutine(Coroutine_LoadLevel());
                    }
                    else
                    {
                        // With activation held back, progress stops at 0.9 and isDone stays false,
                        // so this is the ready-to-activate check.
                        if( (loadingLevelOperation.progress >= 0.9f) && !loadingLevelOperation.isDone) {
                            loadingPhase = ELoadingPhase.PostLoadFadeIn;
                            fadeController.SetDestinationValue(1f, LOADING_STOP_FADE_TIME, true);
                        }
                    }
                }
                break;

            // Fade in in order to perform room for out scene change.
            case ELoadingPhase.PostLoadFadeIn:
                {
                    if (!fadeController.Update(Time.deltaTime))
                    {
                        AtlaserUICamera eventHandler = AtlaserUICamera.eventHandler;
                        if (eventHandler)
                        {
                            eventHandler.CanProcessInput = false;
                        }

                        // Set on every frame of this branch after the fade ends; the scene then
                        // finishes loading, and isDone becomes true on a later frame.
                        loadingLevelOperation.allowSceneActivation = true;

                        if (loadingLevelOperation.isDone)
                        {
                            loadingPhase = ELoadingPhase.FadeOut;
                            fadeController.SetDestinationValue(0f, LOADING_STOP_FADE_TIME, true);
                            loadingLevelOperation = null;
                        }
                    }
                }
                break;

            // Fade out after scene has been loaded.
            case ELoadingPhase.FadeOut:
                {
                    if (!fadeController.Update(Time.deltaTime))
                    {
                        AtlaserUICamera eventHandler = AtlaserUICamera.eventHandler;
                        if (eventHandler)
                        {
                            // Input is only given back here, after the final fade out.
                            eventHandler.CanProcessInput = true;
                        }

                        loadingPhase = ELoadingPhase.None;
                        loadingLevelOperation = null;
                    }
                }
                break;
        }
	}

    /// <summary>
    /// Starts the async load: a non-empty name if the request was by name, else a non-negative
    /// index, else the main menu scene.
    /// </summary>
    private IEnumerator Coroutine_LoadLevel()
    {
        Time.timeScale = 1f;
        if (wantLoadByName && !string.IsNullOrEmpty(levelNameToLoad)) {
            Debug.Log(this + " starting async loading of scene [" + levelNameToLoad + "]");
            loadingLevelOperation = Application.LoadLevelAsync(levelNameToLoad);
        } else {
            if (levelNumberToLoad >= 0) {
                Debug.Log(this + " starting async loading of scene nr [" + levelNumberToLoad + "]");
                loadingLevelOperation = Application.LoadLevelAsync(levelNumberToLoad);
            } else {
                Debug.Log(this + " starting async loading of scene [" + GameSettings.LevelMainMenu + "]");
                loadingLevelOperation = Application.LoadLevelAsync(GameSettings.LevelMainMenu);
            }
        }

        // Holds the new scene back so Update can fade in before the scene replaces the loading
        // scene.
        loadingLevelOperation.allowSceneActivation = false;

        // Polls once per frame until the load reaches 0.9 or finishes.
        while (!loadingLevelOperation.isDone && loadingLevelOperation.progress < 0.9f) {
            yield return null;
        }
        yield return loadingLevelOperation;
    }
	
	/// <summary>
	/// Chooses DisplayingMovie when a cutscene was requested, else LoadingLevel.
	/// </summary>
	private void postLoad() 
	{
		if (wantDisplayCutscene)
		{
            loadingPhase = ELoadingPhase.DisplayingMovie;
		}
		else
		{
            loadingPhase = ELoadingPhase.LoadingLevel;
		}
        Debug.Log(this + " Post load result: " + loadingPhase);
	}
	
	/// <summary>
	/// Creates the object if none exists yet, for example when the loading scene is opened
	/// directly.
	/// </summary>
	public static void PostLoad()
	{
		Loading loadManager = Instance();
		
		loadManager.postLoad();	
	}
	
	private void OnGUI()
	{
        // Nothing is drawn while idle.
        if(loadingPhase != ELoadingPhase.None) {
            Color oldGuiColor = GUI.color;
            // The blackout's alpha follows the fade value: 0 is transparent and 1 is opaque.
            Color guiColor = new Color(1f, 1f, 1f, fadeController.CurrentValue);
            GUI.color = guiColor;

            {
                // Render a blackout all over and fade it when changing scenes.
                Rect rect = new Rect(0f, 0f, Screen.width, Screen.height);
                GUI.DrawTexture(rect, blackTexture);

                // Restored right after the blackout so the loading image and spinner draw at full
                // opacity.
                GUI.color = oldGuiColor;
            }

            if ((loadingPhase == ELoadingPhase.LoadingLevel) || (loadingPhase == ELoadingPhase.PostLoadFadeIn)) {
                if (loadingTexture != null) {
                    GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), loadingTexture);
                }

                if (loadingCircle != null) {
                    Matrix4x4 rotationMatrix = GUI.matrix;
                    // The pivot sits at (width + 20, screen height - height - 20), and the circle
                    // is drawn centred on it; a 64 px circle on a 720 px high screen spins around
                    // (84, 636).
                    GUI.matrix = Matrix4x4.TRS(new Vector3(loadingCircle.width + 20, Screen.height - loadingCircle.height - 20, 0.0f), Quaternion.Euler(new Vector3(0.0f, 0.0f, loadingCircleAngle * 360.0f)), Vector3.one );
                    GUI.DrawTexture(new Rect( -loadingCircle.width/2, -loadingCircle.height/2, loadingCircle.width, loadingCircle.height ), loadingCircle);
                    // Restores the matrix so later GUI drawing is not rotated.
                    GUI.matrix = rotationMatrix;
                }
            }
        }
	}
}
