/*
 * Keeps one menu controller alive across scene loads, starts the sound system, and plays the slide
 * and fade transitions between menu panels while keeping GameManager's state in step with the menu
 * shown. SwitchNextMenu and SwitchPreviousMenu read GameManager's current state as the state being
 * left. They play the panel animations that fit that pair of states, then call ChangeState, which
 * records the new state and refreshes the coin, XP and reward header. When the vehicle menu opens,
 * the garage camera is switched on and the main background faded out, and this is reversed when it
 * closes. The Escape key goes to BackButtonHandling, which acts on the current state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuHandler : SingeltonBase<MenuHandler>
{
    /// <summary>
    /// setHeaderInteractable changes only this group's interactable flag, so the header stays
    /// visible when it is switched off.
    /// </summary>
    public CanvasGroup headerCanvasGroup;
    /// <summary>
    /// These badges are shown or hidden by DailyRewardAvailable and TimedRewardAvailable, and the
    /// timed one is set again on every updateHeader call.
    /// </summary>
    public GameObject dailyRewardAlert;
    public GameObject timedRewardAlert;

    /// <summary>
    /// updateHeader rewrites these labels from PlayerData's cash and XP.
    /// </summary>
    public Text headerCoinsText;
    public Text headerXPText;

    /// <summary>
    /// This object must carry a CanvasGroup, because activateMenusPanel and deactivateMenusPanel
    /// look it up on every call to show or hide the panel.
    /// </summary>
    public GameObject menusParentPanel;

    /// <summary>
    /// ChangeState shows this when the state becomes LOADING.
    /// </summary>
    public GameObject loadingScreen;
    /// <summary>
    /// Its Animator drives the FadeIn and FadeOut background transitions and is cached in Start.
    /// </summary>
    public GameObject mainMenuBG;
    public GameObject whiteScreen;

    /// <summary>
    /// These are the per-panel handlers: the switch methods call their slide animations, and
    /// BackButtonHandling calls their Back, HideMenu or OnPressBackButton methods.
    /// </summary>
    public MainMenuEventListenerUGUI mainMenuEventListner;
    public VehicleMenuManager vehicleMenuEventListner;
    public LevelSettingsMenuEventListner settingMenuEventListner;
    public LicenseMenuEventListener licenseMenuEventListner;
    public StatsMenuEventListener statsMenuEventListner;
    public MissionMenuHandler missionMenuHandler;
    public FreeCashPanelHandler freeCashPanelHandler;
    public InAppPanelHandler inAppPanelHandler;
    public DailyRewardsEventListener dailyRewardEventListner;

    #region private variables...

    /// <summary>
    /// It is cached from mainMenuBG in Start, so a fade method called before Start has run has no
    /// Animator to set.
    /// </summary>
    Animator mainMenuBgAnim;
    AsyncOperation async;

    #endregion

    #region public variables...
    /// <summary>
    /// Its garageCam is turned on when the vehicle menu opens and off when that menu is left.
    /// </summary>
    public Garage garage;

    /// <summary>
    /// Every header update shows this again.
    /// </summary>
    public GameObject moreGamesBtn;
    #endregion

    private void Start()
    {
        SoundManager.Instance.InitializeSoundManager();

        // The game starts in MAINMENU, so the first SwitchNextMenu call sees MAINMENU as the state
        // being left.
        GameManager.Instance.ChangeState(GameManager.GameState.MAINMENU);

        mainMenuBgAnim = mainMenuBG.GetComponent<Animator>();

        // This keeps the menus, and the references held here, alive across the
        // Application.LoadLevel calls made by the switch methods.
        DontDestroyOnLoad(this.gameObject);

        updateHeader();
    }

    private void Update()
    {
        // Unity reports the Android back button as Escape, so a hardware back press and a desktop
        // Escape press reach the same handler.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButtonHandling();
        }
    }

    #region GameState,VehicleAndLevelState
    /// <summary>
    /// Each case plays transitions only for the previous states it lists. When no pair matches,
    /// nothing animates, but ChangeState still records the target. For example, STATSMENU requested
    /// from VEHICLESELECTIONMENU changes the state and the header without sliding any panel.
    /// </summary>
    public void SwitchNextMenu(GameManager.GameState state)
    {
        // This must be read before the ChangeState call at the end, which overwrites it with the
        // target.
        GameManager.GameState previousState = GameManager.Instance.GetCurrentGameState();



        switch (state)
        {
            case GameManager.GameState.MAINMENU:

                // On coming back from an ad, the Plugins scene is reloaded and the object tagged
                // SceneManager is destroyed. The menu panel is then made visible and interactive
                // again before the main menu slides in.
                if (previousState == GameManager.GameState.SHOWAD)
                {
                    Application.LoadLevel("Plugins");

                    Destroy(GameObject.FindGameObjectWithTag("SceneManager"));

                    activateMenusPanel();
                    settingMenuEventListner.RefreshMusicStatus();
                    mainBGFadeIn();
                    mainMenuEventListner.playSlideInAnimation();

                }
                break;

            case GameManager.GameState.VEHICLESELECTIONMENU:
                if (previousState == GameManager.GameState.MAINMENU)
                {
                    // On entering the garage, its camera is turned on and the menu background
                    // faded out. RefreshStatus runs only when coming from the main menu, not when
                    // coming from the mission menu.
                    garage.garageCam.gameObject.SetActive(true);
                    mainMenuEventListner.playSlideOutAnimation();
                    mainBGFadeOut();
                    vehicleMenuEventListner.RefreshStatus();
                    vehicleMenuEventListner.playSlideInAnimation();
                }
                else if (previousState == GameManager.GameState.MISSIONSELECTIONMENU)
                {
                    garage.garageCam.gameObject.SetActive(true);
                    missionMenuHandler.playSlideOutAnimation();
                    mainBGFadeOut();
                    vehicleMenuEventListner.playSlideInAnimation();
                }


                break;
            case GameManager.GameState.MISSIONSELECTIONMENU:
                // This does the same scene restore as the MAINMENU case but ends on the mission
                // menu.
                if (previousState == GameManager.GameState.SHOWAD)
                {
                    Application.LoadLevel("Plugins");

                    Destroy(GameObject.FindGameObjectWithTag("SceneManager"));

                    activateMenusPanel();
                    settingMenuEventListner.RefreshMusicStatus();
                    mainBGFadeIn();
                    missionMenuHandler.playSlideInAnimation();

                }
                else
                {
                    // Missions are refreshed for every previous state except SHOWAD, but the slide
                    // animations play only when the main menu is being left.
                    missionMenuHandler.refreshMisions();

                    if (previousState == GameManager.GameState.MAINMENU)
                    {
                        mainMenuEventListner.playSlideOutAnimation();
                        missionMenuHandler.playSlideInAnimation();

                    }
                }



                break;
            case GameManager.GameState.SETTINGSMENU:
                if (previousState == GameManager.GameState.MAINMENU)
                {
                    mainMenuEventListner.playSlideOutAnimation();
                    settingMenuEventListner.playSlideInAnimation();
                }
                else if (previousState == GameManager.GameState.VEHICLESELECTIONMENU)
                {
                    vehicleMenuEventListner.playSlideOutAnimation();
                    // Leaving the garage turns its camera off and fades the background back in;
                    // the garage's other branches, except LOADING, use the same order.
                    if (garage.garageCam.gameObject)
                    {
                        garage.garageCam.gameObject.SetActive(false);
                    }
                    mainBGFadeIn();
                    settingMenuEventListner.playSlideInAnimation();
                }
                break;
            case GameManager.GameState.LOADING:
                // Entering LOADING while already in LOADING reloads the Plugins scene and shows
                // the menu panel again without any slide; ChangeState then shows the loading
                // screen.
                if (previousState == GameManager.GameState.LOADING)
                {
                    Application.LoadLevel("Plugins");

                    Destroy(GameObject.FindGameObjectWithTag("SceneManager"));
                    activateMenusPanel();
                }
                else if (previousState == GameManager.GameState.VEHICLESELECTIONMENU)
                {
                    if (garage.garageCam.gameObject)
                    {
                        garage.garageCam.gameObject.SetActive(false);
                    }
                    vehicleMenuEventListner.playSlideOutAnimation();
                }

                break;

            case GameManager.GameState.FREECASHMENU:

                if (previousState == GameManager.GameState.MAINMENU)
                {
                    mainMenuEventListner.playSlideOutAnimation();
                    freeCashPanelHandler.playSlideInAnimation();
                }
                else if (previousState == GameManager.GameState.VEHICLESELECTIONMENU)
                {
                    vehicleMenuEventListner.playSlideOutAnimation();
                    if (garage.garageCam.gameObject)
                    {
                        garage.garageCam.gameObject.SetActive(false);
                    }
                    mainBGFadeIn();
                    freeCashPanelHandler.playSlideInAnimation();
                }
                break;

            case GameManager.GameState.INAPPMENU:
                if (previousState == GameManager.GameState.MAINMENU)
                {
                    mainMenuEventListner.playSlideOutAnimation();
                    inAppPanelHandler.playSlideInAnimation();
                }
                else if (previousState == GameManager.GameState.VEHICLESELECTIONMENU)
                {
                    vehicleMenuEventListner.playSlideOutAnimation();
                    if (garage.garageCam.gameObject)
                    {
                        garage.garageCam.gameObject.SetActive(false);
                    }
                    mainBGFadeIn();
                    inAppPanelHandler.playSlideInAnimation();
                }
                break;

            case GameManager.GameState.STATSMENU:
                if (previousState == GameManager.GameState.MAINMENU)
                {
                    mainMenuEventListner.playSlideOutAnimation();
                    // The stats panel, like the license panel below, is filled with current data
                    // before it slides in.
                    statsMenuEventListner.updateStats();
                    statsMenuEventListner.playSlideInAnimation();
                }
                break;
            case GameManager.GameState.PURCHASESMENU:
                if (previousState == GameManager.GameState.PURCHASESMENU)
                {

                }
                break;
            case GameManager.GameState.LICENSEMENU:
                if (previousState == GameManager.GameState.MAINMENU)
                {
                    mainMenuEventListner.playSlideOutAnimation();
                    licenseMenuEventListner.updateLicense();
                    licenseMenuEventListner.playSlideInAnimation();
                }
                break;

            case GameManager.GameState.DAILYREWARDMENU:
                if (previousState == GameManager.GameState.MAINMENU)
                {
                    mainMenuEventListner.playSlideOutAnimation();
                    dailyRewardEventListner.playSlideInAnimation();
                }
                break;


        }
        // This records the target in GameManager and refreshes the header; ChangeState ignores the
        // states it does not list.
        ChangeState(state);
    }

    /// <summary>
    /// This mirrors SwitchNextMenu for going back: the target is the menu to return to, and the
    /// current state is the panel being closed. Returning to MAINMENU slides out whichever listed
    /// panel was open, and leaving the garage also turns its camera off and fades the background
    /// in.
    /// </summary>
    public void SwitchPreviousMenu(GameManager.GameState state)
    {
        GameManager.GameState previousState = GameManager.Instance.GetCurrentGameState();
        switch (state)
        {
            case GameManager.GameState.MAINMENU:
                if (previousState == GameManager.GameState.VEHICLESELECTIONMENU)
                {
                    vehicleMenuEventListner.playSlideOutAnimation();
                    if (garage.garageCam.gameObject)
                    {
                        garage.garageCam.gameObject.SetActive(false);
                    }
                    mainBGFadeIn();
                    mainMenuEventListner.playSlideInAnimation();
                }
                else if (previousState == GameManager.GameState.SETTINGSMENU)
                {
                    settingMenuEventListner.playSlideOutAnimation();

                    mainMenuEventListner.playSlideInAnimation();

                }
                else if (previousState == GameManager.GameState.FREECASHMENU)
                {
                    freeCashPanelHandler.playSlideOutAnimation();

                    mainMenuEventListner.playSlideInAnimation();

                }
                else if (previousState == GameManager.GameState.LICENSEMENU)
                {
                    licenseMenuEventListner.playSlideOutAnimation();

                    mainMenuEventListner.playSlideInAnimation();

                }
                else if (previousState == GameManager.GameState.STATSMENU)
                {
                    statsMenuEventListner.playSlideOutAnimation();

                    mainMenuEventListner.playSlideInAnimation();

                }
                else if (previousState == GameManager.GameState.PURCHASESMENU)
                {

                }
                else if (previousState == GameManager.GameState.MISSIONSELECTIONMENU)
                {
                    missionMenuHandler.playSlideOutAnimation();
                    mainMenuEventListner.playSlideInAnimation();
                }
                else if (previousState == GameManager.GameState.INAPPMENU)
                {
                    inAppPanelHandler.playSlideOutAnimation();
                    mainMenuEventListner.playSlideInAnimation();
                }
                else if (previousState == GameManager.GameState.DAILYREWARDMENU)
                {
                    dailyRewardEventListner.playSlideOutAnimation();
                    mainMenuEventListner.playSlideInAnimation();
                }

                break;
            case GameManager.GameState.VEHICLESELECTIONMENU:
                if (previousState == GameManager.GameState.SETTINGSMENU)
                {
                    // Reopening the garage from a side panel turns its camera on and fades the
                    // background out before the vehicle menu slides back in.
                    garage.garageCam.gameObject.SetActive(true);
                    settingMenuEventListner.playSlideOutAnimation();
                    mainBGFadeOut();
                    vehicleMenuEventListner.playSlideInAnimation();
                }
                else if (previousState == GameManager.GameState.FREECASHMENU)
                {
                    garage.garageCam.gameObject.SetActive(true);
                    freeCashPanelHandler.playSlideOutAnimation();

                    mainBGFadeOut();
                    vehicleMenuEventListner.playSlideInAnimation();
                }
                else if (previousState == GameManager.GameState.INAPPMENU)
                {
                    garage.garageCam.gameObject.SetActive(true);
                    inAppPanelHandler.playSlideOutAnimation();

                    mainBGFadeOut();
                    vehicleMenuEventListner.playSlideInAnimation();
                }
                break;
            case GameManager.GameState.LEVELSELECTIONMENU:
                if (previousState == GameManager.GameState.VEHICLESELECTIONMENU)
                {

                }
                break;
            case GameManager.GameState.MODESELECTIONMENU:
                if (previousState == GameManager.GameState.VEHICLESELECTIONMENU)
                {

                }
                break;
            case GameManager.GameState.SETTINGSMENU:
                if (previousState == GameManager.GameState.MAINMENU)
                {

                }
                break;

        }
        ChangeState(state);
    }

    /// <summary>
    /// The menu state is passed on to GameManager, but states not listed here, such as GAMEPLAY,
    /// PAUSED or SHOWAD, leave GameManager unchanged. EPISODEMENU and MODESELECTIONMENU skip the
    /// header refresh, and LOADING shows the loading screen instead.
    /// </summary>
    public void ChangeState(GameManager.GameState state)
    {

        switch (state)
        {
            case GameManager.GameState.MAINMENU:

                GameManager.Instance.ChangeState(GameManager.GameState.MAINMENU);
                updateHeader();


                break;
            case GameManager.GameState.EPISODEMENU:

                GameManager.Instance.ChangeState(GameManager.GameState.EPISODEMENU);

                break;
            case GameManager.GameState.VEHICLESELECTIONMENU:

                GameManager.Instance.ChangeState(GameManager.GameState.VEHICLESELECTIONMENU);
                updateHeader();
                break;
            case GameManager.GameState.LEVELSELECTIONMENU:

                GameManager.Instance.ChangeState(GameManager.GameState.LEVELSELECTIONMENU);
                updateHeader();
                break;
            case GameManager.GameState.MISSIONSELECTIONMENU:

                GameManager.Instance.ChangeState(GameManager.GameState.MISSIONSELECTIONMENU);
                updateHeader();
                break;
            case GameManager.GameState.SETTINGSMENU:

                GameManager.Instance.ChangeState(GameManager.GameState.SETTINGSMENU);
                updateHeader();
                break;
            case GameManager.GameState.LICENSEMENU:

                GameManager.Instance.ChangeState(GameManager.GameState.LICENSEMENU);
                updateHeader();
                break;
            case GameManager.GameState.PURCHASESMENU:

                GameManager.Instance.ChangeState(GameManager.GameState.PURCHASESMENU);
                updateHeader();
                break;
            case GameManager.GameState.STATSMENU:

                GameManager.Instance.ChangeState(GameManager.GameState.STATSMENU);
                updateHeader();
                break;
            case GameManager.GameState.MODESELECTIONMENU:

                GameManager.Instance.ChangeState(GameManager.GameState.MODESELECTIONMENU);
                break;
            case GameManager.GameState.FREECASHMENU:

                GameManager.Instance.ChangeState(GameManager.GameState.FREECASHMENU);
                updateHeader();
                break;
            case GameManager.GameState.INAPPMENU:

                GameManager.Instance.ChangeState(GameManager.GameState.INAPPMENU);
                updateHeader();
                break;
            case GameManager.GameState.DAILYREWARDMENU:

                GameManager.Instance.ChangeState(GameManager.GameState.DAILYREWARDMENU);
                updateHeader();
                break;
            case GameManager.GameState.LOADING:

                GameManager.Instance.ChangeState(GameManager.GameState.LOADING);
                loadingScreen.SetActive(true);


                break;

        }
    }
    #endregion

    /// <summary>
    /// This sets the FadeIn flag and clears both flags after one second through resetAnimator, so a
    /// later fade can set a flag again starting from false. Invoke finds resetAnimator by name, so
    /// renaming that method stops the reset without any compile error.
    /// </summary>
    public void mainBGFadeIn()
    {
        mainMenuBgAnim.SetBool("FadeIn", true);

        Invoke("resetAnimator", 1.0f);
    }

    /// <summary>
    /// This uses the same one-second timing as mainBGFadeIn, but with the FadeOut flag.
    /// </summary>
    public void mainBGFadeOut()
    {
        mainMenuBgAnim.SetBool("FadeOut", true);

        Invoke("resetAnimator", 1.0f);
    }

    /// <summary>
    /// Both flags are cleared, whichever fade set them.
    /// </summary>
    void resetAnimator()
    {
        mainMenuBgAnim.SetBool("FadeIn", false);
        mainMenuBgAnim.SetBool("FadeOut", false);
    }

    /// <summary>
    /// The panel is hidden and its controls stop taking input through its CanvasGroup, while its
    /// GameObject stays active.
    /// </summary>
    public void deactivateMenusPanel()
    {
        menusParentPanel.GetComponent<CanvasGroup>().interactable = false;
        menusParentPanel.GetComponent<CanvasGroup>().alpha = 0;
    }

    /// <summary>
    /// This reverses deactivateMenusPanel and also enables the Canvas on the MenuHandler instance.
    /// </summary>
    public void activateMenusPanel()
    {
        menusParentPanel.GetComponent<CanvasGroup>().interactable = true;
        menusParentPanel.GetComponent<CanvasGroup>().alpha = 1;
        MenuHandler.Instance.GetComponent<Canvas>().enabled = true;
    }

    /// <summary>
    /// For example, a currentCash of 1250 and a currentXP of 40 show "$1250" and "40". The
    /// timed-reward badge follows the rewards component's canClaim flag at the moment of the call.
    /// </summary>
    public void updateHeader()
    {
        headerCoinsText.text = "$" + PlayerData.Instance.playerStats.currentCash.ToString();
        headerXPText.text = PlayerData.Instance.playerStats.currentXP.ToString();
        TimedRewardAvailable(com.niobiumstudios.dailyrewards.TimedRewards.instance.canClaim);
        moreGamesBtn.SetActive(true);

    }

    /// <summary>
    /// This is called on Escape and dispatches on GameManager's current state, so the panel that is
    /// open handles its own closing.
    /// </summary>
    public void BackButtonHandling()
    {
        switch (GameManager.Instance.GetCurrentGameState())
        {
            case GameManager.GameState.LICENSEMENU:
                licenseMenuEventListner.HideMenu();
                break;
            case GameManager.GameState.STATSMENU:
                statsMenuEventListner.HideMenu();
                break;
            case GameManager.GameState.FREECASHMENU:
                freeCashPanelHandler.Back();
                break;
            case GameManager.GameState.INAPPMENU:
                inAppPanelHandler.Back();
                break;
            case GameManager.GameState.VEHICLESELECTIONMENU:
                vehicleMenuEventListner.Back();
                break;
            case GameManager.GameState.DAILYREWARDMENU:
                dailyRewardEventListner.Back();
                break;
            case GameManager.GameState.MISSIONSELECTIONMENU:
                missionMenuHandler.Back();
                break;
            case GameManager.GameState.SETTINGSMENU:
                settingMenuEventListner.HideMenu();
                break;
            case GameManager.GameState.MAINMENU:
                mainMenuEventListner.OnPressBackButton();
                break;
            case GameManager.GameState.GAMEPLAY:
                // In gameplay, a back press hides the three HUD popups, stops time with a
                // timeScale of 0 and switches to PAUSED with a click sound.
                SceneManagerScript.Instance.hud.missionObjectivePopup.SetActive(false);
                SceneManagerScript.Instance.hud.rideCompletePopup.SetActive(false);
                SceneManagerScript.Instance.hud.licenseUpgradedPopup.SetActive(false);
                Time.timeScale = 0.0f;

                GameManager.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.PAUSED);
                break;
            case GameManager.GameState.STORE:
                break;
            case GameManager.GameState.LEVELNOTUNLOCKED:
                // The purchase popup is found by type in the scene on every press and then closed.
                UnityEngine.Object.FindObjectOfType<PurchaseSuccessfullEventListner>().OnClickCross();
                break;
            case GameManager.GameState.PAUSED:
                // A back press while paused restores normal time and returns to the state recorded
                // before the pause.
                Time.timeScale = 1.0f;

                GameManager.Instance.ChangeState(GameManager.Instance.GetPreviousGameState());
                break;
            default:
                if (GameManager.Instance.GetCurrentGameState() == GameManager.GameState.PAUSED)
                {
                    Time.timeScale = 1.0f;

                    GameManager.Instance.ChangeState(GameManager.Instance.GetPreviousGameState());
                }

                break;
        }
    }

    public void DailyRewardAvailable(bool isRewardAvailable)
    {
        dailyRewardAlert.SetActive(isRewardAvailable);
    }

    public void TimedRewardAvailable(bool isRewardAvailable)
    {
        timedRewardAlert.SetActive(isRewardAvailable);
    }

    /// <summary>
    /// This only toggles interactable, so the header stays visible but stops taking clicks.
    /// </summary>
    public void setHeaderInteractable(bool value)
    {
        headerCanvasGroup.interactable = value;
    }

}
