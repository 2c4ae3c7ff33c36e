/*
 * Drives the end-of-level screen that appears when a bridge level is won or failed: it shows the
 * star result, the score, the hint button and the rate, share, store and promo-icon areas.
 * ShowEndPopup and ShowFailPopup (or their counter-gated wrappers TryShowEndPopup and
 * tryFailPopup) fill in and activate the screen, while Start wires every button to the
 * ProgressController on the "Finish" object, the purchase manager or the video-ad facade. When the
 * next level is locked, the unlock menu offers purchases or a video, and the flags vidForNextLevel
 * and inappForNextLevel carry that choice until the matching success event arrives and advances
 * the level. Start subscribes to plugin, purchase and video events and OnDestroy removes most of
 * those subscriptions again. OnEnable caches the ProgressController that the restart and hint
 * buttons later rely on.
 */
using UnityEngine;
using System;

public class EndGameGUI : MonoBehaviour {

	/// <summary>
	/// Static copy of ProgressController.currentlyPlayedLevel, taken in Start, so other code can
	/// read which level this screen was opened for.
	/// </summary>
	public static int playedLevel;

	public ButtonScript nextLevesBS;
	public ButtonScript restartLevelBS;
	public ButtonScript mainMenuBS;
	public ButtonScript hintBS;
	public ButtonScript upgradeBS;
	public ButtonScript backStoreBS;
	public ButtonScript levelSelectBS;
	[SerializeField]public ButtonScript hintButton;

	public GameObject easyModePopup;
	public ButtonScript easyModeBuy;
	public ButtonScript easyModeCancel;
	public GameObject hardModePopup;
	public ButtonScript hardModeBuy;
	public ButtonScript hardModeCancel;

	//result GA
	public GameObject bstar1;
	public GameObject bstar2;
	public GameObject bstar3;
	public GameObject sstar1;
	public GameObject sstar2;
	public GameObject sstar3;
	public GameObject failLabel;
	public GameObject succesLabel;
	public GameObject storeMenu;

	public GameObject scoreGO;
	public GameObject scoreLabelGO;

	public GameObject noCoinsLabel;
	public ButtonScript ok;

	public GameObject unlockMenu;
	public ButtonScript UnlockAllLevels;
	public ButtonScript UnlockAll;
	public ButtonScript UnlockForVideo;
	public ButtonScript UnlockCancel;
	/// <summary>
	/// Root of the main result panel; Start overwrites the Inspector value with the child named
	/// "parent", and the unlock menu and popups toggle it to take over the screen.
	/// </summary>
	public GameObject parent;
	public GameObject coinMenu;

	/// <summary>
	/// Static flag set only by the level-select button just before the main-menu command; the
	/// main-menu button leaves it unchanged.
	/// </summary>
	public static bool quitToLevels = false;

	/// <summary>
	/// Position of the main panel captured in Start; showStore slides the store menu onto this
	/// spot.
	/// </summary>
	private Vector3 mainScreenStartPos;
	/// <summary>
	/// Off-screen position of the store menu captured in Start; hideStore slides the store back
	/// here.
	/// </summary>
	private Vector3 storeScreeenStartPos;

	[SerializeField]public ButtonScript shareButton;
	[SerializeField]public ButtonScript rateThisAppButton;

	/// <summary>
	/// Not read or written anywhere in this class.
	/// </summary>
	private bool vidWatching;

	/// <summary>
	/// Guards ShowEndPopup so a second call while the screen is up does not rebuild it or shift the
	/// stars again; set by both popups and cleared only by the restart paths.
	/// </summary>
	public bool popupAlreadyShown = false;
	
	/// <summary>
	/// Tracks whether the stars were raised by 20 units for the success layout, so ShowEndPopup
	/// raises them at most once and ShowFailPopup lowers them only if they were raised.
	/// </summary>
	private bool starsUp = false;

	/// <summary>
	/// True after a win, false after a fail; the next-level button uses it to decide whether a
	/// locked next level must go through the unlock menu.
	/// </summary>
	public bool success = false;

	[SerializeField]public IconsInMenu otherGames;
	[SerializeField]public IconsInMenu otherGames2;

	private GameplayGUI gameplayGUI;

	/// <summary>
	/// Set when the player starts a video from the unlock menu; nextLevel and videoFailEventHandler
	/// act only while it is set and both clear it.
	/// </summary>
	private bool vidForNextLevel;

	private ProgressController progresController;

	EngineUserInteraction engineUserInteraction;

	private bool block;

	/// <summary>
	/// Set just before either unlock purchase starts; HandlePurchaseSucesfullEvent advances to the
	/// next level only while it is set, then clears it.
	/// </summary>
	private bool inappForNextLevel;

	public GameObject blockCol;

	[SerializeField]public IconsContainerController iconsContainerControllerUp;
	[SerializeField]public IconsContainerController iconsContainerControllerLeft;
	[SerializeField]public IconsContainerController iconsContainerControllerRight;

	/// <summary>
	/// Looks up the camera by the exact object name "Main Camera"; the camera lock and the bridge
	/// cost used for scoring both come through this reference.
	/// </summary>
	void Awake () {
		this.engineUserInteraction = GameObject.Find("Main Camera").GetComponent<EngineUserInteraction>();
	}

	/// <summary>
	/// Runs for the video-success event and the coin menu's unlockLevelSuccess event, but does
	/// nothing unless vidForNextLevel is set. It first marks the next level available in the
	/// current mode so the level command finds it unlocked, then advances.
	/// </summary>
	private void nextLevel(){
		if(vidForNextLevel){
			ProgressController.MarkLevelAsAvailable(ProgressController.currentlyPlayedLevel+1, GameModeHelper.currentMode);
			GameObject.Find("Finish").GetComponent<ProgressController>().nextLevelCommand();
			this.vidForNextLevel = false;
		}
	}

	/// <summary>
	/// Swaps the unlock menu's option buttons for the "not enough coins" label and its OK button.
	/// </summary>
	private void notEnoughCoins(){
		UnlockAllLevels.gameObject.SetActive(false);
		UnlockAll.gameObject.SetActive(false);
		UnlockForVideo.gameObject.SetActive(false);
		UnlockCancel.gameObject.SetActive(false);
		noCoinsLabel.SetActiveRecursively(true);
		ok.gameObject.SetActiveRecursively(true);
	}

	void ToggleTouch()
	{
	}

	//unsubscribe from events
	void OnDestroy(){
		IAPManager.Instance.PurchaseSuccessful -= HandlePurchaseSucesfullEvent;
		PluginManager.DisableAllTouchesEvent -= ToggleTouch;
		PluginManager.EnableAllTouchesEvent -= ToggleTouch;
		PluginManagerFacade.Instance.VideoWatchedWithSuccessEvent -= nextLevel;
		PluginManagerFacade.Instance.FailWhileWathchingVideoEvent -= videoFailEventHandler;
		PluginManager.RateThisAppFailEvent -= RateThisAppWasHidden;
		PluginManager.RateThisAppSuccessEvent -= RateThisAppWasHidden ;
	}

	/// <summary>
	/// When a video started from the unlock menu fails, replaces the unlock options with the
	/// no-coins label and the OK button, enables the OK button's first child and hides the
	/// back-button background. The OK handler in Start restores the menu afterwards.
	/// </summary>
	private void videoFailEventHandler(){
		if(this.vidForNextLevel){
			this.noCoinsLabel.SetActive(true);
			this.ok.gameObject.SetActive(true);
			this.UnlockAll.gameObject.SetActive(false);
			this.UnlockForVideo.gameObject.SetActive(false);
			this.UnlockAllLevels.gameObject.SetActive(false);
			this.UnlockCancel.gameObject.SetActive(false);
			this.ok.transform.GetChild(0).gameObject.SetActive(true);
			this.unlockMenu.transform.FindChild("backButtonBG").gameObject.SetActive(false);
			this.vidForNextLevel = false;
		}
	}

	/// <summary>
	/// Called when the rate-this-app dialog closes with success or failure; it only acts when this
	/// screen is up. It shows the promo icons and main panel again and re-labels the rate button
	/// the same way the popups do.
	/// </summary>
	void RateThisAppWasHidden(){
		if(popupAlreadyShown){
			this.showIcons();
			parent.SetActive(true);
			// The plain "ver1" button is used when the remote hint reward is "0", empty, or the
			// game was already rated; otherwise "ver2" advertises the reward.
			if(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("0")  || PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals(System.String.Empty) || PlayerPrefsMD5.GetInt("GameRated") != 0){
				this.rateThisAppButton.transform.FindChild("ver1").gameObject.SetActive(true);
				this.rateThisAppButton.transform.FindChild("ver2").gameObject.SetActive(false);
			} else {
				this.rateThisAppButton.transform.FindChild("ver1").gameObject.SetActive(false);
				this.rateThisAppButton.transform.FindChild("ver2").gameObject.SetActive(true);
				// A value of exactly "1" gets the singular "HINT"; any other text, e.g. "3",
				// produces "RATE ME - GET 3 FREE HINTS".
				if(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("1")){
					this.rateThisAppButton.transform.FindChild("ver2").FindChild("label").gameObject.GetComponent<exSpriteFont>().text = "RATE ME - GET " + PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() + " FREE HINT";
				} else {
					this.rateThisAppButton.transform.FindChild("ver2").FindChild("label").gameObject.GetComponent<exSpriteFont>().text = "RATE ME - GET " + PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() + " FREE HINTS";
				}
			}
		}
	}

	//Obługa wykupenia gry
	private void HandlePurchaseSucesfullEvent(string arg1,string arg2){
		// Either unlock product advances the level, but only if the purchase was started from this
		// screen's unlock menu, which is what inappForNextLevel records.
		if(arg1.Equals("INAPP_UnlockAllLevels") || arg1.Equals("INAPP_DeluxePack")){
			if(this.inappForNextLevel){
				this.inappForNextLevel = false;
				GameObject.Find("Finish").GetComponent<ProgressController>().nextLevelCommand();
			}
		}
	}

	//START-START-START-START-START
	void Start () {
		//subskrybuej zdarzenie wykupienia
		IAPManager.Instance.PurchaseSuccessful += this.HandlePurchaseSucesfullEvent;
		// Both the fail and success results of the rate dialog route to the same handler, which
		// just restores the screen.
		PluginManager.RateThisAppFailEvent += this.RateThisAppWasHidden;
		PluginManager.RateThisAppSuccessEvent += this.RateThisAppWasHidden ;
		
		// wylaczenie dotykow i ich wlaczenie
		PluginManager.DisableAllTouchesEvent += ToggleTouch;
		PluginManager.EnableAllTouchesEvent += ToggleTouch;

		//odwołanie do parent
		this.parent = this.gameObject.transform.FindChild("parent").gameObject;
			
		//inicjalizacja buttona RateThisApp
		rateThisAppButton.TouchUpInside += (GameObject go) => {
			// When the native rate dialog can be shown it handles everything; otherwise the
			// fallback pays the reward once, switches the button to its plain look, opens the
			// store page and records the rating.
			if(PluginManagerFacade.Instance.CanShowRTA()){
				PluginManagerFacade.Instance.ShowRateThisApp();
			}
			else{
				// An empty, non-numeric or negative value pays no hints.
				uint ammountOfHints;
				uint.TryParse(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount"), out ammountOfHints);
				// The reward is paid only while GameRated is still 0; it is set to 1 right after,
				// so repeated taps pay nothing more.
				if(PlayerPrefsMD5.GetInt("GameRated") == 0) {
				 	CoinsManager.Instance.IncreaseNumberOfCoins(ammountOfHints);
				}
				this.rateThisAppButton.transform.FindChild("ver1").gameObject.SetActive(true);
				this.rateThisAppButton.transform.FindChild("ver2").gameObject.SetActive(false);

				PluginManager.DisplayAppInStore(PluginManager.GetLocalParameter("appId"));
				PlayerPrefsMD5.SetInt("GameRated",1);
			}
		};
			
		hintButton.TouchUpInside += (GameObject go) => {
			return;	
		};

		//aktualnie grany poziom
		playedLevel = ProgressController.currentlyPlayedLevel;

		// Levels numbered 25 and above hide the next-level button from the start.
		if(ProgressController.currentlyPlayedLevel >= 25) {
			this.nextLevesBS.gameObject.SetActiveRecursively(false);
		}

		//subsrybuj zdarzenie
		PluginManagerFacade.Instance.VideoWatchedWithSuccessEvent += this.nextLevel;
		PluginManagerFacade.Instance.FailWhileWathchingVideoEvent += this.videoFailEventHandler;
		coinMenu.GetComponent<CoinsBarMenu>().unlockLevelSuccess += this.nextLevel;

		// The unlock menu starts at zero scale, so it stays invisible until shown; showUnlockMenu
		// restores its scale.
		this.unlockMenu.transform.localScale = Vector3.zero;
		// Both start positions must be taken before any store animation runs, since showStore and
		// hideStore move between them.
		this.mainScreenStartPos = this.gameObject.transform.FindChild("parent").transform.position;
		this.storeScreeenStartPos = this.gameObject.transform.FindChild("StoreMenu").transform.position;

		// Builds the items passed to the platform share panel. When the local appId parameter is
		// empty only the message is shared; otherwise the store link is appended after it.
		this.shareButton.TouchUpInside += (GameObject go) => {
			string linkToGame = "https://play.google.com/store/apps/details?id=pl.cytetec.BridgeBuilder";
			string message = "I'm A Great Bridge Constructor! ";
			string message2 = "I'm Great Bridge Constructor! ";

			string[] mediaPath;

			string appId = PluginManager.GetLocalParameter("appId");

			if(!string.IsNullOrEmpty(appId)){
				mediaPath = 
				new string[]{
					message2,
					linkToGame
				};
			}
			else{
				mediaPath = new string[]{
					message2,
				};
			}

			PluginManager.OpenSharePanel(mediaPath,message);
		};

		//no coins ok handler
		ok.TouchUpInside += (GameObject go) => {
			this.noCoinsLabel.SetActive(false);
			this.ok.gameObject.SetActive(false);
			this.UnlockAll.gameObject.SetActive(true);
			if(PluginManagerFacade.Instance.IsInReview()){
				this.UnlockForVideo.gameObject.SetActive(false);
			} else {
				this.UnlockForVideo.gameObject.SetActive(false);
			}
			this.UnlockAllLevels.gameObject.SetActive(true);
			this.UnlockCancel.gameObject.SetActive(true);
			this.unlockMenu.transform.FindChild("backButtonBG").gameObject.SetActive(true);
		};

		//nastepny poziom
		nextLevesBS.TouchUpInside += (GameObject go) => {
			this.hideIcons();

			if(!success && !ProgressController.IsLevelAvailable(ProgressController.currentlyPlayedLevel+1, GameModeHelper.currentMode)){
				this.showUnlockMenu();
			} else {
				GameObject.Find("Finish").GetComponent<ProgressController>().nextLevelCommand();
			}
		};

		//unlock cancel
		UnlockCancel.TouchUpInside += (GameObject go) => {
			hideUnlockMenu();
		};

		//unlock all
		UnlockAll.TouchUpInside += (GameObject go) => {
			// The flag is set before the purchase starts so HandlePurchaseSucesfullEvent sees it
			// even if the success event is raised during the call.
			this.inappForNextLevel = true;
			IAPManager.Instance.PurchaseProduct("INAPP_DeluxePack", null);
		};

		//odtworzenie filmu
		UnlockForVideo.TouchUpInside += (GameObject go) => {
			// Marks the video as an unlock attempt; the video-success event then reaches
			// nextLevel, and a failure reaches videoFailEventHandler.
			PluginManagerFacade.Instance.ShowVideoAd("VIDEO");
			this.vidForNextLevel = true;
		};

		//unlock all levels
		UnlockAllLevels.TouchUpInside += (GameObject go) => {
			this.inappForNextLevel = true;
			IAPManager.Instance.PurchaseProduct("INAPP_UnlockAllLevels", null);
		};
		
		//restart
		restartLevelBS.TouchUpInside += (GameObject go) => {
			this.hideIcons();
			PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuHideOpertaions(true);
			this.engineUserInteraction.blockCamera(false);
			GameObject.Find("Finish").GetComponent<ProgressController>().restartLevelCommand();
			this.gameplayGUI = this.progresController.gameplayGUI;
			this.gameplayGUI.showGUI();
			this.gameObject.SetActive(false);
			this.popupAlreadyShown = false;
		};
		
		//main menu
		mainMenuBS.TouchUpInside += (GameObject go) => {
			this.hideIcons();
			PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuHideOpertaions(false);
			GameObject.Find("Finish").GetComponent<ProgressController>().mainMenuCommand();
		};
		
		//hint
		hintBS.TouchUpInside += (GameObject go) => {	
			// Hands over to the gameplay GUI's hint handler and then hides this screen; the plugin
			// hide operations are told the player is staying in the level.
			PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuHideOpertaions(true);
			this.gameplayGUI = this.progresController.gameplayGUI;
			this.gameplayGUI.showHintButtonHandler();
			this.gameplayGUI.lastHintScreen = "end";
			if(this.gameplayGUI.isSimulation){
			}
			hideIcons();
			this.gameObject.SetActive(false);
		};
		
		//upgrade -> show store
		upgradeBS.TouchUpInside += (GameObject go) => {
			// Upgrade and back only animate between the main panel and the store panel; nothing
			// else changes.
			showStore();
		};

		//backStore
		backStoreBS.TouchUpInside += (GameObject go) => {
			hideStore();
		};

		//level select
		levelSelectBS.TouchUpInside += (GameObject go) => {
			this.hideIcons();
			PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuHideOpertaions(false);
			quitToLevels = true;
			GameObject.Find("Finish").GetComponent<ProgressController>().mainMenuCommand();
		};

		hardModeBuy.TouchUpInside += (GameObject go) => {
			IAPManager.Instance.PurchaseProduct("INAPP_HardMode", null);
		};

		// Declining hard mode brings back the main panel and shows the normal three-star result,
		// since this popup is only opened from the three-star path of TryShowEndPopup.
		hardModeCancel.TouchUpInside += (GameObject go) => {
			this.hardModePopup.SetActive(false);
			this.gameObject.transform.FindChild("parent").gameObject.SetActive(true);
			ShowEndPopup(3);
		};

		//easy mode
		easyModeBuy.TouchUpInside += (GameObject go) => {
			IAPManager.Instance.PurchaseProduct("INAPP_EasyMode", null);
		};

		//cancel
		easyModeCancel.TouchUpInside += (GameObject go) => {
			this.easyModePopup.SetActive(false);
			this.gameObject.transform.FindChild("parent").gameObject.SetActive(true);
			ShowFailPopup();
		};

		
		
	}
	//END-END-END-END-END-END

	void OnEnable(){
		// Each enable starts with both mode popups and the blocking collider hidden, and refreshes
		// progresController from the "Finish" object.
		this.hardModePopup.SetActive(false);
		this.easyModePopup.SetActive(false);
		this.blockCol.SetActive(false);
		this.progresController = GameObject.Find("Finish").GetComponent<ProgressController>();
		GameObject.Find("GUI").GetComponent<GameplayGUI>().hintMenu.SetActive(false);

		// The rate button is hidden only when the remote value is exactly "TRUE"; other spellings
		// leave it as it is.
		if(PluginManager.GetRemoteParameter("RTA_BUTTON_DISABLE") == "TRUE"){
			this.rateThisAppButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows a star, then uses iTween.ScaleFrom to shrink it from 1.5 times its x and y scale back
	/// to its current scale over one second. For a scale of (1, 1, 1) the star starts at (1.5, 1.5,
	/// 1).
	/// </summary>
	private void showFirstStar(){
		sstar1.gameObject.SetActive(true);
		Vector3 sstar1ScaleFrom = sstar1.transform.localScale;
		Vector3 sstar1ScaleStart = new Vector3(sstar1ScaleFrom.x + sstar1ScaleFrom.x * 0.5f, sstar1ScaleFrom.y + sstar1ScaleFrom.y * 0.5f,sstar1ScaleFrom.z);
		iTween.ScaleFrom(sstar1, sstar1ScaleStart,1f);
	}

	private void showSecondStar(){
		sstar2.gameObject.SetActive(true);
		Vector3 sstar2ScaleFrom = sstar2.transform.localScale;
		Vector3 sstar2ScaleStart = new Vector3(sstar2ScaleFrom.x + sstar2ScaleFrom.x * 0.5f, sstar2ScaleFrom.y + sstar2ScaleFrom.y * 0.5f,sstar2ScaleFrom.z);
		iTween.ScaleFrom(sstar2, sstar2ScaleStart,1f);
		
	}

	private void showThirdStar(){
		sstar3.gameObject.SetActive(true);
		Vector3 sstar3ScaleFrom = sstar3.transform.localScale;
		Vector3 sstar3ScaleStart = new Vector3(sstar3ScaleFrom.x + sstar3ScaleFrom.x * 0.5f, sstar3ScaleFrom.y + sstar3ScaleFrom.y * 0.5f,sstar3ScaleFrom.z);
		iTween.ScaleFrom(sstar3, sstar3ScaleStart,1f);
	}

	/// <summary>
	/// Gate for the win screen: only a three-star result can open the hard-mode offer. The remote
	/// successCounter value is the number of three-star wins needed; an empty or non-numeric value
	/// throws FormatException and just shows the normal result.
	/// </summary>
	public void TryShowEndPopup(int starsNumber){
		if(starsNumber == 3){
			try{
				int succesCounterMax = Convert.ToInt32(PluginManager.GetRemoteParameter("successCounter"));
				
				//if have been loaded enough times	
				if(PlayerPrefsMD5.GetInt("successCounter") >= succesCounterMax && PlayerPrefsMD5.GetInt("hardModeUnlocked")== 0){
					ShowHardModePopup();
					PlayerPrefsMD5.SetInt("successCounter",0);
				}
				else{
					ShowEndPopup(starsNumber);
					PlayerPrefsMD5.SetInt("successCounter",PlayerPrefsMD5.GetInt("successCounter") + 1);
				}
			}
			catch(FormatException){
				ShowEndPopup(starsNumber);
			}
		} else {
			ShowEndPopup(starsNumber);
		} 
	}

	/// <summary>
	/// Fills in and shows the win screen. The setup inside the guard runs once per showing, while
	/// the analytics report at the end runs on every call.
	/// </summary>
	private void ShowEndPopup(int starsNumber){
		Debug.Log("try succes screen");
		
		if(!this.popupAlreadyShown){
			this.gameObject.transform.FindChild("parent").gameObject.SetActive(true);
			this.unlockMenu.SetActive(false);
			
			// With a three-star result, or when HintHelper reports the extreme-solution hint as
			// available (1), the pulsing animation on the hint button is stopped and removed and
			// the button returns to scale 0.9.
			if(starsNumber > 2 || (HintHelper.IsHintAvailable(ProgressController.currentlyPlayedLevel,HintHelper.EXTREME_SOLUTION_SUFIX,GameModeHelper.currentMode) == 1)){
				if(this.hintBS.gameObject.GetComponent<PulseMe>() != null){
					Vector3 originalScale = new Vector3(0.9f,0.9f,0.9f);
					this.hintBS.gameObject.GetComponent<PulseMe>().StopAnimation();
					Destroy(this.hintBS.gameObject.GetComponent<PulseMe>());
					this.hintBS.transform.localScale = originalScale;
				}
			}
			
			gameplayGUI = Refs.GameplayGUI;
			if(progresController == null) {
				progresController = GameObject.Find("Finish").GetComponent<ProgressController>();
			}
			
			hintBS.gameObject.SetActive(true); 
			// Shows the "next/max" hint counter only while another hint remains and the level has
			// no stars yet; e.g. hintOnScene 1 and maxHintsAvailableForLevel 3 give "2/3".
			// Otherwise the plain hint look "ver2" is used.
			if((gameplayGUI.hintOnScene+1) <= gameplayGUI.maxHintsAvailableForLevel 
			                        && ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) < 1){
				this.gameObject.transform.FindChild("parent").FindChild("HintButton").FindChild("ver1").gameObject.SetActive(true);
				this.gameObject.transform.FindChild("parent").FindChild("HintButton").FindChild("ver1").FindChild("label").gameObject.GetComponent<exSpriteFont>().text = "" + (gameplayGUI.hintOnScene+1) + "/" + gameplayGUI.maxHintsAvailableForLevel;
				this.gameObject.transform.FindChild("parent").FindChild("HintButton").FindChild("ver2").gameObject.SetActive(false);
			} else {
				this.gameObject.transform.FindChild("parent").FindChild("HintButton").FindChild("ver1").gameObject.SetActive(false);
				this.gameObject.transform.FindChild("parent").FindChild("HintButton").FindChild("ver2").gameObject.SetActive(true);
			}
			
			this.gameObject.SetActive(true);
			this.popupAlreadyShown = true;
			
			this.failLabel.SetActive(false);
			
			//If has been loaded
			if(PluginManagerFacade.Instance.IsPluginManagerReady){
				
				
				if(PluginManagerFacade.Instance.IsInReview()){
					this.rateThisAppButton.gameObject.SetActive(false);
					this.gameObject.transform.FindChild("parent").FindChild("MoreFreeGames").gameObject.SetActive(false);
				} else {
					if(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("0")  || PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals(System.String.Empty) || PlayerPrefsMD5.GetInt("GameRated") != 0){
						this.rateThisAppButton.transform.FindChild("ver1").gameObject.SetActive(true);
						this.rateThisAppButton.transform.FindChild("ver2").gameObject.SetActive(false);
					} else {
						this.rateThisAppButton.transform.FindChild("ver1").gameObject.SetActive(false);
						this.rateThisAppButton.transform.FindChild("ver2").gameObject.SetActive(true);
						if(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("1")){
							this.rateThisAppButton.transform.FindChild("ver2").FindChild("label").gameObject.GetComponent<exSpriteFont>().text = "RATE ME - GET " + PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() + " FREE HINT";
						} else {
							this.rateThisAppButton.transform.FindChild("ver2").FindChild("label").gameObject.GetComponent<exSpriteFont>().text = "RATE ME - GET " + PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() + " FREE HINTS";
						}
					}
					this.gameObject.transform.FindChild("parent").FindChild("MoreFreeGames").gameObject.SetActive(true);
				}
				
				if(PluginManagerFacade.Instance.IsInReview()){
					iconsContainerControllerLeft.transform.parent.gameObject.SetActive(false);
					iconsContainerControllerRight.transform.parent.gameObject.SetActive(false);
					iconsContainerControllerUp.transform.parent.gameObject.SetActive(false);
				} else {
					// Screens wider than 1.6:1 use the left and right icon columns, narrower ones
					// the top row; 1920x1080 gives 1.78 and uses the sides, 1024x768 gives 1.33
					// and uses the top. showIcons applies the same threshold.
					float screenAspect = (float)Screen.width / Screen.height;
					if(screenAspect > 1.6f){
						this.iconsContainerControllerRight.gameObject.transform.parent.gameObject.SetActive(true);
						this.iconsContainerControllerLeft.gameObject.transform.parent.gameObject.SetActive(true);
						this.iconsContainerControllerUp.gameObject.transform.parent.gameObject.SetActive(false);
					} else {
						this.iconsContainerControllerRight.gameObject.transform.parent.gameObject.SetActive(false);
						this.iconsContainerControllerLeft.gameObject.transform.parent.gameObject.SetActive(false);
						this.iconsContainerControllerUp.gameObject.transform.parent.gameObject.SetActive(true);
					}
					
				}
				
			} 
			
			if(!PluginManagerFacade.Instance.IsInReview()){
				Invoke("showIcons",0f);
			}
			
			GameObject.Find("GUI").GetComponent<GameplayGUI>().hideGUI();
			//blockadegui
			engineUserInteraction.blockCamera(true);
			
			// Success layout places both star rows 20 units higher; starsUp keeps this from
			// stacking across repeated wins and lets ShowFailPopup undo it.
			if(!starsUp){
				bstar1.transform.position = new Vector3(bstar1.transform.position.x,bstar1.transform.position.y + 20,bstar1.transform.position.z);
				bstar2.transform.position = new Vector3(bstar2.transform.position.x,bstar2.transform.position.y + 20,bstar2.transform.position.z);
				bstar3.transform.position = new Vector3(bstar3.transform.position.x,bstar3.transform.position.y + 20,bstar3.transform.position.z);
				
				sstar1.transform.position = new Vector3(sstar1.transform.position.x,sstar1.transform.position.y + 20,sstar1.transform.position.z);
				sstar2.transform.position = new Vector3(sstar2.transform.position.x,sstar2.transform.position.y + 20,sstar2.transform.position.z);
				sstar3.transform.position = new Vector3(sstar3.transform.position.x,sstar3.transform.position.y + 20,sstar3.transform.position.z);
				
				starsUp = true;
			}
			
			// Marks the result as a win for the next-level button and stops building and
			// destroying while the screen is up.
			success = true;
			EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
			
			scoreGO.SetActiveRecursively(true);
			scoreLabelGO.SetActiveRecursively(true);
			
			Debug.Log ("level name: " + Application.loadedLevelName);
			Debug.Log ("bridge cost: " + this.engineUserInteraction.bridge.cost);
			Debug.Log ("score: " + LevelNameHelper.GetScore(Application.loadedLevelName,this.engineUserInteraction.bridge.cost));
			
			// Only a new best score for this level and mode changes the totals. The old best is
			// swapped out of the mode's total, e.g. total 1000, old best 300, new score 450 gives
			// 1000 - 300 + 450 = 1150, and the new total goes to the leaderboard.
			if(PlayerPrefsMD5.GetInt(Application.loadedLevelName + GameModeHelper.currentMode + "score") < LevelNameHelper.GetScore(Application.loadedLevelName,this.engineUserInteraction.bridge.cost)){
				int scoreOfPreviousLevel = PlayerPrefsMD5.GetInt(Application.loadedLevelName + GameModeHelper.currentMode + "score");
				PlayerPrefsMD5.SetInt("totalScore_" + GameModeHelper.currentMode,PlayerPrefsMD5.GetInt("totalScore_" + GameModeHelper.currentMode) - scoreOfPreviousLevel + LevelNameHelper.GetScore(Application.loadedLevelName,this.engineUserInteraction.bridge.cost));
				Debug.Log("setting high score for: totalScore_" + GameModeHelper.currentMode);
				PlayerPrefsMD5.SetInt(Application.loadedLevelName + GameModeHelper.currentMode + "score",LevelNameHelper.GetScore(Application.loadedLevelName,this.engineUserInteraction.bridge.cost));
				PluginManager.ReportScore(PlayerPrefsMD5.GetInt("totalScore_" + GameModeHelper.currentMode),LeaderboardName.leaderboard_Normal.ToString());
			} 
			scoreGO.GetComponent<exSpriteFont>().text="" + LevelNameHelper.GetScore(Application.loadedLevelName,this.engineUserInteraction.bridge.cost);
			
			engineUserInteraction.blockCamera(true);
			succesLabel.SetActive(true);
			failLabel.SetActive(false);
			bstar1.gameObject.SetActive(true);
			bstar2.gameObject.SetActive(true);
			bstar3.gameObject.SetActive(true);
			// Small stars start hidden and appear one by one on delays of 0.5, 1 and 1.5 seconds
			// according to the star count; any count other than 1, 2 or 3 leaves them all hidden.
			sstar1.gameObject.SetActive(false);
			sstar2.gameObject.SetActive(false);
			sstar3.gameObject.SetActive(false);
			
			if(starsNumber == 1){
				Debug.Log("starsNumber == 1");
				Invoke("showFirstStar",0.5f);
			} else if(starsNumber == 2){
				Debug.Log("starsNumber == 2");
				Invoke("showFirstStar",0.5f);
				Invoke("showSecondStar",1f);
			} else if(starsNumber == 3){
				PlayerPrefsMD5.SetInt("succesCounter",PlayerPrefsMD5.GetInt("succesCounter") + 1);
				Debug.Log("starsNumber == 3");
				Invoke("showFirstStar",0.5f);
				Invoke("showSecondStar",1f);
				Invoke("showThirdStar",1.5f);
				
			}
			
			// Levels numbered 24 and above hide the next-level button on the result screen.
			if(ProgressController.currentlyPlayedLevel > 23){
				this.nextLevesBS.gameObject.SetActive(false);
			}
			
		}	
		
		// Reports the completion with the mode name and the star number held by the
		// ProgressController; any other mode value sends nothing.
		if(GameModeHelper.currentMode == GameMode.EasyMode){
			AnaliticsHelper.Instance.ReportLevelWasCompleted(ProgressController.currentlyPlayedLevel,"easy",this.progresController.starNumber,LevelNameHelper.GetScore(Application.loadedLevelName,this.engineUserInteraction.bridge.cost));
			
		} else if (GameModeHelper.currentMode == GameMode.HardMode){
			AnaliticsHelper.Instance.ReportLevelWasCompleted(ProgressController.currentlyPlayedLevel,"hard",this.progresController.starNumber,LevelNameHelper.GetScore(Application.loadedLevelName,this.engineUserInteraction.bridge.cost));
			
			
		} else if (GameModeHelper.currentMode == GameMode.NormalMode){
			AnaliticsHelper.Instance.ReportLevelWasCompleted(ProgressController.currentlyPlayedLevel,"normal",this.progresController.starNumber,LevelNameHelper.GetScore(Application.loadedLevelName,this.engineUserInteraction.bridge.cost));
			
		}
	}

	/// <summary>
	/// Same sequence as the restart button, but also turns building, destroying and user
	/// interaction back on; clearing popupAlreadyShown lets the next win rebuild the screen.
	/// </summary>
	public void restart(){
		this.hideIcons();
		PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuHideOpertaions(true);
		this.engineUserInteraction.blockCamera(false);
		GameObject.Find("Finish").GetComponent<ProgressController>().restartLevelCommand();
		EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
		EngineUserInteraction.isUserInteractionEnabled = true;
		this.gameplayGUI = this.progresController.gameplayGUI;
		this.gameplayGUI.showGUI();
		this.gameObject.SetActive(false);
		this.popupAlreadyShown = false;
	}

	/// <summary>
	/// Activates this object but hides the main panel, so only the easy-mode offer is visible;
	/// building and the camera stay blocked until the player decides.
	/// </summary>
	public void ShowEasyModePopup(){
		this.gameObject.SetActive(true);
		this.gameObject.transform.FindChild("parent").gameObject.SetActive(false);
		EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
		engineUserInteraction.blockCamera(true);
		Debug.Log("ShowEasyModePopup()");
		easyModePopup.SetActive(true);
		hardModePopup.SetActive(false);
	}

	//wrapper na popup
	public void TryShowHardModePopup(){
	}

	/// <summary>
	/// Same arrangement as the easy-mode popup, used for the hard-mode offer from TryShowEndPopup.
	/// </summary>
	private void ShowHardModePopup(){
		this.gameObject.SetActive(true);
		this.gameObject.transform.FindChild("parent").gameObject.SetActive(false);
		EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
		engineUserInteraction.blockCamera(true);
		Debug.Log("ShowHardModePopup()");
		hardModePopup.SetActive(true);
		easyModePopup.SetActive(false);
	}

	/// <summary>
	/// Gate for the fail screen using the remote failCounter limit. An empty or non-numeric value
	/// throws FormatException and simply shows the fail screen.
	/// </summary>
	public void tryFailPopup(){
		Debug.Log("public void tryFailPopup()");
		try{
			int failCounterMax = Convert.ToInt32(PluginManager.GetRemoteParameter("failCounter"));

			//if have been loaded enough times
			if(PlayerPrefsMD5.GetInt("failCounter") >= failCounterMax){
				if(PlayerPrefsMD5.GetInt("easyModeUnlocked") == 0){
					ShowEasyModePopup();
				} else {
					ShowFailPopup();
				}
				PlayerPrefsMD5.SetInt("failCounter",0);
			}
			else{
				Debug.Log("tryFailPopup: ShowFailPopup");
				ShowFailPopup();
			}
	
		}
		catch(FormatException){
			Debug.Log(" ShowFailPopup in catch");
			ShowFailPopup();
		}
	}

	/// <summary>
	/// Fills in and shows the fail screen. Unlike ShowEndPopup it does not check popupAlreadyShown,
	/// so each call rebuilds it and adds one to failCounter.
	/// </summary>
	public void ShowFailPopup(){
		sstar1.gameObject.SetActive(false);
		sstar2.gameObject.SetActive(false);
		sstar3.gameObject.SetActive(false);
		Debug.Log("try fail screen");
		this.gameObject.transform.FindChild("parent").gameObject.SetActive(true);
		
		// Here the pulse removal depends on the level's saved star count (above 2) rather than the
		// current result, or on the extreme-solution hint being available.
		if(ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) > 2 
		   || (HintHelper.IsHintAvailable(ProgressController.currentlyPlayedLevel,HintHelper.EXTREME_SOLUTION_SUFIX,GameModeHelper.currentMode) == 1)){
			if(this.hintBS.gameObject.GetComponent<PulseMe>() != null){
				Vector3 originalScale = new Vector3(0.9f,0.9f,0.9f);
				this.hintBS.gameObject.GetComponent<PulseMe>().StopAnimation();
				Destroy(this.hintBS.gameObject.GetComponent<PulseMe>());
				this.hintBS.transform.localScale = originalScale;
			}
		}
		
		unlockMenu.SetActive(false);
		// Needs progresController from OnEnable; unlike ShowEndPopup there is no fallback lookup
		// here.
		gameplayGUI = progresController.gameplayGUI;
		hintBS.gameObject.SetActive(true);
		if((gameplayGUI.hintOnScene+1) <= gameplayGUI.maxHintsAvailableForLevel 
		   && ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) < 1){
			Debug.Log("test1");
			this.gameObject.transform.FindChild("parent").FindChild("HintButton").FindChild("ver1").gameObject.SetActive(true);
			this.gameObject.transform.FindChild("parent").FindChild("HintButton").FindChild("ver1").FindChild("label").gameObject.GetComponent<exSpriteFont>().text = "" + (gameplayGUI.hintOnScene+1) + "/" + gameplayGUI.maxHintsAvailableForLevel;
			this.gameObject.transform.FindChild("parent").FindChild("HintButton").FindChild("ver2").gameObject.SetActive(false);
		} else {
			Debug.Log("test2");
			this.gameObject.transform.FindChild("parent").FindChild("HintButton").FindChild("ver1").gameObject.SetActive(false);
			this.gameObject.transform.FindChild("parent").FindChild("HintButton").FindChild("ver2").gameObject.SetActive(true);
		}

		PlayerPrefsMD5.SetInt("failCounter",PlayerPrefsMD5.GetInt("failCounter") + 1);
		Debug.Log("fail screen");
		this.gameObject.SetActive(true);
		this.popupAlreadyShown = true;
		
		this.scoreGO.SetActive(false);
		this.scoreLabelGO.SetActive(false);
		
		if(PluginManagerFacade.Instance.IsPluginManagerReady){
			if(PluginManagerFacade.Instance.IsInReview()){
				this.rateThisAppButton.gameObject.SetActive(false);
				this.gameObject.transform.FindChild("parent").FindChild("MoreFreeGames").gameObject.SetActive(false);
				iconsContainerControllerUp.transform.parent.gameObject.SetActive(false);
				iconsContainerControllerLeft.transform.parent.gameObject.SetActive(false);
				iconsContainerControllerRight.transform.parent.gameObject.SetActive(false);
			} else {
				if(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("0")  || PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals(System.String.Empty) || PlayerPrefsMD5.GetInt("GameRated") != 0){
					this.rateThisAppButton.transform.FindChild("ver1").gameObject.SetActive(true);
					this.rateThisAppButton.transform.FindChild("ver2").gameObject.SetActive(false);
				} else {
					this.rateThisAppButton.transform.FindChild("ver1").gameObject.SetActive(false);
					this.rateThisAppButton.transform.FindChild("ver2").gameObject.SetActive(true);
					if(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("1")){
						this.rateThisAppButton.transform.FindChild("ver2").FindChild("label").gameObject.GetComponent<exSpriteFont>().text = "RATE ME - GET " + PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() + " FREE HINT";
					} else {
						this.rateThisAppButton.transform.FindChild("ver2").FindChild("label").gameObject.GetComponent<exSpriteFont>().text = "RATE ME - GET " + PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() + " FREE HINTS";
					}
				}
				
				float screenAspect = (float)Screen.width / Screen.height;
				if(screenAspect > 1.6f){
					this.iconsContainerControllerUp.gameObject.transform.parent.gameObject.SetActive(false);
					this.iconsContainerControllerLeft.gameObject.transform.parent.gameObject.SetActive(true);
					this.iconsContainerControllerRight.gameObject.transform.parent.gameObject.SetActive(true);
				} else {
					this.iconsContainerControllerUp.gameObject.transform.parent.gameObject.SetActive(true);
					this.iconsContainerControllerLeft.gameObject.transform.parent.gameObject.SetActive(false);
					this.iconsContainerControllerRight.gameObject.transform.parent.gameObject.SetActive(false);
				}
			}
		}
		
		if(!PluginManagerFacade.Instance.IsInReview()){
			Invoke("showIcons",0f);
		}

		GameObject.Find("GUI").GetComponent<GameplayGUI>().hideGUI();
		//blockadegui
		engineUserInteraction.blockCamera(true);
		// Undoes the 20-unit raise from the success layout only when it was applied, then clears
		// starsUp so the next win raises the stars again.
		if(starsUp){
			bstar1.transform.position = new Vector3(bstar1.transform.position.x,bstar1.transform.position.y - 20,bstar1.transform.position.z);
			bstar2.transform.position = new Vector3(bstar2.transform.position.x,bstar2.transform.position.y - 20,bstar2.transform.position.z);
			bstar3.transform.position = new Vector3(bstar3.transform.position.x,bstar3.transform.position.y - 20,bstar3.transform.position.z);
			
			sstar1.transform.position = new Vector3(sstar1.transform.position.x,sstar1.transform.position.y - 20,sstar1.transform.position.z);
			sstar2.transform.position = new Vector3(sstar2.transform.position.x,sstar2.transform.position.y - 20,sstar2.transform.position.z);
			sstar3.transform.position = new Vector3(sstar3.transform.position.x,sstar3.transform.position.y - 20,sstar3.transform.position.z);
			
			starsUp = false;
		}
		
		success = false;
		EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
		engineUserInteraction.blockCamera(true);
		bstar1.gameObject.SetActive(true);
		bstar2.gameObject.SetActive(true);
		bstar3.gameObject.SetActive(true);
		succesLabel.SetActive(false);
		failLabel.SetActiveRecursively(true);
		
		scoreGO.SetActiveRecursively(false);
		scoreLabelGO.SetActiveRecursively(false);
		
		if(ProgressController.currentlyPlayedLevel > 23){
			this.nextLevesBS.gameObject.SetActive(false);
		}

		// Runs the plugin's show operations one second after the fail screen appears.
		Invoke("failCommercial",1f);
	}

	private void failCommercial(){
		PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuShowOperations();
	}

	//store
	private void showStore(){
		this.hideIcons();
		iTween.ScaleTo(this.gameObject.transform.FindChild("parent").transform.gameObject,Vector3.zero,0.2f);
		iTween.MoveTo(this.storeMenu,this.mainScreenStartPos,0.5f);
	}

	/// <summary>
	/// Reverses showStore: the panel grows back to unit scale in 0.3 seconds and the store returns
	/// to its start position in 0.2 seconds.
	/// </summary>
	private void hideStore(){
		this.showIcons();
		iTween.ScaleTo(this.gameObject.transform.FindChild("parent").transform.gameObject,Vector3.one,0.3f);
		iTween.MoveTo(this.storeMenu,this.storeScreeenStartPos,0.2f);
	}


	/// <summary>
	/// The unlock menu is kept at zero scale from Start, so it is first set back to unit scale
	/// before activation. The banner and promo icons are hidden and the main panel is switched off
	/// while the menu is up.
	/// </summary>
	private void showUnlockMenu(){
		hideIcons();
		PluginManagerFacade.Instance.HideBannerFacade();
		this.unlockMenu.transform.localScale = Vector3.one;
		this.unlockMenu.SetActive(true);
		this.noCoinsLabel.SetActive(false);
		this.ok.gameObject.SetActive(false);
		this.UnlockAll.gameObject.SetActive(true);
		if(PluginManagerFacade.Instance.IsInReview()){
			this.UnlockForVideo.gameObject.SetActive(false);
		} else {
			this.UnlockForVideo.gameObject.SetActive(true);
		}
		this.UnlockAllLevels.gameObject.SetActive(true);
		this.UnlockCancel.gameObject.SetActive(true);
		this.unlockMenu.transform.FindChild("backButtonBG").gameObject.SetActive(true);
		this.parent.SetActive(false);
	}

	/// <summary>
	/// Restores the main panel and banner, clears any no-coins notice, and brings the promo icons
	/// back after one second.
	/// </summary>
	private void hideUnlockMenu(){
		Invoke("showIcons",1f);
		PluginManagerFacade.Instance.ShowBannerFacade();
		this.unlockMenu.SetActive(false);
		this.parent.SetActive(true);
		this.noCoinsLabel.SetActiveRecursively(false);
		this.ok.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Shows the icon containers that match the screen shape, using the 1.6 aspect threshold of the
	/// popups.
	/// </summary>
	public void showIcons(){
		float screenAspect = (float)Screen.width / Screen.height;
		if(screenAspect > 1.6f){
			this.iconsContainerControllerLeft.ShowIcons(0.25f);
			this.iconsContainerControllerRight.ShowIcons(0.25f);
		} else {
			this.iconsContainerControllerUp.ShowIcons(0.25f);
		}
	}

	/// <summary>
	/// Hides only the left and right icon containers, with no delay.
	/// </summary>
	private void hideIcons(){
		this.iconsContainerControllerLeft.HideIcons(0f);
		this.iconsContainerControllerRight.HideIcons(0f);
	}
}
