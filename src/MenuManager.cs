/*
 * Coordinates moves between the world menu, mode menu, level select, store and options screens.
 * Awake wires each screen's choose and back events so that one screen hides while the next shows,
 * often after a short Invoke delay. It records the current screen name in activeMenu. Start
 * handles returning straight to level select. Plugin touch events toggle a blocking collider.
 */
using UnityEngine;
using System;

public class MenuManager : MonoBehaviour
{

    private Vector3 OnScreenPos;
    private Vector3 OffScreenPos;

    private ChooseWorldMenu worldMenuScreen;
    public ChooseModeMenu modeMenuScreen;
    public LevelSelectMenu levelSelectMenu;
    public StoreMenu storeMenu;
    public OptionsMenu optionsMenu;
    public GameObject blockColider;
    public MainMenu mainMenu;
    public ButtonScript backButton;

    private Vector3 backButtonOffScreenPos;
    private Vector3 levelSelectScreenStartPos;

    /// <summary>
    /// Set in this class to "worldMenu", "modeMenu", "selectLevelMenu" or "storeMenu". The options
    /// screen leaves it unchanged.
    /// </summary>
    public string activeMenu;

    private bool blocked = false;



    /// <summary>
    /// PluginManager's DisableAllTouchesEvent switches blockColider on, and EnableTouch switches it
    /// off again.
    /// </summary>
    void DisableTouch()
    {
        Debug.Log("Enable block");
        blocked = true;
        blockColider.SetActive(true);
    }

    void EnableTouch()
    {
        Debug.Log("Disable block");
        blocked = false;
        blockColider.SetActive(false);
    }


    void OnDestroy()
    {

        PluginManager.DisableAllTouchesEvent -= DisableTouch;
        PluginManager.EnableAllTouchesEvent -= EnableTouch;


    }

    // Use this for initialization
    void Awake()
    {

        activeMenu = "worldMenu";

        // The world menu must be a child named WorldMenu under the MainMenu object.
        worldMenuScreen = mainMenu.gameObject.transform.FindChild("WorldMenu").GetComponent<ChooseWorldMenu>();

        OnScreenPos = GameObject.Find("OnScreenPosition").transform.position;
        OffScreenPos = GameObject.Find("OffScreenPosition").transform.position;
        levelSelectMenu.worldMenu = worldMenuScreen;
        levelSelectMenu.modeMenu = modeMenuScreen;
        // This scene position is level select's hidden spot. The back handler tweens it back here,
        // while showing it moves it to the origin.
        levelSelectScreenStartPos = levelSelectMenu.gameObject.transform.position;

        PluginManager.DisableAllTouchesEvent += DisableTouch;
        PluginManager.EnableAllTouchesEvent += EnableTouch;

        blockColider.SetActive(false);

        // Choosing a world slides the main menu away and brings in the mode menu 0.2 s later.
        worldMenuScreen.worldChoosen += (world) =>
        {

            backButton.gameObject.SetActiveRecursively(true);
            mainMenu.Hide();
            Invoke("ShowModeMenu", 0.2f);
            
            activeMenu = "modeMenu";
        };

        // The chosen mode is stored before the facade's level-select work runs. Icons appear 0.5 s
        // later unless the facade state check is true.
        modeMenuScreen.modeChoosen += (mode) =>
        {
            HideModeMenu();
            if (!PluginManagerFacade.Instance.IsInReview())
            {
                Invoke("showIconsInLevelSelect", 0.5f);
            }
            
            moveOnScreen(levelSelectMenu.gameObject, new Vector3(0f, 0f, 0f));
            GameModeHelper.currentMode = mode;
            PluginManagerFacade.Instance.PerformOnShowChooseLevelOperations();
            activeMenu = "selectLevelMenu";
        };

        // The "mainMenu" argument is what the store back handler compares backTo against.
        mainMenu.storeButton.GetComponent<ButtonScript>().TouchUpInside += (go) =>
        {

            mainMenu.storeMenu.Show("mainMenu");
            mainMenu.Hide();
            activeMenu = "storeMenu";
        };

        modeMenuScreen.backButton.TouchUpInside += (go) =>
        {

            HideModeMenu();
            Invoke("ShowMainMenu", 0.5f);

        };

        levelSelectMenu.backButton.TouchUpInside += (go) =>
        {
            moveOffScreen( levelSelectMenu.gameObject, levelSelectScreenStartPos );
            if (!PluginManagerFacade.Instance.IsInReview() )
            {
                levelSelectMenu.GetComponentInChildren<IconsContainerController>().HideIcons(0f);          
            }           
            // Example: 1080 px at 440 dpi is about 2.45 in, or 6.2 cm, which is under 10, so the
            // banner hides. A dpi of 0 makes the float division infinite, so the banner stays.
            var dpi = Screen.dpi;
            float width = Screen.width;
            float widthInCM = (width / dpi) * 2.54f;
            bool bannerCanBeShown = widthInCM > 10;
            if (!bannerCanBeShown)
            {
                PluginManagerFacade.Instance.HideBannerFacade();
            }

            Invoke("ShowModeMenu", 0.2f);
            activeMenu = "modeMenu";

        };

        // A backTo of "mainMenu" returns to the world menu. Any other value returns to the mode
        // menu.
        storeMenu.backButton.TouchUpInside += (go) =>
        {
            storeMenu.Hide();
            if (storeMenu.backTo.Equals("mainMenu"))
            {
                activeMenu = "worldMenu";
                mainMenu.Show();
            }
            else
            {
                activeMenu = "modeMenu";
                modeMenuScreen.Show();
            }
        };

		optionsMenu.backButton.TouchUpInside += (go) =>
		{
			optionsMenu.Hide();
			mainMenu.Show();
		};


    }

    /// <summary>
    /// These helpers are invoked by name, so they must match the Invoke strings.
    /// </summary>
    void ShowMainMenu()
    {
        activeMenu = "worldMenu";
        mainMenu.Show();
    }

    void ShowModeMenu()
    {
        modeMenuScreen.Show();
    }

    void HideModeMenu()
    {
        modeMenuScreen.Hide();
    }

    void Start()
    {

        // The flag is cleared so that later loads open on the main menu.
        if (EndGameGUI.quitToLevels)
        {
            Debug.Log("from level to levels");
            moveOnScreen(levelSelectMenu.gameObject, new Vector3(0f, 0f, 0f));
            activeMenu = "selectLevelMenu";
            EndGameGUI.quitToLevels = false;
            if ( !PluginManagerFacade.Instance.IsInReview() ) {

                levelSelectMenu.GetComponentInChildren<IconsContainerController>().ShowIcons(0.5f);

            }
            
        }

    }

    void showIconsInLevelSelect() {
        levelSelectMenu.GetComponentInChildren<IconsContainerController>().ShowIcons(0.16f);
    }

    void Update()
    {
    }

    /// <summary>
    /// Invoked 0.4 s after moveOnScreen starts its 0.3 s tween, so the back button can't be tapped
    /// mid-slide.
    /// </summary>
    void activateBackButtonInLevels()
    {
        levelSelectMenu.backButton.collider.enabled = true;
    }

    /// <summary>
    /// Both helpers toggle the level-select back button's collider whatever object moves.
    /// </summary>
    void moveOffScreen(GameObject go, Vector3 position)
    {
        iTween.MoveTo(go, position, 0.3f);
        levelSelectMenu.backButton.collider.enabled = false;
    }

    void moveOnScreen(GameObject go, Vector3 position)
    {
        iTween.MoveTo(go, position, 0.3f);
        Invoke("activateBackButtonInLevels", 0.4f);
    }

}
