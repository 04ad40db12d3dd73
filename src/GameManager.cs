using UnityEngine;

/// <summary>
/// Keeps the game state and the one before it, kept across scene loads. Entering a state opens
/// that state's popup (a new copy of its prefab) and leaving it removes the copy, so the popups'
/// own Start and OnDestroy run each time; two states that share a popup keep the one open.
/// LOADING loads the gameplay scene and GAMEPLAYEXIT goes back to the menu scene. Sound states
/// are passed to SoundManager. It also sells the store's packages through the billing service
/// and takes cash and adds level time for the popups.
/// </summary>
public class GameManager : SingeltonBase<GameManager>
{
    public enum GameState
    {
        MAINMENU,
        EPISODEMENU,
        MODESELECTIONMENU,
        LEVELSELECTIONMENU,
        VEHICLESELECTIONMENU,
        MISSIONSELECTIONMENU,
        SETTINGSMENU,
        LICENSEMENU,
        STATSMENU,
        PURCHASESMENU,
        FREECASHMENU,
        INAPPMENU,
        DAILYREWARDMENU,
        STORE,
        FREECOINS,
        LOADING,
        GAMEPLAY,
        PAUSED,
        SHOWAD,
        CareerModeRideComplete,
        LEVELCOMPLETE,
        CRASHED,
        LEVELOUTOFTIME,
        LEVELSKIP,
        LEVELNOTUNLOCKED,
        EPISODEUNLOCK,
        GAMEPLAYEXIT,
        VEHICLEUNLOCK,
        OUTOFCOINS,
        OUTOFCOINSWHEELUPGRADE,
        OUTOFCOINSHANDLINGUPGRADE,
        CONFIRMENGINEUPGRADE,
        CONFIRMBRAKESUPGRADE,
        CONFIRMTRANSMISSIONUPGRADE,
        CONFIRMSUSPENSIONUPGRADE,
        CONFIRMCOLORUPGRADE
    }

    public enum SoundState
    {
        BUTTONCLICKSOUND,
        LEVELSUCCESSSOUND,
        LEVELFAILSOUND,
        PICKaTHING,
        MUTESOUND,
        UNMUTESOUND
    }

    private const string MenuSceneName = "Plugins";
    private const float LoadingDelay = 1.0f;

    [Header("Popups")]
    public GameObject pauseMenuPrefab;
    public GameObject outOfCoinsPrefab;
    public GameObject upgradeConfirmationPrefab;
    public GameObject outOfTimePrefab;
    public GameObject skipLevelPrefab;
    public GameObject newEpisodeUnlockedPrefab;
    public GameObject purchaseNoticePrefab;

    public bool CPShown = false;

    private GameState currentState = GameState.MAINMENU;
    private GameState previousState = GameState.MAINMENU;

    private GameObject openPopup;
    private GameObject openPopupPrefab;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    #region States

    public GameState GetCurrentGameState()
    {
        return currentState;
    }

    public GameState GetPreviousGameState()
    {
        return previousState;
    }

    public void SetPreviousGameState(GameState state)
    {
        previousState = state;
    }

    public void ChangeState(GameState state)
    {
        previousState = currentState;
        currentState = state;

        RefreshPopup();

        switch (state)
        {
            case GameState.LOADING:
                // The restart path enters LOADING twice in a row; one load is enough.
                if (previousState != GameState.LOADING)
                {
                    StartCoroutine(SingeltonBase<MenuManager>.Instance.LoadScene(LoadingDelay));
                }
                break;

            case GameState.GAMEPLAYEXIT:
                Application.LoadLevel(MenuSceneName);
                ShowMenus();
                break;
        }
    }

    public void ChangeState(SoundState state)
    {
        SingeltonBase<SoundManager>.Instance.PlaySound(state);
    }

    public void ChangeState(SoundState sound, GameState state)
    {
        ChangeState(sound);
        ChangeState(state);
    }

    #endregion

    #region Popups

    private GameObject PopupPrefabOf(GameState state)
    {
        switch (state)
        {
            case GameState.PAUSED:
                return pauseMenuPrefab;

            case GameState.OUTOFCOINS:
            case GameState.OUTOFCOINSWHEELUPGRADE:
                return outOfCoinsPrefab;

            case GameState.VEHICLEUNLOCK:
            case GameState.OUTOFCOINSHANDLINGUPGRADE:
            case GameState.CONFIRMENGINEUPGRADE:
            case GameState.CONFIRMBRAKESUPGRADE:
            case GameState.CONFIRMTRANSMISSIONUPGRADE:
            case GameState.CONFIRMSUSPENSIONUPGRADE:
            case GameState.CONFIRMCOLORUPGRADE:
                return upgradeConfirmationPrefab;

            case GameState.LEVELOUTOFTIME:
                return outOfTimePrefab;

            case GameState.LEVELSKIP:
                return skipLevelPrefab;

            case GameState.EPISODEUNLOCK:
                return newEpisodeUnlockedPrefab;

            case GameState.LEVELNOTUNLOCKED:
                return purchaseNoticePrefab;

            default:
                return null;
        }
    }

    private void RefreshPopup()
    {
        GameObject prefab = PopupPrefabOf(currentState);
        if (prefab != null && openPopup != null && prefab == openPopupPrefab)
        {
            return;
        }

        ClosePopup();

        SubMenusManager subMenus = FindObjectOfType<SubMenusManager>();
        if (subMenus != null)
        {
            subMenus.background.SetActive(false);
        }

        if (prefab != null)
        {
            // Kept across scene loads so that a popup opened just before GAMEPLAYEXIT's load
            // survives it; it still goes when its state is left.
            openPopup = Instantiate(prefab) as GameObject;
            DontDestroyOnLoad(openPopup);
            openPopupPrefab = prefab;
        }
    }

    private void ClosePopup()
    {
        if (openPopup != null)
        {
            Destroy(openPopup);
        }
        openPopup = null;
        openPopupPrefab = null;
    }

    /// <summary>
    /// The menus stay loaded while the game is played, hidden; leaving the game shows them again.
    /// </summary>
    private void ShowMenus()
    {
        MenuHandler menuHandler = SingeltonBase<MenuHandler>.Instance;
        menuHandler.loadingScreen.SetActive(false);
        menuHandler.activateMenusPanel();
        menuHandler.updateHeader();
    }

    #endregion

    #region Store and cash

    /// <summary>
    /// Only a purchase the store reports as paid changes anything: a coin pack adds its cash, a
    /// special package is marked as bought.
    /// </summary>
    public void PurchasePackage(string productId)
    {
        if (!StoreBilling.Purchase(productId))
        {
            return;
        }

        switch (productId)
        {
            case "htd.coins1":
                SingeltonBase<PlayerData>.Instance.AddCoins(15000);
                break;
            case "htd.coins2":
                SingeltonBase<PlayerData>.Instance.AddCoins(35000);
                break;
            case "htd.coins3":
                SingeltonBase<PlayerData>.Instance.AddCoins(90000);
                break;
            case "htd.coins4":
                SingeltonBase<PlayerData>.Instance.AddCoins(250000);
                break;
            case "htd.coins5":
                SingeltonBase<PlayerData>.Instance.AddCoins(750000);
                break;
            case "htd.sp1":
                MarkSpecialPackageBought(0);
                break;
            case "htd.sp2":
                MarkSpecialPackageBought(1);
                break;
            case "htd.sp3":
                MarkSpecialPackageBought(2);
                break;
            case "htd.sp4":
                MarkSpecialPackageBought(3);
                break;
            case "htd.sp5":
                MarkSpecialPackageBought(4);
                break;
            default:
                Debug.LogError("GameManager: unknown product " + productId);
                return;
        }

        SingeltonBase<MenuHandler>.Instance.updateHeader();
    }

    private void MarkSpecialPackageBought(int index)
    {
        UserPrefs.specialPackagesBoughtArray[index] = true;
        UserPrefs.Save();
    }

    public void SubtractCoins(int coins)
    {
        SingeltonBase<PlayerData>.Instance.SubtractCoins(coins);
    }

    /// <summary>
    /// Gives the running level more seconds on the HUD's clock and revives the car that ran out of time.
    /// </summary>
    public void AddTime(float seconds)
    {
        SingeltonBase<SceneManagerScript>.Instance.hud.fuelTime.AddTime(seconds);
        SingeltonBase<SceneManagerScript>.Instance.currentVehicle.GetComponent<WheelControllerGenericNew>().Revive();
    }

    #endregion
}
