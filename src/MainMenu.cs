/*
 * Drives the title screen's world entries, coin menu, store, more-games, options and rate buttons.
 * Start records where each element sits in the scene as its on-screen spot and derives a fixed
 * off-screen spot from it. It may also park the elements off screen straight away. Show and Hide
 * tween all ten elements between the two spots over half a second, toggling the options button,
 * banner and icons. Plugin manager readiness gates the first Show and the rate buttons, and
 * SetRateButton reruns whenever the rate prompt closes. The static isFirstLaunch flag makes the
 * plugin start-up path run once per process.
 */
using System;
using UnityEngine;

public class MainMenu : MonoBehaviour {
    
    /// <summary>
    /// Start gives the four world entries different drop distances when hidden: 300, 400, 700 and
    /// 900 units down in y.
    /// </summary>
    public GameObject world1;
    public GameObject world2;
    public GameObject world3;
    public GameObject world4;

    public GameObject coinMenu;

    public GameObject moreGamesButton;
    public GameObject otherGames;
    public GameObject storeButton;
    public GameObject optionsButton;
    public GameObject rateButton_v1;
    public GameObject rateButton_v2;

	public OptionsMenu optionsMenu;
	public StoreMenu storeMenu;



    /// <summary>
    /// Looked up in Start among this object's children, so Show and Hide must not run before Start.
    /// </summary>
    private IconsContainerController iconsContainerController;
    /// <summary>
    /// Captured in Start from the scene layout, so the editor placement defines the visible layout,
    /// and Show tweens back to these.
    /// </summary>
    private Vector3 world1OnScreenPos;
    private Vector3 world2OnScreenPos;
    private Vector3 world3OnScreenPos;
    private Vector3 world4OnScreenPos;
    private Vector3 coinMenuOnScreenPos;
    private Vector3 moreGamesButtonOnScreenPos;
    private Vector3 otherGamesOnScreenPos;
    private Vector3 storeButtonOnScreenPos;
    private Vector3 rateButton_v1OnScreenPos;
    private Vector3 rateButton_v2OnScreenPos;

    /// <summary>
    /// Each one is its on-screen position shifted by a fixed amount in Start. For example, world1
    /// at y=100 gets y=-200. Hide and the start-up parking use these.
    /// </summary>
    private Vector3 world1OffScreenPos;
    private Vector3 world2OffScreenPos;
    private Vector3 world3OffScreenPos;
    private Vector3 world4OffScreenPos;
    private Vector3 worldMenuOffScreenPos;
    private Vector3 coinMenuOffScreenPos;
    private Vector3 moreGamesButtonOffScreenPos;
    private Vector3 otherGamesOffScreenPos;
    private Vector3 storeButtonOffScreenPos;
    private Vector3 rateButton_v1OffScreenPos;
    private Vector3 rateButton_v2OffScreenPos;

    /// <summary>
    /// When true, Start parks every element off screen so that the menu slides in through Show. It
    /// has no effect when returning to the level list.
    /// </summary>
    public bool slideOnStart = false;

    /// <summary>
    /// Static, so after the first Start it stays false for the rest of the process, across scene
    /// reloads. It picks between plugin start-up and the back-to-menu path.
    /// </summary>
    private static bool isFirstLaunch = true;

    /// <summary>
    /// Tweens each element back to its recorded spot over 0.5 s, then shows the banner and the
    /// icons. Start and the ready handler invoke it by name, so a rename breaks those Invoke
    /// strings.
    /// </summary>
    public void Show() {

        Debug.Log("show");

        optionsButton.SetActive(true);
        iTween.MoveTo(world1, world1OnScreenPos, 0.5f);
        iTween.MoveTo(world2, world2OnScreenPos, 0.5f);
        iTween.MoveTo(world3, world3OnScreenPos, 0.5f);
        iTween.MoveTo(world4, world4OnScreenPos, 0.5f);
        iTween.MoveTo(coinMenu, coinMenuOnScreenPos, 0.5f);
        iTween.MoveTo(moreGamesButton, moreGamesButtonOnScreenPos, 0.5f);
        iTween.MoveTo(otherGames, otherGamesOnScreenPos, 0.5f);
        iTween.MoveTo(storeButton, storeButtonOnScreenPos, 0.5f);
        iTween.MoveTo(rateButton_v1, rateButton_v1OnScreenPos, 0.5f);
        iTween.MoveTo(rateButton_v2, rateButton_v2OnScreenPos, 0.5f);

        optionsButton.SetActive(true);

        PluginManagerFacade.Instance.ShowBannerFacade();

        iconsContainerController.ShowIcons(0.7f);

    }

    /// <summary>
    /// Mirrors Show, except that the options button is switched off at once instead of being
    /// animated.
    /// </summary>
    public void Hide() {

        iTween.MoveTo(world1, world1OffScreenPos, 0.5f);
        iTween.MoveTo(world2, world2OffScreenPos, 0.5f);
        iTween.MoveTo(world3, world3OffScreenPos, 0.5f);
        iTween.MoveTo(world4, world4OffScreenPos, 0.5f);
        iTween.MoveTo(coinMenu, coinMenuOffScreenPos, 0.5f);
        iTween.MoveTo(moreGamesButton, moreGamesButtonOffScreenPos, 0.5f);
        iTween.MoveTo(otherGames, otherGamesOffScreenPos, 0.5f);
        iTween.MoveTo(storeButton, storeButtonOffScreenPos, 0.5f);
        iTween.MoveTo(rateButton_v1, rateButton_v1OffScreenPos, 0.5f);
        iTween.MoveTo(rateButton_v2, rateButton_v2OffScreenPos, 0.5f);
        optionsButton.SetActive(false);
        iconsContainerController.HideIcons(0f);

    }

    /// <summary>
    /// Subscribed only on the first launch. It runs the facade's after-start work, then slides the
    /// menu in half a second later.
    /// </summary>
    private void PluginManagerReadyEventHandler() {

        PluginManagerFacade.Instance.PerformAferStartOperations();
        Invoke("Show", 0.5f);

    }

    /// <summary>
    /// Subscribed on every Start. Start hides both rate buttons when the plugin manager isn't
    /// ready, so this is where they get their real state.
    /// </summary>
    private void PluginManagerReadyEventHandlerOnStart() {
        SetRateButton();
    }

    /// <summary>
    /// Removes each handler Start added. PluginManager.RateThisAppFailEvent is static, so without
    /// this it would keep calling into a destroyed menu.
    /// </summary>
    void OnDestroy() {

        PluginManagerFacade.Instance.PluginManagerIsReadyEvent -= PluginManagerReadyEventHandlerOnStart;
        PluginManagerFacade.Instance.PluginManagerIsReadyEvent -= PluginManagerReadyEventHandler;
        PluginManager.RateThisAppFailEvent -= RateThisAppWasHidden;
        PluginManagerFacade.Instance.RateThisAppSuccesEvent -= RateThisAppWasHidden;

    }

    /// <summary>
    /// Handles both outcomes of the rate prompt. The rate button click hid the banner, so it comes
    /// back here. The buttons are rechosen because GameRated may have changed, and then Show runs.
    /// </summary>
    private void RateThisAppWasHidden() {
        PluginManagerFacade.Instance.ShowBannerFacade();
        SetRateButton();
        Show();
    }

    /// <summary>
    /// Leaves at most one rate button visible. If RTA_BUTTON_DISABLE is exactly "TRUE", both are
    /// hidden. Otherwise v2, which carries no reward, or v1, which carries the reward label, is
    /// chosen. In either branch, a true facade state check hides both instead.
    /// </summary>
    private void SetRateButton() {

        if ( PluginManager.GetRemoteParameter( "RTA_BUTTON_DISABLE" ) == "TRUE" ) {

            rateButton_v2.gameObject.SetActive( false );
            rateButton_v1.gameObject.SetActive( false );

        } else {

            // Example: with hintAmount "3" and GameRated 0, the else branch shows v1. Once a
            // reward has been paid, GameRated is 1, so only v2 is offered from then on.
            if ( PluginManager.GetRemoteParameter( "rateMe_hint_hintAmount" ).Equals( "0" ) ||
                PluginManager.GetRemoteParameter( "rateMe_hint_hintAmount" ).Equals( String.Empty ) ||
                PlayerPrefsMD5.GetInt( "GameRated" ) != 0 ) {

                if ( PluginManagerFacade.Instance.IsInReview() ) {

                    rateButton_v1.SetActive( false );
                    rateButton_v2.SetActive( false );

                } else {

                    rateButton_v2.gameObject.SetActive( true );
                    rateButton_v1.gameObject.SetActive( false );

                }

            } else {

                if ( PluginManagerFacade.Instance.IsInReview() ) {

                    rateButton_v1.SetActive( false );
                    rateButton_v2.SetActive( false );

                } else {

                    rateButton_v1.gameObject.SetActive( true );
                    rateButton_v2.gameObject.SetActive( false );

                    // Only the exact string "1" gets the singular label. A value of "3" gives
                    // "GET", "3 FREE", "HINTS" on three lines.
                    if ( PluginManager.GetRemoteParameter( "rateMe_hint_hintAmount" ).Equals( "1" ) ) {

                        rateButton_v1.transform.FindChild( "ver1" ).FindChild( "label2" ).gameObject.GetComponent<exSpriteFont>().text = "GET\n" + PluginManager.GetRemoteParameter( "rateMe_hint_hintAmount" ).ToUpper() + " FREE\nHINT";

                    } else {

                        rateButton_v1.transform.FindChild( "ver1" ).FindChild( "label2" ).gameObject.GetComponent<exSpriteFont>().text = "GET\n" + PluginManager.GetRemoteParameter( "rateMe_hint_hintAmount" ).ToUpper() + " FREE\nHINTS";

                    }
                }

            }
        }

    }

    void Start() {

        iconsContainerController = gameObject.GetComponentInChildren<IconsContainerController>();
      
        PluginManager.RateThisAppFailEvent += RateThisAppWasHidden;
        PluginManagerFacade.Instance.RateThisAppSuccesEvent += RateThisAppWasHidden;

        // Both buttons stay hidden until the ready event reaches
        // PluginManagerReadyEventHandlerOnStart.
        if ( PluginManagerFacade.Instance.IsPluginManagerReady ) {
            SetRateButton();
        } else {
            rateButton_v1.SetActive( false );
            rateButton_v2.SetActive( false );
        }    

        // Rewarded rate button. If the rate prompt can be shown, its fail or success event later
        // calls RateThisAppWasHidden. Otherwise the reward is paid directly, the button swaps to
        // v2, the store page opens, and GameRated is set so the reward is never offered again.
        rateButton_v1.GetComponent<ButtonScript>().TouchUpInside += ( go ) => {

            PluginManagerFacade.Instance.HideBannerFacade();
            if ( PluginManager.IsPluginManagerReady ) {
                if ( PluginManagerFacade.Instance.CanShowRTA() ) {
                    PluginManagerFacade.Instance.ShowRateThisApp();
                } else {
                    // A non-numeric or negative value pays no hints; SetRateButton only rules out
                    // "0" and empty before showing this button.
                    uint amount;
                    uint.TryParse( PluginManager.GetRemoteParameter( "rateMe_hint_hintAmount" ), out amount );
                    CoinsManager.Instance.IncreaseNumberOfCoins( amount );
                    rateButton_v1.SetActive( false );
                    rateButton_v2.SetActive( true );
                    PluginManager.DisplayAppInStore( PluginManager.GetLocalParameter( "appId" ) );
                    PlayerPrefsMD5.SetInt( "GameRated", 1 );
                }
            }
            
        };

        // Same flow as v1, but with no reward and no button swap.
        rateButton_v2.GetComponent<ButtonScript>().TouchUpInside += ( go ) => {

            PluginManagerFacade.Instance.HideBannerFacade();
            if ( PluginManager.IsPluginManagerReady ) {
                if ( PluginManagerFacade.Instance.CanShowRTA() ) {
                    PluginManagerFacade.Instance.ShowRateThisApp();
                } else {
                    PluginManager.DisplayAppInStore( PluginManager.GetLocalParameter( "appId" ) );
                    PlayerPrefsMD5.SetInt( "GameRated", 1 );
                }
            }

        };

        moreGamesButton.GetComponent<ButtonScript>().TouchUpInside += ( go ) => {

            PluginManager.ShowMoreGames();

        };
        PluginManagerFacade.Instance.PluginManagerIsReadyEvent += PluginManagerReadyEventHandlerOnStart;

        // Runs only while the stored firstLaunch value is 0. It marks that value and sets
        // gridState to 1.
        if ( PlayerPrefsMD5.GetInt( "firstLaunch" ) == 0 ) {

            PlayerPrefsMD5.SetInt( "firstLaunch", 1 );
            PlayerPrefsMD5.SetInt( "gridState", 1 );

        }

        IAPManager.Instance.InitializeIAPManger();
        CoinsManager.Instance.Initialise();
        // The positions must be read before any parking below. Otherwise Show would tween the
        // elements back to off-screen spots.
        world1OnScreenPos = world1.transform.position;
        world2OnScreenPos = world2.transform.position;
        world3OnScreenPos = world3.transform.position;
        world4OnScreenPos = world4.transform.position;
        coinMenuOnScreenPos = coinMenu.transform.position;
        moreGamesButtonOnScreenPos = moreGamesButton.transform.position;
        otherGamesOnScreenPos = otherGames.transform.position;
        storeButtonOnScreenPos = storeButton.transform.position;
        rateButton_v1OnScreenPos = rateButton_v1.transform.position;
        rateButton_v2OnScreenPos = rateButton_v2.transform.position;
        // The offsets are fixed world units, not screen-relative. coinMenu moves 600 right and
        // otherGames rises 400. storeButton at y=50, for example, ends at y=-750.
        world1OffScreenPos = new Vector3(world1OnScreenPos.x, world1OnScreenPos.y - 300, world1OnScreenPos.z);
        world2OffScreenPos = new Vector3(world2OnScreenPos.x, world2OnScreenPos.y - 400, world2OnScreenPos.z);
        world3OffScreenPos = new Vector3(world3OnScreenPos.x, world3OnScreenPos.y - 700, world3OnScreenPos.z);
        world4OffScreenPos = new Vector3(world4OnScreenPos.x, world4OnScreenPos.y - 900, world4OnScreenPos.z);
        coinMenuOffScreenPos = new Vector3(coinMenuOnScreenPos.x + 600, coinMenuOnScreenPos.y, coinMenuOnScreenPos.z);
        moreGamesButtonOffScreenPos = new Vector3(moreGamesButtonOnScreenPos.x, moreGamesButtonOnScreenPos.y - 600, moreGamesButtonOnScreenPos.z);
        otherGamesOffScreenPos = new Vector3(otherGamesOnScreenPos.x, otherGamesOnScreenPos.y + 400, otherGamesOnScreenPos.z);
        storeButtonOffScreenPos = new Vector3(storeButtonOnScreenPos.x, storeButtonOnScreenPos.y - 800, storeButtonOnScreenPos.z);
        rateButton_v1OffScreenPos = new Vector3(rateButton_v1OnScreenPos.x, rateButton_v1OnScreenPos.y - 400, rateButton_v1OnScreenPos.z);
        rateButton_v2OffScreenPos = new Vector3(rateButton_v2OnScreenPos.x, rateButton_v2OnScreenPos.y - 400, rateButton_v2OnScreenPos.z);

        // Returning from a level to the level list: everything starts parked, because MenuManager
        // shows level select instead. MenuManager.Start clears this flag, so this branch sees it
        // only if this Start runs first.
        if ( EndGameGUI.quitToLevels ) {
            Debug.Log( "EndGameGUI.quitToLevels" );
            optionsButton.SetActive( false );
            world1.transform.position = world1OffScreenPos;
            world2.transform.position = world2OffScreenPos;
            world3.transform.position = world3OffScreenPos;
            world4.transform.position = world4OffScreenPos;
            coinMenu.transform.position = coinMenuOffScreenPos;
            moreGamesButton.transform.position = moreGamesButtonOffScreenPos;
            otherGames.transform.position = otherGamesOffScreenPos;
            storeButton.transform.position = storeButtonOffScreenPos;
            rateButton_v1.transform.position = rateButton_v1OffScreenPos;
            rateButton_v2.transform.position = rateButton_v2OffScreenPos;
        }

        // The options screen replaces the menu, and MenuManager's options back handler calls Show
        // to bring it back.
        optionsButton.GetComponent<ButtonScript>().TouchUpInside += (go) =>
        {
            Debug.Log("options button");
            Hide();
            optionsMenu.Show();
        };

        // On later loads, Show is scheduled here. On the first launch, the branch below schedules
        // it or leaves it to the ready handler.
        if ( slideOnStart && !EndGameGUI.quitToLevels ) {
            Debug.LogWarning("slideOnStart && !EndGameGUI.quitToLevels");
            optionsButton.SetActive(false);
            world1.transform.position = world1OffScreenPos;
            world2.transform.position = world2OffScreenPos;
            world3.transform.position = world3OffScreenPos;
            world4.transform.position = world4OffScreenPos;
            coinMenu.transform.position = coinMenuOffScreenPos;
            moreGamesButton.transform.position = moreGamesButtonOffScreenPos;
            otherGames.transform.position = otherGamesOffScreenPos;
            storeButton.transform.position = storeButtonOffScreenPos;
            rateButton_v1.transform.position = rateButton_v1OffScreenPos;
            rateButton_v2.transform.position = rateButton_v2OffScreenPos;

            if ( !isFirstLaunch ) {

                Invoke( "Show", 0.5f );

            }
        }

        if ( isFirstLaunch ) {

            Debug.Log( "PM_INIT" );
            // Readiness is read before the handler is added. If the plugin manager is already
            // ready, Show is scheduled directly. Otherwise the plugin manager is started and the
            // handler shows the menu when the event arrives.
            bool isInitialized = PluginManagerFacade.Instance.IsPluginManagerReady;
            isFirstLaunch = false;
            PluginManagerFacade.Instance.PluginManagerIsReadyEvent += PluginManagerReadyEventHandler;
            if ( isInitialized ) {
                Invoke( "Show", 0.5f );
            } else {
                PluginManagerFacade.Instance.StartPluginManager();
            }
         
        }else if ( PluginManagerFacade.Instance.IsPluginManagerReady ) {
            // Each later Start with a ready plugin manager runs the facade's back-to-menu work
            // instead.
            PluginManagerFacade.Instance.PerformBackToMenuOperations();
        }

    }

}
