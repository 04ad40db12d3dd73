/*
 * Drives the license screen, which shows the player's name, license tier and avatar or selfie
 * across several copies of the license card, and handles renaming, camera capture, slide
 * animations and buying the next tier. Everything it displays or changes lives in the shared
 * PlayerData singleton, and changes are pushed back with RefreshStatus. updateLicense is the
 * central redraw: it runs on start, on each enable, on demand and after a purchase. Image flipping
 * is tracked by PlayerData.isAvatarInverted, which records whether the images are currently
 * rotated, so every rotation is paired with an update to that flag.
 */
using UnityEngine;
using UnityEngine.UI;


public class LicenseMenuEventListener : MonoBehaviour
{

    /// <summary>
    /// Used only to lock and unlock the header while a slide animation plays.
    /// </summary>
    public MenuHandler menuHandler;

    ////Upgrade UI
    public GameObject upgradeToProPopup;
    public GameObject upgardeToMasterPopup;

    //UI to Takephoto
    public PictureCapture TP;
    /// <summary>
    /// Assigned in the Inspector but not read by any method here.
    /// </summary>
    public Button TakePic1;
    /// <summary>
    /// Shown while the camera is running and hidden again once a photo is taken.
    /// </summary>
    public Button TakePhoto;

    ////License UI
    //Avatar
    public Button[] AvatarButtons;
    //Name & Avtar Image
    public Image[] playerImage;
    /// <summary>
    /// Indices 0 to 2 are read, so playerName, licenseType and nameInputField each need at least
    /// three entries.
    /// </summary>
    public Text[] playerName;
    public Text[] licenseType;
    public InputField[] nameInputField;
    //Animtion
    public Animator anim;

    /// <summary>
    /// Indexed by tier: 0 is Beginner, 1 is Pro and 2 is Master, and exactly one of them is left
    /// active.
    /// </summary>
    public GameObject[] OtherLicense;

    public GameObject[] LicenseCard;

    // Use this for initialization
    void Start()
    {
        // The Inspector value is replaced by the Animator on this same GameObject.
        anim = GetComponent<Animator>();

        // On first activation Unity runs OnEnable before Start, so the card is drawn twice. The
        // second pass does not flip images again, because the first pass has already synced
        // isAvatarInverted.
        updateLicense();

        // Each listener passes its own field, so whichever card the player edits becomes the new
        // name for all three cards.
        nameInputField[0].onEndEdit.AddListener(delegate { updatePlayerName(nameInputField[0]); });
        nameInputField[1].onEndEdit.AddListener(delegate { updatePlayerName(nameInputField[1]); });
        nameInputField[2].onEndEdit.AddListener(delegate { updatePlayerName(nameInputField[2]); });

    }

    void OnEnable()
    {
        updateLicense();
    }

    public void ManuallyUpdateLicense()
    {
        updateLicense();
    }

    /// <summary>
    /// Called when player clicks on any of the 6 avatar buttons
    /// </summary>
    public void OnClickChangeAvatar(int id)
    {

        // Ids outside the range of AvatarImages are ignored. playerImage must hold at least nine
        // entries.
        if (id >= 0 && id < SingeltonBase<PlayerData>.Instance.AvatarImages.Length)
        {
            for (int i = 0; i < 9; i++)
            {
                playerImage[i].sprite = SingeltonBase<PlayerData>.Instance.AvatarImages[id];
                // If the images are currently flipped, each one is rotated back while its sprite
                // is swapped, because preset avatars are shown unflipped.
                if (SingeltonBase<PlayerData>.Instance.isAvatarInverted)
                    playerImage[i].gameObject.transform.rotation *= Quaternion.Euler(180, -180, 0);
            }

            // The flag is cleared only after the loop, so that it stays set and all nine images
            // get rotated back.
            if (SingeltonBase<PlayerData>.Instance.isAvatarInverted)
                SingeltonBase<PlayerData>.Instance.isAvatarInverted = false;

            SingeltonBase<PlayerData>.Instance.currentAvatar = id;
            SingeltonBase<PlayerData>.Instance.RefreshStatus();
        }
    }

    /// <summary>
    /// Updates user license with name and avatar image anytime this menu is enabled
    /// </summary>
    public void updateLicense()
    {
        for (int i = 0; i < 3; i++)
        {
            // Every card shows the stored name. The input fields are filled only when that name
            // differs from the literal "Player", so the default name never ends up as editable
            // text.
            playerName[i].text = SingeltonBase<PlayerData>.Instance.name;

            if (playerName[i].text != "Player")
                nameInputField[i].text = playerName[i].text;
        }

        for (int i = 0; i < 3; i++)
        {
            licenseType[i].text = SingeltonBase<PlayerData>.Instance.currentLicense.ToString();
            licenseType[i].text = SingeltonBase<PlayerData>.Instance.currentLicense.ToString();
            licenseType[i].text = SingeltonBase<PlayerData>.Instance.currentLicense.ToString();
        }

        // The desired orientation is flipped only for a selfie whose isPicInverted flag is set,
        // and unflipped in every other case. An image is rotated only when the desired state
        // differs from the current state held in isAvatarInverted.
        for (int i = 0; i < 9; i++)
        {
            if (SingeltonBase<PlayerData>.Instance.currentAvatar != (int)TaxiDataTypes.CharacterAvatars.Player)
            {
                if (SingeltonBase<PlayerData>.Instance.isAvatarInverted)
                    playerImage[i].gameObject.transform.rotation *= Quaternion.Euler(180, -180, 0);
                playerImage[i].sprite = SingeltonBase<PlayerData>.Instance.AvatarImages[SingeltonBase<PlayerData>.Instance.currentAvatar];
            }
            else
            {
                // Builds a sprite from the full selfie texture with a centred pivot, on each image
                // and on every redraw.
                playerImage[i].sprite = Sprite.Create(SingeltonBase<PlayerData>.Instance.playerSelfie, new Rect(0, 0,
                    SingeltonBase<PlayerData>.Instance.playerSelfie.width, SingeltonBase<PlayerData>.Instance.playerSelfie.height), new Vector2(0.5f, 0.5f));



                if (SingeltonBase<PlayerData>.Instance.isPicInverted)
                {
                    if (!SingeltonBase<PlayerData>.Instance.isAvatarInverted)//if the images are not flipped currently
                    {
                        playerImage[i].gameObject.transform.rotation *= Quaternion.Euler(180, -180, 0);
                    }
                }
                else
                {
                    if (SingeltonBase<PlayerData>.Instance.isAvatarInverted)
                    {
                        playerImage[i].gameObject.transform.rotation *= Quaternion.Euler(180, -180, 0);
                    }
                }
            }
        }

        // Runs after the image loop on purpose: that loop reads isAvatarInverted as the state
        // before this redraw. Here the flag is set to the state just applied and saved only if it
        // changed. If this ran first, the mismatch checks above would see no difference and would
        // skip the rotation.
        if (SingeltonBase<PlayerData>.Instance.currentAvatar != (int)TaxiDataTypes.CharacterAvatars.Player)
        {
            if (SingeltonBase<PlayerData>.Instance.isAvatarInverted)
            {
                SingeltonBase<PlayerData>.Instance.isAvatarInverted = false;
                SingeltonBase<PlayerData>.Instance.RefreshStatus();
            }
        }
        else
        {
            if (SingeltonBase<PlayerData>.Instance.isPicInverted)
            {
                if (!SingeltonBase<PlayerData>.Instance.isAvatarInverted)
                {
                    SingeltonBase<PlayerData>.Instance.isAvatarInverted = true;
                    SingeltonBase<PlayerData>.Instance.RefreshStatus();
                }
            }
            else
            {
                if (SingeltonBase<PlayerData>.Instance.isAvatarInverted)
                {
                    SingeltonBase<PlayerData>.Instance.isAvatarInverted = false;
                    SingeltonBase<PlayerData>.Instance.RefreshStatus();
                }
            }
        }

        // Button i shows avatar image i, so AvatarButtons must not be longer than AvatarImages.
        for (int i = 0; i < AvatarButtons.Length; i++)
            AvatarButtons[i].GetComponent<Image>().sprite = SingeltonBase<PlayerData>.Instance.AvatarImages[i];

        // A tier other than these three leaves all of OtherLicense as it was.
        if (SingeltonBase<PlayerData>.Instance.currentLicense == TaxiDataTypes.LicenseTypes.Beginner)
        {
            calculatePointsToPro();
            OtherLicense[0].SetActive(true);
            OtherLicense[1].SetActive(false);
            OtherLicense[2].SetActive(false);

        }
        else if (SingeltonBase<PlayerData>.Instance.currentLicense == TaxiDataTypes.LicenseTypes.Pro)
        {
            calculatePointsToMaster();
            OtherLicense[0].SetActive(false);
            OtherLicense[1].SetActive(true);
            OtherLicense[2].SetActive(false);
        }
        else if (SingeltonBase<PlayerData>.Instance.currentLicense == TaxiDataTypes.LicenseTypes.Master)
        {
            OtherLicense[0].SetActive(false);
            OtherLicense[1].SetActive(false);
            OtherLicense[2].SetActive(true);
        }

    }

    /// <summary>
    /// This function is attached to each input field to re-assign the updated name
    /// </summary>
    private void updatePlayerName(InputField input)
    {
        // An empty entry leaves the stored name unchanged and only logs an error. A non-empty one
        // is copied to all three name labels and saved.
        if (input.text.Length > 0)
        {
            SingeltonBase<PlayerData>.Instance.name = input.text;
            for (int i = 0; i < 3; i++)
                playerName[i].text = input.text;
            SingeltonBase<PlayerData>.Instance.RefreshStatus();
        }
        else if (input.text.Length == 0)
        {
            Debug.LogError("Main Input Empty");
        }
    }

    public void HideMenu()
    {
        // Acts only while the game is in the license menu state, so calls made from other states
        // do nothing.
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.LICENSEMENU)
            SingeltonBase<MenuHandler>.Instance.SwitchPreviousMenu(GameManager.GameState.MAINMENU);
    }

    /// <summary>
    /// Attached to the animation play button instead of finding a way to connect it with the Animator script
    /// </summary>
    public void playSlideInAnimation()
    {
        // The header is locked during the slide. resetAnimator unlocks it one second later and
        // clears both bools, so the same slide can be triggered again.
        menuHandler.setHeaderInteractable(false);
        anim.SetBool("SlideIn", true);
        Invoke("resetAnimator", 1);
    }

    public void playSlideOutAnimation()
    {
        menuHandler.setHeaderInteractable(false);

        anim.SetBool("SlideOut", true);
        Invoke("resetAnimator", 1);
    }

    /// <summary>
    /// once the animation has been played we set the value back to false
    /// </summary>
    void resetAnimator()
    {
        menuHandler.setHeaderInteractable(true);
        anim.SetBool("SlideIn", false);
        anim.SetBool("SlideOut", false);
    }

    void calculatePointsToPro()
    {
    }

    void calculatePointsToMaster()
    {
    }

    /// <summary>
    /// Takes the photo and hides the take photo button
    /// </summary>
    public void OnClickTakePhoto()
    {
        // The button is hidden after capture and shown again by OnClickOpenCamera.
        TP.TakePhoto();
        TakePhoto.gameObject.SetActive(false);
    }

    public void OnClickOpenCamera()
    {

        TakePhoto.gameObject.SetActive(true);
        TP.StartCamera();
    }

    public void OnClickUpgradeLicense()
    {
        // A Master license has no higher tier, so this does nothing for it.
        switch (SingeltonBase<PlayerData>.Instance.currentLicense)
        {
            case TaxiDataTypes.LicenseTypes.Beginner:
                OnClickBuyUpgardeToPro();
                break;
            case TaxiDataTypes.LicenseTypes.Pro:
                OnClickBuyUpgardeToMaster();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Buy Pro License
    /// </summary>
    public void OnClickBuyUpgardeToPro()
    {
        int upgradeCost = PlayerData.proLicenseUpgradeCost;
        // Cash must be strictly greater than the cost. For example, a cost of 500 with exactly 500
        // cash sends the game to the OUTOFCOINS state. The popup closes in both cases.
        if (SingeltonBase<PlayerData>.Instance.playerStats.currentCash > upgradeCost)
        {
            // The tier is set before the coins are taken, and then licensePurchaseSuccessful
            // saves, redraws the card with the new tier's panel and logs an event such as
            // "LicenseUpgraded:Pro".
            SingeltonBase<PlayerData>.Instance.currentLicense = TaxiDataTypes.LicenseTypes.Pro;
            SingeltonBase<PlayerData>.Instance.SubtractCoins(PlayerData.proLicenseUpgradeCost);
            licensePurchaseSuccessful();
        }
        else
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.OUTOFCOINS);

        upgradeToProPopup.SetActive(false);
    }

    /// <summary>
    /// Buy Master License
    /// </summary>
    public void OnClickBuyUpgardeToMaster()
    {
        int upgradeCost = PlayerData.masterLicenseUpgradeCost;
        // Uses the same strict comparison as the Pro purchase, against the master cost.
        if (SingeltonBase<PlayerData>.Instance.playerStats.currentCash > upgradeCost)
        {
            SingeltonBase<PlayerData>.Instance.currentLicense = TaxiDataTypes.LicenseTypes.Master;
            SingeltonBase<PlayerData>.Instance.SubtractCoins(PlayerData.masterLicenseUpgradeCost);
            licensePurchaseSuccessful();
        }
        else
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.OUTOFCOINS);

        upgardeToMasterPopup.SetActive(false);
    }

    /// <summary>
    /// On confirmation of license purchase, All the new data updates are reflected and updated locally and on the server
    /// </summary>
    public void licensePurchaseSuccessful()
    {
        SingeltonBase<PlayerData>.Instance.RefreshStatus();
        updateLicense();
        SingeltonBase<GAManager>.Instance.LogDesignEvent("LicenseUpgraded:" + SingeltonBase<PlayerData>.Instance.currentLicense.ToString());
    }

    /// <summary>
    /// If player says no dont buy license. we just hide the buy license Popup
    /// </summary>
    public void OnClickDontBuyLicenseUpgrade()
    {
        // Both popups are hidden, whichever one was open.
        upgradeToProPopup.SetActive(false);
        upgardeToMasterPopup.SetActive(false);
    }

}
