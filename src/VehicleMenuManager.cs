/*
 * Drives the garage screen. It shows one vehicle model on a platform, steps through vehicles, buys
 * locked ones, buys and applies paint and rims, repairs damage and edits the number plate. Nearly
 * every action reads or writes the VehicleManager entry for UserPrefs.currentVehicle, calls that
 * entry's RefreshStatus and then redraws the UI. SetVehicleStatus is the shared redraw: it sets
 * the lock panels and stat sliders at once, then after a frame plus 0.3 seconds swaps the active
 * model and license panels. Purchases check PlayerData cash, then either deduct coins or set
 * CoinsNeeded and switch to an out-of-coins state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Wraps one garage model so that the vehicles array lines up by index with vehiclesDataArray.
/// </summary>
[Serializable]
public class MenuVehicle
{
    public GameObject vehicle;
}

/// <summary>
/// Garage screen. UserPrefs.currentVehicle is 1-based, so every data and model lookup uses
/// currentVehicle - 1. currentVehicleIndex is 0-based; RefreshStatus sets it to currentVehicle - 1
/// and Next/Previous keep it equal.
/// </summary>
public class VehicleMenuManager : MonoBehaviour
{
    /// <summary>
    /// Remembers the button last pressed, so the matching Yes handler knows what to buy. -1 means
    /// no choice has been made yet. These are static, so every instance shares them.
    /// </summary>
    public static int selectedColor = -1;
    private static int selectedWheel = -1;


    public Slider powerSlider;
    public Slider weightSlider;
    public Slider torqueSlider;
    public  GameObject[] goToDisableOnLockedVehicle;

    public  Text repairCostText;
    public  GameObject lowHealthPopup;
    public  GameObject healthPanel;
    public  Slider healthBar;
    /// <summary>
    /// Found by tag the first time it is needed. Data is read both through this field and through
    /// VehicleManager.Instance, so the tagged object and the singleton must be the same one.
    /// </summary>
    VehicleManager vehicleManager;
    public MenuHandler menuHandler;
    public GameObject vechicleSelectionCamera;
    public InputField regNumberInputField;
    public Animator anim;

    [Header("Vehicle Attributes")]
    private int currentVehicleIndex;
    public GameObject upgradesPanel;
    public GameObject platform;

    public GameObject paintPanel;
    public GameObject wheelPanel;
    public GameObject lockedButton;
    public GameObject lockedPanel;
    public Text priceLabel;
    public MenuVehicle[] vehicles;

    /// <summary>
    /// Resting local y of the platform, recorded in Start. Next and Previous drop the platform 60
    /// units below this value and tween it back up.
    /// </summary>
    private float posy;
    public GameObject unlockOnLicensePanel;
    public GameObject ColourUpGradePopup;
    public GameObject RimUpGradePopup;
    public Text RimUpGradePriceText;
    public Text ColourUpGradePriceText;

    /// <summary>
    /// Shortfall set just before switching to an out-of-coins state. Example: price 500 with cash
    /// 320 gives 180.
    /// </summary>
    public static int CoinsNeeded;

    public Image coloursButton;
    public Image wheelsButton;

    public Sprite coloursButtonOn;
    public Sprite coloursButtonOff;
    public Sprite wheelsButtonOn;
    public Sprite wheelsButtonOff;

    public Image[] coloursImage;
    public Image[] wheelsImage;
    public Sprite[] sprtWheelsOn;
    public Sprite[] sprtWheelsOff;
    public Sprite[] sprtColoursOn;
    public Sprite[] sprtColoursOff;
    public Text[] colourPrice;

    /// <summary>
    /// Unity runs OnEnable before Start on first activation. That is why RefreshStatus looks up the
    /// manager itself instead of relying on Start.
    /// </summary>
    void OnEnable()
    {
        RefreshStatus();
    }


    /// <summary>
    /// Syncs currentVehicleIndex from UserPrefs, highlights the saved colour and rim buttons and
    /// sets the lock panels. SetVehicleStatus then calls setLockedVehiclePanelStatus a second time
    /// and starts the delayed refresh.
    /// </summary>
    public void RefreshStatus()
    {
        if (!vehicleManager)
        {
            vehicleManager = GameObject.FindGameObjectWithTag("VehicleManager").GetComponent<VehicleManager>();
        }

        currentVehicleIndex = UserPrefs.currentVehicle - 1;
        ChangeColour(vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.currentColor);
        ChangeWheelRim(vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.currentWheel);
        setLockedVehiclePanelStatus();

        SetVehicleStatus();

    }

    void Start()
    {
        anim = GetComponent<Animator>();

        // Must be captured before NextVehicle or PreviousVehicle run, because both tween back to
        // this height.
        posy = platform.transform.localPosition.y;
        SetVehicleStatus();
        
        // The plate is committed only when editing ends, and input is capped at 7 characters.
        regNumberInputField.onEndEdit.AddListener((string a) => { updateNumberplateText(regNumberInputField); });
        regNumberInputField.characterLimit = 7;

        if (!vehicleManager)
        {
            vehicleManager = GameObject.FindGameObjectWithTag("VehicleManager").GetComponent<VehicleManager>();
        }
    }

    /// <summary>
    /// Requires health above zero. An unlocked vehicle has its saved colour and rim reapplied to
    /// the model before the game switches to LOADING. A locked vehicle goes to BuyVehicle instead,
    /// and zero health opens the low-health popup.
    /// </summary>
    public void Play()

    {
        if (vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].health > 0.0f)
        {

            if (VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].isLocked == false)
            {
                vehicles[UserPrefs.currentVehicle - 1].vehicle.GetComponent<GarageVehicleScript>().ChangeBodyColor(VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].vehicleBodyColors[VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.currentColor]);
                // WheelTextures is shared by all vehicles and is indexed only by the rim number.
                vehicles[UserPrefs.currentVehicle - 1].vehicle.GetComponent<GarageVehicleScript>().ChangeRimTexture(VehicleManager.Instance.WheelTextures[VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.currentWheel]);

                SingeltonBase<GAManager>.Instance.LogDesignEvent("VehicleSelectionMenu:Vehicle" + UserPrefs.currentVehicle + "Selected");
                SingeltonBase<MenuHandler>.Instance.SwitchNextMenu(GameManager.GameState.LOADING);
                
            }
            else
            {
                BuyVehicle();
            }
        }
        else
        {
            lowHealthPopup.SetActive(true);
        }
    }

    /// <summary>
    /// Acts only in the vehicle-selection state; a press in any other state does nothing.
    /// </summary>
    public void Back()
    {

        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.VEHICLESELECTIONMENU)
        {
            SingeltonBase<MenuHandler>.Instance.SwitchPreviousMenu(GameManager.GameState.MAINMENU);
        }
    }

    public void Shop()
    {

        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.STORE);
    }

    /// <summary>
    /// Switches to the FREECOINS state and also starts a rewarded video.
    /// </summary>
    public void FreeCoins()
    {

        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.FREECOINS);
        SingeltonBase<AdsManager>.Instance.ShowRewardedVideo();
    }

    /// <summary>
    /// Hides the current model, advances with wraparound and stores the 1-based choice. Example:
    /// with 4 models, index 3 wraps to 0 and currentVehicle becomes 1.
    /// </summary>
    public void NextVehicle()
    {

        vehicles[currentVehicleIndex].vehicle.SetActive(false);

        currentVehicleIndex = (currentVehicleIndex == vehicles.Length - 1) ? 0 : (currentVehicleIndex + 1);

        UserPrefs.currentVehicle = currentVehicleIndex + 1;

        vehicles[currentVehicleIndex].vehicle.SetActive(true);


        // The platform snaps 60 units down and tweens back to posy over 0.8 s with cubic ease-out,
        // so the new vehicle rises into place.
        platform.transform.localPosition = new Vector3(platform.transform.localPosition.x, (posy - 60f), platform.transform.localPosition.z);

        iTween.MoveTo(platform, iTween.Hash("y", posy, "time", 0.8f, "isLocal", true,
                                            "easeType", iTween.EaseType.easeOutCubic));



        // After its delay this also re-enables only the model at currentVehicleIndex and disables
        // the others.
        SetVehicleStatus();

    }

    public void PreviousVehicle()
    {

        vehicles[currentVehicleIndex].vehicle.SetActive(false);

        // Wraps the other way: index 0 goes to the last model. The rise takes 0.6 s here instead
        // of 0.8 s.
        currentVehicleIndex = (currentVehicleIndex == 0) ? (vehicles.Length - 1) : (currentVehicleIndex - 1);

        UserPrefs.currentVehicle = currentVehicleIndex + 1;

        vehicles[currentVehicleIndex].vehicle.SetActive(true);

        platform.transform.localPosition = new Vector3(platform.transform.localPosition.x, (posy - 60f), platform.transform.localPosition.z);

        iTween.MoveTo(platform, iTween.Hash("y", posy, "time", 0.6f, "isLocal", true,
                                            "easeType", iTween.EaseType.easeOutCubic));


        SetVehicleStatus();

    }

    /// <summary>
    /// Non-empty text is stored on the data entry, shown on the model's plate and passed to the
    /// entry's RefreshStatus. This happens only if the entry's registrationText is non-null. Empty
    /// input just logs an error and keeps the old plate.
    /// </summary>
    void updateNumberplateText(InputField input)
    {

        if (input.text.Length > 0 && VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].registrationText != null)
        {
            VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].registrationText = input.text;
            vehicles[UserPrefs.currentVehicle - 1].vehicle.GetComponent<GarageVehicleScript>().regNumberText.text = input.text;
            VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].RefreshStatus();

        }
        else if (input.text.Length == 0)
        {
            Debug.LogError("Main Input Empty");
        }
    }

    /// <summary>
    /// setLockedVehiclePanelStatus runs immediately. Both coroutines wait one frame plus 0.3 s
    /// before touching the models.
    /// </summary>
    void SetVehicleStatus()
    {
        StartCoroutine(SetVehicleUpgradesStatus());
        StartCoroutine(EnableSelectedCar());
        setLockedVehiclePanelStatus();
    }

    /// <summary>
    /// Activates only the model at currentVehicleIndex. If the stored registration is "Player", the
    /// input field is cleared instead of showing it.
    /// </summary>
    IEnumerator EnableSelectedCar()
    {

        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.3f);

        for (int i = 0; i < vehicles.Length; i++)
        {
            if (currentVehicleIndex == i)
            {
                vehicles[i].vehicle.SetActive(true);

                if (!VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].registrationText.Equals("Player"))
                {

                    regNumberInputField.text = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].registrationText;
                }
                else
                {
                    regNumberInputField.text = null;
                }


                if(vehicles [i].vehicle.GetComponent<GarageVehicleScript> ().regNumberText != null)
				vehicles[i].vehicle.GetComponent<GarageVehicleScript>().regNumberText.text = VehicleManager.Instance.vehiclesDataArray[i].registrationText;
            }

            else
            {

                vehicles[i].vehicle.SetActive(false);

            }
        }
    }

    /// <summary>
    /// Updates the stat sliders at once, then after the delay refreshes the model and chooses the
    /// lock panels by id. Ids 0–4 depend only on purchase, 5–6 need a Pro or Master license, and
    /// 7–8 need Master. Without the license, the lock button and panel are hidden and
    /// unlockOnLicensePanel is shown. Ids outside 0–8 leave the panels as they were. Example: id 6
    /// with a Pro license and still locked shows the lock button, the lock panel and the price.
    /// </summary>
    IEnumerator SetVehicleUpgradesStatus()
    {
        updateStats();

        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.3f);

        vehicles[UserPrefs.currentVehicle - 1].vehicle.GetComponent<GarageVehicleScript>().RefreshStatus(UserPrefs.currentVehicle - 1);
        if (vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].id >= 0 && vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].id < 5)
        {
            unlockOnLicensePanel.SetActive(false);
            switch (VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].isLocked)
            {
                case false:
                    lockedButton.SetActive(false);
                    lockedPanel.SetActive(false);
                    break;
                case true:
                    lockedButton.SetActive(true);
                    lockedPanel.SetActive(true);
                    priceLabel.text = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].price.ToString();
                    break;
            }

        } else if (vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].id == 5 || vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].id == 6)
        {
            if (SingeltonBase<PlayerData>.Instance.currentLicense == TaxiDataTypes.LicenseTypes.Master || SingeltonBase<PlayerData>.Instance.currentLicense == TaxiDataTypes.LicenseTypes.Pro)
            {
                unlockOnLicensePanel.SetActive(false);
                switch (VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].isLocked)
                {
                    case false:
                        lockedButton.SetActive(false);
                        lockedPanel.SetActive(false);
                        break;
                    case true:
                        lockedButton.SetActive(true);
                        lockedPanel.SetActive(true);
                        priceLabel.text = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].price.ToString();
                        break;
                }
            }
            else
            {
                lockedButton.SetActive(false);
                lockedPanel.SetActive(false);
                unlockOnLicensePanel.SetActive(true);
            }

        } else if (vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].id == 7 || vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].id == 8)
        {
            if (SingeltonBase<PlayerData>.Instance.currentLicense == TaxiDataTypes.LicenseTypes.Master)
            {
                unlockOnLicensePanel.SetActive(false);
                switch (VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].isLocked)
                {
                    case false:
                        lockedButton.SetActive(false);
                        lockedPanel.SetActive(false);
                        break;
                    case true:
                        lockedButton.SetActive(true);
                        lockedPanel.SetActive(true);
                        priceLabel.text = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].price.ToString();
                        break;
                }
            }
            else
            {
                lockedButton.SetActive(false);
                lockedPanel.SetActive(false);
                unlockOnLicensePanel.SetActive(true);
            }

        }
        updateVehicleHealthStatus();

    }

    /// <summary>
    /// Nothing is deducted here. With enough cash it sets the confirmation text and switches to
    /// VEHICLEUNLOCK; the deduction happens in VehiclePurchaseSuccessfull. Example: price 2000 with
    /// cash 1500 sets CoinsNeeded to 500 and switches to OUTOFCOINS.
    /// </summary>
    public void BuyVehicle()
    {
        int _vehiclePrice = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].price;
        if (SingeltonBase<PlayerData>.Instance.playerStats.currentCash >= _vehiclePrice)
        {

            Constants.POPUP_MESSAGE = "Do you want to unlock \n this Taxi for $ " + _vehiclePrice + "?";
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.VEHICLEUNLOCK);
        }
        else
        {
            CoinsNeeded = _vehiclePrice - SingeltonBase<PlayerData>.Instance.playerStats.currentCash;
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.OUTOFCOINS);
        }
    }

    /// <summary>
    /// Does not recheck cash. It deducts the price, clears isLocked, calls the entry's
    /// RefreshStatus, then redraws the lock panels, stats and model.
    /// </summary>
    public void VehiclePurchaseSuccessfull()
    {
        SingeltonBase<GAManager>.Instance.LogDesignEvent("VehicleSelectionMenu:Vehicle" + UserPrefs.currentVehicle + "Unlocked");
        int _price = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].price;
        SingeltonBase<PlayerData>.Instance.SubtractCoins(_price);
        if (menuHandler != null)
        {
            menuHandler.updateHeader();
        }

        VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].isLocked = false;

        VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].RefreshStatus();


        SetVehicleStatus();

    }

    #region RimsColour UpGrades

    /// <summary>
    /// An owned rim becomes current: the entry is refreshed, the event is logged, a click sound
    /// plays, and the button and model are updated. An unowned rim is previewed on the model and
    /// goes straight to the purchase attempt, without opening RimUpGradePopup.
    /// </summary>
    public void OnClickChangeRim(int rimNumber)
    {
        selectedWheel = rimNumber;
        if (VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.wheelUnlocked[rimNumber])
        {
            vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.currentWheel = rimNumber;
            vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].RefreshStatus();
            SingeltonBase<GAManager>.Instance.LogDesignEvent("VehicleUpgradeMenuListener:Rim:" + rimNumber);
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND);
            ChangeWheelRim(rimNumber);

            vehicles[UserPrefs.currentVehicle - 1].vehicle.GetComponent<GarageVehicleScript>().ChangeRimTexture(VehicleManager.Instance.WheelTextures[rimNumber]);

        }
        else
        {
            int rimPrice = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.wheelUnlockPrice[rimNumber];
            vehicles[UserPrefs.currentVehicle - 1].vehicle.GetComponent<GarageVehicleScript>().ChangeRimTexture(VehicleManager.Instance.WheelTextures[rimNumber]);
            OnClickRimUpGradeYesButton();
        }
    }

    public void OnClickRimUpGradeYesButton()
    {
        // Needs selectedWheel set by OnClickChangeRim. On success the price is deducted and the
        // rim is marked owned, then applied and saved; the lock markers, header and popup refresh
        // either way.
        int rimPrice = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.wheelUnlockPrice[selectedWheel];
        if (SingeltonBase<PlayerData>.Instance.playerStats.currentCash >= rimPrice)
        {
            Constants.POPUP_MESSAGE = "Upgrade wheel for $" + rimPrice + "?";
            SingeltonBase<PlayerData>.Instance.SubtractCoins(VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.wheelUnlockPrice[selectedWheel]);

            VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.wheelUnlocked[selectedWheel] = true;
            OnClickChangeRim(selectedWheel);
        }
        else
        {
            CoinsNeeded = rimPrice - SingeltonBase<PlayerData>.Instance.playerStats.currentCash;
            Constants.POPUP_MESSAGE = string.Format("You need {0} more coins to unlock. \n Buy more?", CoinsNeeded);

            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.OUTOFCOINSWHEELUPGRADE);
        }
        SetRims();
        menuHandler.updateHeader();
        RimUpGradePopup.SetActive(false);
    }

    public void OnClickRimUpGradeNoButton()
    {
        menuHandler.updateHeader();
        RimUpGradePopup.SetActive(false);
    }



    /// <summary>
    /// Lights the button at rimNumber and turns the others off. It covers
    /// TotalRimsTexturesPerVehicle (6) buttons, so wheelsImage and both sprite arrays need at least
    /// 6 entries. A number outside 0–5 leaves every button off.
    /// </summary>
    void ChangeWheelRim(int rimNumber)

    {
        ResetWheelRimStatus();
        for (int i = 0; i < VehicleManager.TotalRimsTexturesPerVehicle; i++)
        {
            if (i == rimNumber)
            {
                wheelsImage[i].sprite = sprtWheelsOn[i];
            }
            else
            {
                wheelsImage[i].sprite = sprtWheelsOff[i];
            }
        }
    }

    void ResetWheelRimStatus()
    {
        for (int i = 0; i < VehicleManager.TotalRimsTexturesPerVehicle; i++)
        {
            wheelsImage[i].sprite = sprtWheelsOff[i];
        }
    }

    /// <summary>
    /// Same flow as OnClickChangeRim, for paint. An owned colour becomes current and is applied
    /// from vehicleBodyColors. An unowned one is previewed, then the purchase is attempted at once.
    /// </summary>
    public void OnClickChangeColour(int colourNumber)
    {
        selectedColor = colourNumber;
        if (VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.colorUnlocked[colourNumber])
        {
            vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.currentColor = colourNumber;
            vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].RefreshStatus();
            SingeltonBase<GAManager>.Instance.LogDesignEvent("VehicleUpgradeMenuListener:Colour:" + colourNumber);
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND);
            ChangeColour(colourNumber);
            vehicles[UserPrefs.currentVehicle - 1].vehicle.GetComponent<GarageVehicleScript>().ChangeBodyColor(VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].vehicleBodyColors[colourNumber]);

        }
        else
        {
            int rimPrice = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.colorUnlockPrice[colourNumber];
            vehicles[UserPrefs.currentVehicle - 1].vehicle.GetComponent<GarageVehicleScript>().ChangeBodyColor(VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].vehicleBodyColors[colourNumber]);
            OnClickColourUpGradeYesButton();
        }
    }
    /// <summary>
    /// On success it deducts the colour price and marks the colour unlocked. It then re-enters
    /// OnClickChangeColour, which now takes the owned branch and applies the colour. On a shortfall
    /// it uses the same OUTOFCOINSWHEELUPGRADE state as rims. Either way the lock markers, header
    /// and popup refresh afterwards.
    /// </summary>
    public void OnClickColourUpGradeYesButton()
    {
        int rimPrice = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.colorUnlockPrice[selectedColor];
        if (SingeltonBase<PlayerData>.Instance.playerStats.currentCash >= rimPrice)
        {
            
            SingeltonBase<PlayerData>.Instance.SubtractCoins(VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.colorUnlockPrice[selectedColor]);
            VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.colorUnlocked[selectedColor] = true;
            OnClickChangeColour(selectedColor);
        }
        else
        {
            CoinsNeeded = rimPrice - SingeltonBase<PlayerData>.Instance.playerStats.currentCash;
            Constants.POPUP_MESSAGE = string.Format("You need  ${0} more to unlock. \n Buy more?", CoinsNeeded);

            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.OUTOFCOINSWHEELUPGRADE);
        }
        SetColors();
        menuHandler.updateHeader();
        ColourUpGradePopup.SetActive(false);
    }

    public void OnClickColourUpGradeNoButton()
    {
        ColourUpGradePopup.SetActive(false);
        menuHandler.updateHeader();
    }

    /// <summary>
    /// Covers TotalColorsPerVehicle (5) buttons, so coloursImage and both sprite arrays need at
    /// least 5 entries.
    /// </summary>
    void ChangeColour(int colourNumber)
    {
        ResetColourstatus();
        for (int i = 0; i < VehicleManager.TotalColorsPerVehicle; i++)
        {
            if (i == colourNumber)
            {
                coloursImage[i].sprite = sprtColoursOn[i];
            }
            else
            {
                coloursImage[i].sprite = sprtColoursOff[i];
            }

        }
    }

    void ResetColourstatus()
    {
        for (int i = 0; i < VehicleManager.TotalColorsPerVehicle; i++)
        {
            coloursImage[i].sprite = sprtColoursOff[i];
        }
    }


    #endregion

    /// <summary>
    /// The health panel shows only for an unlocked vehicle with health in [0, 1); at full health it
    /// is hidden. Example: health 0.4 sets the bar to 0.4 and shows the repair price.
    /// </summary>
    void updateVehicleHealthStatus()
    {
        if (vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].health < 1.0f && vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].health >= 0.0f && vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].isLocked == false)
        {
            healthBar.value = vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].health;
            repairCostText.text = "$" + vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].repairPrice.ToString();

            healthPanel.SetActive(true);
        }
        else
        {
            healthPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Requires enough cash and health below 1. Any failure, including a vehicle already at full
    /// health, switches to OUTOFCOINS. A repair always restores health to 1 for the vehicle's fixed
    /// repair price, however small the damage.
    /// </summary>
    public void OnClickRepair()
    {
        if (vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].repairPrice <= SingeltonBase<PlayerData>.Instance.playerStats.currentCash && vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].health < 1.0f)
        {
            SingeltonBase<PlayerData>.Instance.SubtractCoins(vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].repairPrice);
            vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].health = 1.0f;
            vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].RefreshStatus();
            updateVehicleHealthStatus();
        }
        else
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.OUTOFCOINS);
        }
    }

    /// <summary>
    /// Ignored on locked vehicles. Opens the paint panel, refreshes its lock markers and swaps the
    /// tab sprites. OnClickWheelRimButton mirrors this for rims.
    /// </summary>
    public void OnClickColourButton()
    {
        if (!vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].isLocked)
        {
            paintPanel.SetActive(true);
            SetColors();
            wheelPanel.SetActive(false);
            coloursButton.sprite = coloursButtonOn;
            wheelsButton.sprite = wheelsButtonOff;
        }
    }

    public void OnClickWheelRimButton()
    {
        if (!vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].isLocked)
        {
            wheelPanel.SetActive(true);
            SetRims();
            paintPanel.SetActive(false);
            coloursButton.sprite = coloursButtonOff;
            wheelsButton.sprite = wheelsButtonOn;
        }
    }

    /// <summary>
    /// A locked vehicle hides the upgrade panels, the health panel and the extra objects. An
    /// unlocked one opens the paint tab by default, updates health and shows the extra objects,
    /// except in TAPJOY mode.
    /// </summary>
    public void setLockedVehiclePanelStatus()
    {

        if (vehicleManager.vehiclesDataArray[UserPrefs.currentVehicle - 1].isLocked)
        {
            paintPanel.SetActive(false);
            wheelPanel.SetActive(false);
            coloursButton.sprite = coloursButtonOff;
            wheelsButton.sprite = wheelsButtonOff;
            healthPanel.SetActive(false);

            foreach (var go in goToDisableOnLockedVehicle)
            {
                go.SetActive(false);
            }
        }
        else
        {
            paintPanel.SetActive(true);
            SetColors();
            wheelPanel.SetActive(false);
            coloursButton.sprite = coloursButtonOn;
            wheelsButton.sprite = wheelsButtonOff;

            updateVehicleHealthStatus();

            // Showing the extra pannel
            if (Constants.GameMode != Constants.GAME_MODE.TAPJOY)
            {
                foreach (var go in goToDisableOnLockedVehicle)
                {
                    go.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Child 0 of each button is its lock overlay, shown with the price while the colour is not
    /// unlocked. colorUnlocked, colorUnlockPrice and colourPrice need at least as many entries as
    /// coloursImage.
    /// </summary>
    private void SetColors()
    {
        for (int i = 0; i < coloursImage.Length; i++)
        {
            if (VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.colorUnlocked[i])
            {
                coloursImage[i].transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                coloursImage[i].transform.GetChild(0).gameObject.SetActive(true);
                colourPrice[i].text = "$" + VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.colorUnlockPrice[i];
            }
        }
    }
    /// <summary>
    /// Same overlay logic as SetColors, without a price label; wheelUnlocked needs at least as many
    /// entries as wheelsImage.
    /// </summary>
    private void SetRims()
    {
        for (int i = 0; i < wheelsImage.Length; i++)
        {
            if (VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].upgradesData.wheelUnlocked[i])
            {
                wheelsImage[i].transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                wheelsImage[i].transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Navigates and plays the click sound (if sound is on) only in the vehicle-selection state.
    /// The header refreshes either way. onClickInAppButton follows the same pattern.
    /// </summary>
    public void onClickFreeCashButton()
    {
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.VEHICLESELECTIONMENU)
        {
            SingeltonBase<GAManager>.Instance.LogDesignEvent("VehicleMenu:FreeCash");
            SingeltonBase<MenuHandler>.Instance.SwitchNextMenu(GameManager.GameState.FREECASHMENU);
            if (UserPrefs.isSound)
            {
                SingeltonBase<SoundManager>.Instance.gamePlayEffectsSource.PlayOneShot(SingeltonBase<SoundManager>.Instance.buttonClickSound);
            }

        }
        SingeltonBase<MenuHandler>.Instance.updateHeader();
    }
    public void onClickInAppButton()
    {
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.VEHICLESELECTIONMENU)
        {
            SingeltonBase<GAManager>.Instance.LogDesignEvent("VehicleMenu:InApp");
            SingeltonBase<MenuHandler>.Instance.SwitchNextMenu(GameManager.GameState.INAPPMENU);
            if (UserPrefs.isSound)
            {
                SingeltonBase<SoundManager>.Instance.gamePlayEffectsSource.PlayOneShot(SingeltonBase<SoundManager>.Instance.buttonClickSound);
            }

        }
        SingeltonBase<MenuHandler>.Instance.updateHeader();
    }

    /// <summary>
    /// Header buttons are disabled while the one-second slide plays. After 1 s resetAnimator clears
    /// both flags and re-enables the header, and HideCP runs at the same moment.
    /// </summary>
    public void playSlideInAnimation()
    {
        menuHandler.setHeaderInteractable(false);
        anim.SetBool("SlideIn", true);
        Invoke("resetAnimator", 1f);
        Invoke("HideCP", 1);
    }

    public void playSlideOutAnimation()
    {
        menuHandler.setHeaderInteractable(false);
        anim.SetBool("SlideOut", true);
        Invoke("resetAnimator", 1f);
    }


    void resetAnimator()
    {
        menuHandler.setHeaderInteractable(true);
        anim.SetBool("SlideIn", false);
        anim.SetBool("SlideOut", false);
    }
    /// <summary>
    /// Hides the ad overlay except when the game is back at the main menu.
    /// </summary>
    void HideCP()
    {
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.MAINMENU)
        {
            SingeltonBase<AdsManager>.Instance.HideOverallCP();
        }
    }

    /// <summary>
    /// The sliders take the raw stat values, so each slider's range must match the scale of those
    /// stats.
    /// </summary>
    void updateStats()
    {
        powerSlider.value = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].engineStats;
        weightSlider.value = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].weightStats;
        torqueSlider.value = VehicleManager.Instance.vehiclesDataArray[UserPrefs.currentVehicle - 1].torqueStats;
    }

}
