using UnityEngine;

/// <summary>
/// Main menu panel. Its buttons pick the game mode and open the other screens through MenuHandler;
/// they act only while the main menu is the current state. Free ride needs the mode bought first:
/// while it is locked the unlock-modes popup opens instead, in the MODESELECTIONMENU state, and
/// closes when that state is left.
/// </summary>
public class MainMenuEventListenerUGUI : MonoBehaviour
{
    public MenuHandler menuHandler;
    public Animator anim;

    [Header("Popups")]
    public GameObject unlockModesPopup;

    void Start()
    {
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }
        // PlayerData loads the saved profile 0.3 s after its Start; the header is drawn again then.
        Invoke("refreshHeader", 0.5f);
    }

    void refreshHeader()
    {
        SingeltonBase<MenuHandler>.Instance.updateHeader();
    }

    void Update()
    {
        if (unlockModesPopup.activeSelf
            && SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.MODESELECTIONMENU)
        {
            unlockModesPopup.SetActive(false);
            SingeltonBase<MenuHandler>.Instance.updateHeader();
        }
    }

    bool IsCurrentMenu()
    {
        return SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.MAINMENU;
    }

    /// <summary>
    /// Design event, click sound, then the switch; the header is refreshed in any state.
    /// </summary>
    void OpenMenu(GameManager.GameState state, string eventName)
    {
        if (IsCurrentMenu())
        {
            SingeltonBase<GAManager>.Instance.LogDesignEvent("MainMenu:" + eventName);
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND);
            SingeltonBase<MenuHandler>.Instance.SwitchNextMenu(state);
        }
        SingeltonBase<MenuHandler>.Instance.updateHeader();
    }

    public void onClickCareerButton()
    {
        if (IsCurrentMenu())
        {
            Constants.GameMode = Constants.GAME_MODE.CAREER;
            OpenMenu(GameManager.GameState.VEHICLESELECTIONMENU, "Career");
        }
    }

    public void onClickFreeRideButton()
    {
        if (!IsCurrentMenu())
        {
            return;
        }

        if (SingeltonBase<PlayerData>.Instance.isFreeModeUnlocked)
        {
            Constants.GameMode = Constants.GAME_MODE.FREE;
            OpenMenu(GameManager.GameState.VEHICLESELECTIONMENU, "FreeRide");
        }
        else
        {
            UnlockModesEventListner.mode = Constants.GAME_MODE.FREE;
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.MODESELECTIONMENU);
            UnlockModesEventListner popup = unlockModesPopup.GetComponent<UnlockModesEventListner>();
            popup.label_free.SetActive(true);
            popup.label_career.SetActive(false);
            unlockModesPopup.SetActive(true);
        }
    }

    public void onClickMissionsButton()
    {
        OpenMenu(GameManager.GameState.MISSIONSELECTIONMENU, "Missions");
    }

    public void onClickGarageButton()
    {
        OpenMenu(GameManager.GameState.VEHICLESELECTIONMENU, "Garage");
    }

    public void onClickSettingsButton()
    {
        OpenMenu(GameManager.GameState.SETTINGSMENU, "Settings");
    }

    public void onClickFreeCashButton()
    {
        OpenMenu(GameManager.GameState.FREECASHMENU, "FreeCash");
    }

    public void onClickInAppButton()
    {
        OpenMenu(GameManager.GameState.INAPPMENU, "InApp");
    }

    public void onClickStatsButton()
    {
        OpenMenu(GameManager.GameState.STATSMENU, "Stats");
    }

    public void onClickLicenseButton()
    {
        OpenMenu(GameManager.GameState.LICENSEMENU, "License");
    }

    public void onClickDailyRewardsButton()
    {
        OpenMenu(GameManager.GameState.DAILYREWARDMENU, "DailyRewards");
    }

    /// <summary>
    /// The back key on the main menu leaves the game.
    /// </summary>
    public void OnPressBackButton()
    {
        Application.Quit();
    }

    public void playSlideInAnimation()
    {
        menuHandler.setHeaderInteractable(false);
        anim.SetBool("SlideIn", true);
        // After one second the header is unlocked and both bools are cleared, so the next slide
        // can set its bool again.
        Invoke("resetAnimator", 1.0f);
    }

    public void playSlideOutAnimation()
    {
        menuHandler.setHeaderInteractable(false);
        anim.SetBool("SlideOut", true);
        Invoke("resetAnimator", 1.0f);
    }

    void resetAnimator()
    {
        menuHandler.setHeaderInteractable(true);
        anim.SetBool("SlideIn", false);
        anim.SetBool("SlideOut", false);
    }
}
