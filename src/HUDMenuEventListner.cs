/*
 * Runs the driving HUD for one player car. Button presses, tilt and the steering wheel become
 * input values on the target car controller and shared static flags. Gear, engine, indicator,
 * hazard and traffic-signal state are shown by switching pairs of on and off objects, and short
 * popups are timed with coroutines and Invoke. OnEnable hooks the signal and license callbacks and
 * picks the control scheme, then Start clears the static input state, fills the mode labels and
 * decides whether the tutorial runs first. Update and FixedUpdate then read and write the target
 * each frame and skip all work while target is null.
 */
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using P31RestKit;
public class HUDMenuEventListner : MonoBehaviour
{
    public Image PassengerReaction;
    public Image ConfusedPassenger;
    public Image AngryPassenger;
    public Image SmilingPassenger;

    public GameObject tutorialPanel;
    public GameObject BottomPanel;
    public GameObject careerModeObjectivePopup;
    public GameObject DialogueBox;
    public Image MalePassengerImage;
    public Image FemalePassengerImage;
    public Image DriverImage;
    public Image DialogueBoxImage;
    public Text DialogueBoxText;
    public static float SpeedMultiplier = 2.6f;
    public GameObject gearBox;
    public GameObject licenseUpgradedPopup;
    public GameObject missionObectiveButton;
    public GameObject missionObjectivePopup;
    public GameObject rideCompletePopup;
    public Text rideCompleteXP;
    public Text rideCompleteCash;
    public Text rideCompletePenalty;
    public Text missionObjectiveText;
    public static bool isTutorialShown = true;
    public GameObject[] tutorialObjects;

    #region "Delegates"
    /// <summary>
    /// Callback shape for the traffic-signal display: status false means no signal is near, and
    /// lightColor is only tested with Contains for "Red" or "Green", so any other text counts as
    /// neither.
    /// </summary>
    public delegate void NearToSignalEvent(bool status, string lightColor);
    #endregion

    #region "Members"
    /// <summary>
    /// Shared message text that ded_xp and inc_xp copy into the XP label, so callers set it before
    /// calling either of them. Being static, it keeps its value across instances and scenes.
    /// </summary>
    public static string msg = string.Empty;
    /// <summary>
    /// Step size per FixedUpdate for the touch steering ramp and the accelerate accumulator. At
    /// 0.01, steering from 0 to full lock of -1 takes 100 physics steps.
    /// </summary>
    private float factor = .01f;
    private int hits;
    public GameObject respawnBtn;
    public RCC_Camera rccCamera;
    public Fuel_Time fuelTime;
    public RCC_CarControllerV3 target;
    private bool isBraking = false;
    public RCC_UISteeringWheelController steeringWheel;
    /// <summary>
    /// Cycles between 1 and 2. 1 is drive with the drive button shown, and 2 is reverse with
    /// ChangeGear(-1).
    /// </summary>
    private int gearposition = 1;
    /// <summary>
    /// Cycles between 1 and 2. 2 means KillEngine was called and the engine-on button is visible,
    /// and 1 means StartEngine and the off button is visible.
    /// </summary>
    private int engineposition = 1;
    /// <summary>
    /// Static input flags set by the button handlers and read in FixedUpdate. Statics outlive a
    /// scene reload, which is why Start clears them.
    /// </summary>
    public static bool isReverse = false;
    public static bool isAccel = false;
    public static bool isLeft = false;
    public static bool isRight = false;
    public static bool isBrakePressed = false;
    public static bool leftindi = false;
    public static bool rightindi = false;
    public static bool hazard = false;
    public static bool isReset = false;
    private bool isTutorialPresent = false;
    private bool isBackDrive = false;
    private bool soundChanged = false;
    private bool hazardBlinkOn = false;
    private bool lefton = false;
    private bool righton = false;
    private bool invalidindi = false;
    private int index = 0;
    /// <summary>
    /// Steering value built in FixedUpdate, in the range -1 to 1: ramped in touch mode and taken
    /// straight from tilt in tilt mode.
    /// </summary>
    public static float steerPressedTime = 0;
    /// <summary>
    /// Grows by factor each physics step while accelerate is held, and drops to 0 on release or
    /// while braking.
    /// </summary>
    public static float accelPressedTime = 0;
    public static float reversePressedTime = 0;
    public static float brakePressedTime = 0;

    public float time;
    private bool startTimer = false;
    private bool isHazardOn;
    private bool isIndicatorLeftOn;
    private bool isIndicatorRightOn;

    /// <summary>
    /// Tween components taken from the off buttons in Start. The indicator click handlers use them,
    /// so those clicks need Start to have run first.
    /// </summary>
    public static TweenScale leftindiTween;
    public static TweenScale rightindiTween;
    public static TweenScale engineTween;

    public UIWidget msgPanel;
    public Text timerLabel;
    public Text violationLabel;
    public Text crashesLable;
    public Text passengersLabel;
    public Text cashEarnedLable;
    public Text speedLabel;
    public Text speedTypeLbl;
    public UILabel MinusXPLbl;
    public UILabel PlusXPLbl;

    public GameObject timerGo;
    public GameObject violationGo;
    public GameObject crashesGo;
    public GameObject passengersGo;
    public GameObject cashEarnedGo;

    public GameObject btnleftIndiOn;
    public GameObject btnleftIndiOff;
    public GameObject btnrightIndiOn;
    public GameObject btnrightIndiOff;
    public GameObject btnHazardON;
    public GameObject btnHazardOFF;
    public GameObject btnengineOn;
    public GameObject btnengineOff;
    public GameObject btnGearDrive;
    public GameObject btnGearReverse;
    public GameObject btnhazardOn;
    public GameObject btnhazardOff;

    //New Tutorial Labels
    public UIWidget TutorialContainer;
    public GameObject startTutorial;
    private UILabel currentTutorialLabel;
    /// <summary>
    /// One-based position in TutorialLabels. It also works as the index of the next label to show,
    /// because the label at index 0 is the one shown first.
    /// </summary>
    private int currentTutorialLabelNo = 1;
    public UILabel[] TutorialLabels;
    public GameObject ShowTutorialButtons;
    public GameObject CloseTutorialButton;
    public GameObject[] objectsToDisableOnTutorial;

    public Text heightLbl;
    public Text distanceLbl;
    /// <summary>
    /// Camera preset number passed to ChangeCameraAngles, kept in the range 1 to 6.
    /// </summary>
    private int cameraAngle = 1;
    public Canvas _controls;
    public GameObject mapGO;
    /// <summary>
    /// Assigned a fresh delegate in OnEnable and emptied in OnDisable. Callers invoke it with
    /// whether a signal is near and that signal's colour name.
    /// </summary>
    public NearToSignalEvent NearToSignal;
    public GameObject nearSignalObject;
    public GameObject greenSignalOn;
    public GameObject greenSignalOff;
    public GameObject redSignalOn;
    public GameObject redSignalOff;
    public Transform rpmNeedle;
    /// <summary>
    /// Needle angle in degrees, derived from engine RPM in Update.
    /// </summary>
    private float RPMNeedleRotation;
    public GameObject titlControls;
    public GameObject touchControls;
    public GameObject steerControls;
    /// <summary>
    /// Cached on the first Update that finds a target, and only used as a sign that the cache has
    /// been filled.
    /// </summary>
    private Rigidbody targetRB;
    public Camera mapCamera;

    public GameObject forwardButton;
    public GameObject redLightViolation;
    #endregion


    /// <summary>
    /// Assigning with = rather than += replaces any handlers already on NearToSignal and on the
    /// license event, so only this HUD's handlers stay attached.
    /// </summary>
    public void OnEnable()
    {
        NearToSignal = new NearToSignalEvent(RefreshTrafficSignalsOnHud);
        SingeltonBase<PlayerData>.Instance.liceseUpgradeEvent = new PlayerData.LicenseUpgradeEvent(LicenseUpgradeListener);
        UpdateSpeedType();
        UpdateGearPosition();
        UpdateEnginePosition();
        // Invoke runs on scaled time, so a timeScale of 0 holds the camera labels back until time
        // runs again.
        Invoke("UpdateCamValues", 3.0f);

        // Copies the stored hit count at the moment the HUD is enabled, so later changes in
        // UserPrefs are not picked up.
        hits = UserPrefs.hits;
        changecontrols();
        _controls.gameObject.SetActive(true);
        if (mapGO)
        {
            mapGO.SetActive(true);
        }
        _controls.enabled = true;
    }

    /// <summary>
    /// Shows the current third-person camera height and distance. Concatenating with string.Empty
    /// turns the floats into text.
    /// </summary>
    private void UpdateCamValues()
    {
        heightLbl.text = string.Empty + SingeltonBase<SceneManagerScript>.Instance.rccCamera.TPSHeight;
        distanceLbl.text = string.Empty + SingeltonBase<SceneManagerScript>.Instance.rccCamera.TPSDistance;
    }
    /// <summary>
    /// Removing the only handler OnEnable added leaves NearToSignal null. Callers that invoke it
    /// while the HUD is disabled must check for null first.
    /// </summary>
    public void OnDisable()
    {
        NearToSignal -= RefreshTrafficSignalsOnHud;
        SingeltonBase<PlayerData>.Instance.liceseUpgradeEvent -= LicenseUpgradeListener;
        // Applies the control scheme again before the canvas and map are hidden.
        changecontrols();
        _controls.gameObject.SetActive(false); 
        if (mapGO)
        {
            mapGO.SetActive(false);
        }
        _controls.enabled = false;
    }

    //Speed Metric
    private void UpdateSpeedType()
    {

        // Only the KMpH and MpH values are handled. Any other metric leaves both the label and the
        // car units as they were.
        if (SingeltonBase<PlayerData>.Instance.speedMetric == TaxiDataTypes.SpeedMetricsValue.KMpH)
        {
            speedTypeLbl.text = "KMH";
            RCC_Settings.Instance.units = RCC_Settings.Units.KMH;
        }
        else if (SingeltonBase<PlayerData>.Instance.speedMetric == TaxiDataTypes.SpeedMetricsValue.MpH)
        {
            speedTypeLbl.text = "MPH";
            RCC_Settings.Instance.units = RCC_Settings.Units.MPH;
        }
    }


    //License Upgrade Call Back
    private void LicenseUpgradeListener()
    {
        // Logs the new license as a design event, shows the popup and hides it after 3 seconds.
        // Invoke finds removePopup by its name string, so renaming that method stops the popup
        // from closing.
        SingeltonBase<GAManager>.Instance.LogDesignEvent("LicenseUpgraded:" + SingeltonBase<PlayerData>.Instance.currentLicense.ToString());
        licenseUpgradedPopup.SetActive(true);
        Invoke("removePopup", 3.0f);
    }
    private void removePopup()
    {
        licenseUpgradedPopup.SetActive(false);
    }
    /// <summary>
    /// With status false the indicator is always hidden. When the indicator is already showing, red
    /// lights the red lamp and green lights the green lamp. When it is hidden, only red brings it
    /// up. For example, near a green light with the panel hidden it stays hidden; when the light
    /// turns red the red lamp shows; when it goes green again the lamps swap while the panel stays
    /// up.
    /// </summary>
    private void RefreshTrafficSignalsOnHud(bool status, string lightColor)
    {
        if (status == false)
        {
            nearSignalObject.SetActive(false);
        }
        else
        {
            // A colour that is neither red nor green leaves the lamps unchanged here.
            if (nearSignalObject.activeInHierarchy == true && status == true)
            {
                if (lightColor.Contains("Red"))
                {
                    redSignalOn.SetActive(true);
                    redSignalOff.SetActive(false);
                    greenSignalOn.SetActive(false);
                    greenSignalOff.SetActive(true);
                    nearSignalObject.SetActive(true);
                }
                else if (lightColor.Contains("Green"))
                {
                    greenSignalOn.SetActive(true);
                    greenSignalOff.SetActive(false);
                    redSignalOn.SetActive(false);
                    redSignalOff.SetActive(true);
                }
            }
            else
            {
                if (lightColor.Contains("Red"))
                {
                    redSignalOn.SetActive(true);
                    redSignalOff.SetActive(false);
                    greenSignalOn.SetActive(false);
                    greenSignalOff.SetActive(true);
                    nearSignalObject.SetActive(true);
                }
                else
                {
                    // A non-red colour, green included, keeps the panel hidden until a red light
                    // has shown it.
                    nearSignalObject.SetActive(false);
                }
            }
        }
    }
    //Enabling the HUD and the MiniMap
    void enableControls()
    {
        _controls.gameObject.SetActive(true);
        if (mapGO)
        {
            mapGO.SetActive(true);
        }
        _controls.enabled = true;
    }

    /// <summary>
    /// Clears the static input state first, because statics keep the values left by a previous
    /// scene.
    /// </summary>
    void Start()
    {
        startTimer = false;
        isBrakePressed = false;
        isReverse = false;
        isAccel = false;
        isLeft = false;
        isRight = false;

        steerPressedTime = 0;
        accelPressedTime = 0;
        brakePressedTime = 0;

        // Registers this HUD object with the sub-menu manager.
        SingeltonBase<SubMenusManager>.Instance.SetHud(gameObject);
        changecontrols();

        // The tween handles come from the off buttons, which are the ones visible while an
        // indicator is off.
        leftindiTween = btnleftIndiOff.GetComponent<TweenScale>();
        rightindiTween = btnrightIndiOff.GetComponent<TweenScale>();
        engineTween = btnengineOff.GetComponent<TweenScale>();

        ini_bttns();
        activateLabels();

        // Indexes the unlock array with currentEpisode - 1, so currentEpisode must be at least 1
        // and within the array. The signal message is queued only when that entry equals 4 and the
        // mode is not a bonus ride.
        if (Constants.GameMode != Constants.GAME_MODE.BONUSRIDE && UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1] == 4)
        {
            StartCoroutine(signal_Tutorial());
        }
        if (Constants.GameMode == Constants.GAME_MODE.MISSIONS && UserPrefs.isTutorialShown)
        {
            missionObectiveButton.SetActive(true);
        }
        else
        {
            missionObectiveButton.SetActive(false);
        }
        // The career objective popup shows once per PlayerData lifetime, because the flag is set
        // as soon as the popup is shown.
        if (SingeltonBase<PlayerData>.Instance.isCareerModeObjectiveShown == false && Constants.GameMode == Constants.GAME_MODE.CAREER && UserPrefs.isTutorialShown)
        {
            careerModeObjectivePopup.SetActive(true);
            SingeltonBase<PlayerData>.Instance.isCareerModeObjectiveShown = true;
        }

        // On the first run, gameplay objects are hidden behind the tutorial panel. The shown flag
        // is saved right away, so the next Start skips the tutorial even if this one is never
        // finished.
        if (UserPrefs.isTutorialShown == false)
        {
            foreach (GameObject _object in objectsToDisableOnTutorial)
            {
                _object.SetActive(false);
            }
            tutorialPanel.SetActive(true);
            UserPrefs.isTutorialShown = true;
        }
        else
        {
            tutorialPanel.SetActive(false);
        }
        // The HUD canvas stays disabled until getReady turns it on 2 seconds later.
        StartCoroutine(getReady());
    }

    /// <summary>
    /// In career mode the objective popup is opened only if it has not been shown, and the flag is
    /// left unchanged here. In missions mode the objective popup always opens, and other modes do
    /// nothing.
    /// </summary>
    public void OnClickLastTutorialPopup()
    {
        if (Constants.GameMode == Constants.GAME_MODE.CAREER)
        {
            if (SingeltonBase<PlayerData>.Instance.isCareerModeObjectiveShown == false)
            {
                careerModeObjectivePopup.SetActive(true);
            }
        }
        else if (Constants.GameMode == Constants.GAME_MODE.MISSIONS)
        {
            missionObjectivePopup.SetActive(true);
        }
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// The first frame that has a target only caches its Rigidbody and returns, so steering starts
    /// one frame later.
    /// </summary>
    void Update()
    {
        if (target == null)
            return;

        if (!targetRB)
        {
            targetRB = target.GetComponent<Rigidbody>();
            return;
        }

        // Steer and tilt modes overwrite steerInput every frame. Touch mode gets steerInput from
        // the left and right button handlers instead.
        if (UserPrefs.accelerometerFactor == (int)Constants.ACCELEROMETER_STATE.STEER)
        {
            target.steerInput = steeringWheel.GetSteeringWheelInput();
        }
        else if (UserPrefs.accelerometerFactor == (int)Constants.ACCELEROMETER_STATE.TILT)
        {
            target.steerInput = Input.acceleration.x * RCC_Settings.instance.gyroSensitivity;
        }
        if (rpmNeedle)
        {
            // One degree for every 60 RPM. At 3000 RPM the needle's z angle is set to -50 degrees,
            // while x and y are kept.
            RPMNeedleRotation = target.engineRPM / 60f;
            rpmNeedle.transform.eulerAngles = new Vector3(rpmNeedle.transform.eulerAngles.x, rpmNeedle.transform.eulerAngles.y, -RPMNeedleRotation);
        }

        // Whenever the car's indicators are off, all three button pairs are forced to their off
        // look each frame. This keeps them in step when a steering release turns the indicators
        // off.
        if (target.indicatorsOn == RCC_CarControllerV3.IndicatorsOn.Off)
        {
            btnleftIndiOn.SetActive(false);
            btnleftIndiOff.SetActive(true);
            btnrightIndiOn.SetActive(false);
            btnrightIndiOff.SetActive(true);
            btnHazardON.SetActive(false);
            btnHazardOFF.SetActive(true);
        }
    }



    /// <summary>
    /// Shows speed truncated to a whole number, so 59.9 displays as 59.
    /// </summary>
    void FixedUpdate()
    {
        if (target == null)
            return;
        speedLabel.text = ((int)target.speed).ToString();
        if (UserPrefs.accelerometerFactor == (int)Constants.ACCELEROMETER_STATE.TOUCH)
        {
            // Pressing left while steering points right moves 0.02 and then 0.01 per step, 0.03 in
            // all, until the value crosses zero, and 0.01 after that. From 0.5 it takes about 17
            // steps to reach 0.
            if (isLeft)
            {
                if (steerPressedTime > 0)
                {
                    steerPressedTime = Mathf.MoveTowards(steerPressedTime, -1f, 2 * factor);
                }
                steerPressedTime = Mathf.MoveTowards(steerPressedTime, -1f, factor);

            }
            else if (isRight)
            {
                if (steerPressedTime < 0)
                {
                    steerPressedTime = Mathf.MoveTowards(steerPressedTime, 1f, 2 * factor);
                }
                steerPressedTime = Mathf.MoveTowards(steerPressedTime, 1f, factor);
            }
            else
            {
                // With neither side held, the value returns to centre at 0.02 per step, so full
                // lock of -1 recentres in 50 steps.
                steerPressedTime = Mathf.MoveTowards(steerPressedTime, 0f, 2 * factor);

            }

        }

        if (UserPrefs.accelerometerFactor == (int)Constants.ACCELEROMETER_STATE.TILT)
        {
            // Dead zone: tilt with an x reading between -0.2 and 0.2 gives 0. Beyond that the
            // value is x times 1.5, so a reading of 0.3 gives 0.45.
            if ((Input.acceleration.x * 2 < -.4) || (Input.acceleration.x * 2 > .4))
            {
                steerPressedTime = Input.acceleration.x * 1.5f;
            }
            else
            {
                steerPressedTime = 0;
            }
        }
        // While accelerate is held the accumulator grows by 0.01 per physics step.
        // reversePressedTime is set to 0 on every step whatever the input.
        if (isAccel == true)
        {
            accelPressedTime = factor + accelPressedTime;
            reversePressedTime = 0;
        }
        else
        {
            accelPressedTime = 0;
            reversePressedTime = 0;
        }

        // Checked after the accelerate step, so holding brake and accelerate together leaves both
        // accumulators at 0.
        if (isBrakePressed == true)
        {
            accelPressedTime = 0;
            reversePressedTime = 0;
        }


    }
    //DriveReady
    IEnumerator getReady()
    {
        yield return new WaitForSeconds(2f);
        GetComponent<Canvas>().enabled = true;
        yield return null;
    }

    //Setting Engine On/OFF State
    private void UpdateEnginePosition()
    {
        if (engineposition == 2)
        {
            btnengineOff.SetActive(false);
            btnengineOn.SetActive(true);
        }
        else
        {
            btnengineOff.SetActive(true);
            btnengineOn.SetActive(false);
        }
    }


    //Events
    //Controlling Engine On/OFF State
    public void onClickEngine()
    {
        engineposition++;
        if (engineposition > 2) { engineposition = 1; }
        if (engineposition == 2)
        {
            btnengineOff.SetActive(false);
            btnengineOn.SetActive(true);
            target.KillEngine();
        }
        else
        {
            btnengineOff.SetActive(true);
            btnengineOn.SetActive(false);
            target.StartEngine();
        }
    }

    /// <summary>
    /// Starts the horn sound. onReleaseHorn stops it, so both must be wired to the press and
    /// release of the same button.
    /// </summary>
    public void onClickHorn()
    {
        SingeltonBase<SoundManager>.Instance.CarHorn(true);
    }

    public void onReleaseHorn()
    {
        SingeltonBase<SoundManager>.Instance.CarHorn(false);
    }
    //Controlling Hazard State
    public void onClickHazard()
    {
        WheelControllerGenericNew.curStatus.isHazard = !WheelControllerGenericNew.curStatus.isHazard;
        btnhazardOn.SetActive(WheelControllerGenericNew.curStatus.isHazard);
        btnhazardOff.SetActive(!WheelControllerGenericNew.curStatus.isHazard);

        hazard = WheelControllerGenericNew.curStatus.isHazard;

        if (leftindi == true)
        {
            leftindi = !leftindi;
            btnleftIndiOn.SetActive(leftindi);
            btnleftIndiOff.SetActive(!leftindi);
        }
        if (rightindi == true)
        {
            rightindi = !rightindi;
            btnrightIndiOn.SetActive(rightindi);
            btnrightIndiOff.SetActive(!rightindi);

        }
        btnHazardON.SetActive(hazard);
        btnHazardOFF.SetActive(!hazard);
    }

    //Controlling LeftIndicator State
    public void onClickLeftIndi()
    {

        if (leftindiTween.enabled)
        {
            leftindiTween.ResetToBeginning();
            leftindiTween.enabled = false;
        }

        // Turning on stores -1 in both indi and lastIndi. Turning off sets only indi to 0, so
        // lastIndi keeps the last direction used.
        if (leftindi == false)
        {
            WheelControllerGenericNew.curStatus.indi = -1;
            WheelControllerGenericNew.curStatus.lastIndi = -1;
        }
        else
        {
            WheelControllerGenericNew.curStatus.indi = 0;
        }

        leftindi = !leftindi;

        if (rightindi == true)
        {
            rightindi = !rightindi;
            btnrightIndiOn.SetActive(rightindi);
            btnrightIndiOff.SetActive(!rightindi);

        }
        // Only the static hazard flag and the btnHazardON/OFF pair are cleared here, and
        // curStatus.isHazard keeps its value.
        if (hazard == true)
        {
            hazard = !hazard;
            btnHazardON.SetActive(hazard);
            btnHazardOFF.SetActive(!hazard);

        }
        btnleftIndiOn.SetActive(leftindi);
        btnleftIndiOff.SetActive(!leftindi);
    }

    //Controlling RightIndicator State
    public void onClickRightIndi()
    {

        if (rightindiTween.enabled)
        {
            rightindiTween.ResetToBeginning();
            rightindiTween.enabled = false;
        }

        if (rightindi == false)
        {
            WheelControllerGenericNew.curStatus.indi = 1;
            WheelControllerGenericNew.curStatus.lastIndi = 1;
        }
        else
        {
            WheelControllerGenericNew.curStatus.indi = 0;
        }

        rightindi = !rightindi;

        if (leftindi == true)
        {
            leftindi = !leftindi;
            btnleftIndiOn.SetActive(leftindi);
            btnleftIndiOff.SetActive(!leftindi);

        }
        if (hazard == true)
        {
            hazard = !hazard;
            btnHazardON.SetActive(hazard);
            btnHazardOFF.SetActive(!hazard);

        }
        btnrightIndiOn.SetActive(rightindi);
        btnrightIndiOff.SetActive(!rightindi);
    }

    //Controlling Game Pause State
    public void onClickPauseButton()
    {
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }
        Time.timeScale = 0;
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.PAUSED);
    }
    /// <summary>
    /// Only logs the click, and only while in GAMEPLAY.
    /// </summary>
    public void onClickCameraButton()
    {
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }
        Debug.Log("Camera button clicked");
    }

    //Checking the Gear Position
    private void UpdateGearPosition()
    {
        if (gearposition == 2)
        {
            isBackDrive = true;
            btnGearDrive.SetActive(false);
            btnGearReverse.SetActive(true);
        }
        else
        {
            isBackDrive = false;
            btnGearDrive.SetActive(true);
            btnGearReverse.SetActive(false);
        }
    }

    //Changing the GearPosition
    public void onClickGear()
    {
        gearposition++;
        if (gearposition > 2) { gearposition = 1; }
        if (gearposition == 2)
        {
            isReverse = true;
            isBackDrive = true;
            btnGearDrive.SetActive(false);
            btnGearReverse.SetActive(true);
            target.ChangeGear(-1);
        }
        else
        {
            isReverse = false;
            isBackDrive = false;
            btnGearDrive.SetActive(true);
            btnGearReverse.SetActive(false);
            target.ChangeGear(1);
        }
    }
    /// <summary>
    /// isDown is not read. Presses outside GAMEPLAY are ignored, but the release handlers are not
    /// gated, so a release always clears the turn.
    /// </summary>
    public void onPressTurnLeft(bool isDown)
    {
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }
        isLeft = true;
        WheelControllerGenericNew.curStatus.turn = -1;
    }

    public void onReleaseTurnLeft()
    {
        isLeft = false;

        WheelControllerGenericNew.curStatus.turn = 0;
    }


    /// <summary>
    /// Mirror of onPressTurnLeft for the right side: it sets turn to 1 and isRight.
    /// </summary>
    public void onPressTurnRight(bool isDown)
    {
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

        isRight = true;

        WheelControllerGenericNew.curStatus.turn = 1;
    }

    public void onReleaseTurnRight()
    {
        isRight = false;

        WheelControllerGenericNew.curStatus.turn = 0;

    }

    public void onPressRespawn(bool isDown)
    {
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
        {
            return;
        }

    }

    /// <summary>
    /// Hides the step-by-step labels and shows the start-tutorial panel, which
    /// OnClickStartTutorialClose later closes.
    /// </summary>
    public void OnClickSkipTutorial()
    {
        TutorialContainer.gameObject.SetActive(false);
        startTutorial.SetActive(true);
        UserPrefs.isTutorialShown = true;
    }

    /// <summary>
    /// Restores the controls and tutorial objects, then starts getReady again to enable the canvas
    /// after 2 seconds.
    /// </summary>
    public void OnClickStartTutorialClose()
    {
        enableControls();
        UserPrefs.isTutorialShown = true;
        startTutorial.SetActive(false);
        foreach (GameObject _object in tutorialObjects)
        {
            _object.SetActive(true);
        }
        StartCoroutine(getReady());
    }

    /// <summary>
    /// The label number is the index of the next label to show. When the next label is the
    /// last one, the next/skip buttons are replaced by close. Once every label has been shown, the
    /// controls are restored and the tutorial closes.
    /// </summary>
    public void OnClickNextTutorial()
    {
        // With 4 labels: number 1 shows label 1 and becomes 2, then 2 shows label 2 and becomes 3.
        // Then 3 + 1 equals 4, so the buttons swap, label 3 shows and the number becomes 4. The
        // next click reaches 4 and closes the tutorial.
        if (currentTutorialLabelNo + 1 == TutorialLabels.Length)
        {
            ShowTutorialButtons.SetActive(false);
            CloseTutorialButton.SetActive(true);
        }
        if (currentTutorialLabelNo >= TutorialLabels.Length)
        {
            enableControls();
            UserPrefs.isTutorialShown = true;
            TutorialContainer.gameObject.SetActive(false);
            foreach (GameObject _object in tutorialObjects)
            {
                _object.SetActive(true);
            }
            UserPrefs.isTutorialShown = true;
        }
        else
        {
            // The check on the previous label's object uses Unity's object test, so a destroyed
            // object is skipped instead of deactivated.
            if (TutorialLabels[currentTutorialLabelNo - 1].gameObject)
            {
                TutorialLabels[currentTutorialLabelNo - 1].gameObject.SetActive(false);
            }
            TutorialLabels[currentTutorialLabelNo].gameObject.SetActive(true);
            currentTutorialLabelNo++;
        }

    }

    //Coroutines
    IEnumerator hazardson()
    {
        yield return new WaitForSeconds(1f);
        if (WheelControllerGenericNew.curStatus.isHazard)
        {
            hazardBlinkOn = !hazardBlinkOn;
            btnhazardOn.SetActive(hazardBlinkOn);
            btnhazardOff.SetActive(!hazardBlinkOn);
            StartCoroutine(hazardson());
        }
    }

    /// <summary>
    /// Same blink chain for the left buttons. It stops on the first tick after indi is no longer
    /// -1, leaving whichever frame was last shown.
    /// </summary>
    IEnumerator indiLefton()
    {
        yield return new WaitForSeconds(1f);
        if (WheelControllerGenericNew.curStatus.indi == -1)
        {
            lefton = !lefton;
            btnleftIndiOn.SetActive(lefton);
            btnleftIndiOff.SetActive(!lefton);
            StartCoroutine(indiLefton());
        }
    }

    /// <summary>
    /// Same blink chain for the right buttons, running while indi equals 1.
    /// </summary>
    IEnumerator indirighton()
    {
        yield return new WaitForSeconds(1f);
        if (WheelControllerGenericNew.curStatus.indi == 1)
        {
            righton = !righton;
            btnrightIndiOn.SetActive(righton);
            btnrightIndiOff.SetActive(!righton);
            StartCoroutine(indirighton());
        }
    }

    //Tutorials
    IEnumerator leftIndi_Tutorial()
    {
        yield return new WaitForSeconds(.5f);
        leftindiTween.enabled = true;
    }
    IEnumerator rightIndi_Tutorial()
    {
        yield return new WaitForSeconds(.5f);
        rightindiTween.enabled = true;
    }
    /// <summary>
    /// After 3 seconds, a right indicator that is still on while the car is not turning right is
    /// switched off through onClickRightIndi, and invalidindi is set.
    /// </summary>
    IEnumerator rightIndiOn()
    {
        yield return new WaitForSeconds(3f);
        if (WheelControllerGenericNew.curStatus.turn != 1 && rightindi)
        {
            onClickRightIndi();
            invalidindi = true;
        }
    }
    /// <summary>
    /// Left-side version: it clears the indicator if turn is not -1 after 3 seconds.
    /// </summary>
    IEnumerator leftIndiOn()
    {
        yield return new WaitForSeconds(3f);
        if (WheelControllerGenericNew.curStatus.turn != -1 && leftindi)
        {
            onClickLeftIndi();
            invalidindi = true;
        }
    }

    /// <summary>
    /// Only sets msg after 1 second. The text appears when ded_xp or inc_xp shows it.
    /// </summary>
    IEnumerator signal_Tutorial()
    {
        yield return new WaitForSeconds(1f);
        msg = "Traffic Signal ahead!";
    }

    /// <summary>
    /// Called by iTween through the onupdate name on every fade step, so its name and float
    /// parameter must stay as they are.
    /// </summary>
    private void updateLabelAlpha(float alpha)
    {
        msgPanel.alpha = alpha;
    }
    /// <summary>
    /// Fades the message panel's alpha from 1 to 0 over 2 seconds after a 2-second delay, using an
    /// ease-out cubic curve, with updates sent to this object.
    /// </summary>
    public void HideLabel()
    {
        iTween.ValueTo(msgPanel.gameObject, iTween.Hash("from", 1, "to", 0, "delay", 2, "time", 2, "onupdate", "updateLabelAlpha", "easeType", "easeOutCubic", "OnFinished", "destroyobject", "onupdatetarget", gameObject));
    }

    private void MoveLabel()
    {
        HideLabel();
    }

    /// <summary>
    /// Clears both indicator flags and leaves the message panel active but fully transparent, ready
    /// for ded_xp or inc_xp to show it.
    /// </summary>
    private void ini_Status()
    {
        leftindi = false;
        rightindi = false;

        if (!msgPanel.gameObject.activeSelf)
        {
            msgPanel.gameObject.SetActive(true);
        }

        msgPanel.alpha = 0f;
    }

    public void ini_bttns()
    {

    }

    /// <summary>
    /// Counts a mistake, shows msg in the minus label at full alpha and starts the fade. Any
    /// exception is caught and dropped, and the mistake count has already risen by then.
    /// </summary>
    public void ded_xp()
    {
        try
        {
            UserPrefs.mistakes++;
            PlusXPLbl.enabled = false;
            MinusXPLbl.enabled = true;
            MinusXPLbl.text = msg;
            msgPanel.alpha = 1f;
            MoveLabel();
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Same display as ded_xp using the plus label, with no counter and no exception handling.
    /// </summary>
    public void inc_xp()
    {
        MinusXPLbl.enabled = false;
        PlusXPLbl.enabled = true;
        PlusXPLbl.text = msg;
        msgPanel.GetComponent<UIWidget>().alpha = 1f;
        msgPanel.alpha = 1f;
        MoveLabel();
    }

    /// <summary>
    /// Both car steering flags are cleared first, so only the chosen mode sets one, and touch mode
    /// leaves both off. The gear box appears only for Manual, and other transmission values leave
    /// it as it was. An exception ends the setup silently at that point.
    /// </summary>
    public void changecontrols()
    {
        try
        {
            RCC_Settings.Instance.useAccelerometerForSteering = false;
            RCC_Settings.Instance.useSteeringWheelForSteering = false;
            if (UserPrefs.accelerometerFactor == (int)Constants.ACCELEROMETER_STATE.TILT)
            {
                if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Manual)
                {
                    gearBox.SetActive(true);
                }
                else if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Automatic)
                {
                    gearBox.SetActive(false);
                }
                RCC_Settings.Instance.useAccelerometerForSteering = true;
                // Tilt sensitivity is copied from the player's setting each time the scheme is
                // applied. Update then uses it to scale the raw acceleration.
                RCC_Settings.Instance.gyroSensitivity = SingeltonBase<PlayerData>.Instance.tiltSensitivity;
                titlControls.SetActive(true);
                touchControls.SetActive(false);
                steerControls.SetActive(false);
            }
            else if (UserPrefs.accelerometerFactor == (int)Constants.ACCELEROMETER_STATE.TOUCH)
            {
                touchControls.SetActive(true);
                titlControls.SetActive(false);
                steerControls.SetActive(false);
                if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Manual)
                {
                    gearBox.SetActive(true);
                }
                else if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Automatic)
                {
                    gearBox.SetActive(false);
                }

            }

            else if (UserPrefs.accelerometerFactor == (int)Constants.ACCELEROMETER_STATE.STEER)
            {
                RCC_Settings.Instance.useSteeringWheelForSteering = true;
                if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Manual)
                {
                    gearBox.SetActive(true);
                }
                else if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Automatic)
                {
                    gearBox.SetActive(false);
                }
                steerControls.SetActive(true);
                touchControls.SetActive(false);
                titlControls.SetActive(false);
            }
        }
        catch (Exception) { }
    }

    //Activating or Deactivating the Respawn Button
    public void SetRespawnButtonState(bool newState)
    {
        respawnBtn.SetActive(newState);
    }

    private void DisableSadFace()
    {
    }

    /// <summary>
    /// Makes the car dynamic again and restarts the fuel timer from zero.
    /// </summary>
    public void setFuelTime()
    {
        target.GetComponent<Rigidbody>().isKinematic = false;
        fuelTime.timePassed = 0f;
        fuelTime.enabled = true;
    }

    /// <summary>
    /// Makes the car dynamic and resumes the fuel timer without resetting timePassed.
    /// </summary>
    public void SetHalfFuelTime()
    {
        target.GetComponent<Rigidbody>().isKinematic = false;
        fuelTime.enabled = true;
    }

    public void SetForwardButtonState(bool newState)
    {
        forwardButton.SetActive(newState);
    }

    /// <summary>
    /// Doubles game speed and hides the button. Nothing here sets timeScale back.
    /// </summary>
    public void OnClickForwardButton()
    {
        Time.timeScale = 2f;
        SetForwardButtonState(false);
    }

    /// <summary>
    /// Raises the camera by 0.25 with no upper limit.
    /// </summary>
    public void increaseHeight()
    {
        SingeltonBase<SceneManagerScript>.Instance.rccCamera.TPSHeight += .25f;
        heightLbl.text = string.Empty + SingeltonBase<SceneManagerScript>.Instance.rccCamera.TPSHeight;
    }
    public void decreaseHeight()
    {
        // Lowers only while above 1. From 1.25 it drops to 1.0 and then stops, but a value of 1.1
        // would still drop to 0.85.
        if (SingeltonBase<SceneManagerScript>.Instance.rccCamera.TPSHeight > 1f)
        {
            SingeltonBase<SceneManagerScript>.Instance.rccCamera.TPSHeight -= .25f;
            heightLbl.text = string.Empty + SingeltonBase<SceneManagerScript>.Instance.rccCamera.TPSHeight;
        }
    }

    public void increaseDistance()
    {
        SingeltonBase<SceneManagerScript>.Instance.rccCamera.TPSDistance += .25f;
        distanceLbl.text = string.Empty + SingeltonBase<SceneManagerScript>.Instance.rccCamera.TPSDistance;
    }
    public void decreaseDistance()
    {
        if (SingeltonBase<SceneManagerScript>.Instance.rccCamera.TPSDistance > 1f)
        {
            SingeltonBase<SceneManagerScript>.Instance.rccCamera.TPSDistance -= .25f;
            distanceLbl.text = string.Empty + SingeltonBase<SceneManagerScript>.Instance.rccCamera.TPSDistance;
        }
    }

    /// <summary>
    /// Manual sets only the gas. Automatic also shifts to forward gear, which undoes a reverse
    /// selected by the brake button. Other transmission values do nothing.
    /// </summary>
    public void onClickAccelerateButton()
    {
        if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Manual)
        {
            target.gasInput = 1f;
            isAccel = true;
        }
        else if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Automatic)
        {
            isReverse = false;
            isBackDrive = false;
            target.ChangeGear(1);
            target.gasInput = 1f;
            isAccel = true;
        }
    }
    /// <summary>
    /// Sets steerInput directly. In steer and tilt modes, Update overwrites it on the next frame.
    /// </summary>
    public void onClickLeftButon()
    {
        isLeft = true;
        target.steerInput = -1f;
    }
    public void onClickRightButton()
    {
        isRight = true;
        target.steerInput = 1f;
    }
    public void onReleaseAccelerateButton()
    {
        if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Manual)
        {
            target.gasInput = 0f;
            isAccel = false;
        }
        else if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Automatic)
        {
            target.gasInput = 0;
            isAccel = false;
        }
    }
    /// <summary>
    /// Releasing a steer button also switches the car's indicators off, and Update then resets all
    /// indicator buttons.
    /// </summary>
    public void onReleaseLeftButton()
    {
        isLeft = false;
        target.steerInput = 0f;
        target.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
    }
    public void onReleaseRightButton()
    {
        isRight = false;
        target.steerInput = 0f;
        target.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
    }
    /// <summary>
    /// Manual applies the brake. In Automatic the brake button drives in reverse, with reverse gear
    /// and full gas.
    /// </summary>
    public void onClickBreakButton()
    {
        if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Manual)
        {
            isBrakePressed = true;
            target.brakeInput = 1f;
            isBraking = true;
        }
        else if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Automatic)
        {
            isReverse = true;
            isBackDrive = true;
            target.ChangeGear(-1);
            target.gasInput = 1f;
        }

    }
    /// <summary>
    /// Automatic release only cuts the gas and leaves reverse gear selected until accelerate shifts
    /// back to forward.
    /// </summary>
    public void onReleaseBreakButton()
    {
        if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Manual)
        {
            isBrakePressed = false;
            target.brakeInput = 0f;
            isBraking = false;
        }
        else if (SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Automatic)
        {
            isReverse = false;
            isBackDrive = false;
            target.gasInput = 0;
        }
    }

    /// <summary>
    /// Pulses the respawn button for 3 seconds, after which stopRespawnButtonScale turns the tween
    /// off and restores a scale of 1.
    /// </summary>
    public void scaleRespawnButton()
    {
        if (respawnBtn.GetComponent<TweenScale>())
        {
            respawnBtn.GetComponent<TweenScale>().enabled = true;
        }
        Invoke("stopRespawnButtonScale", 3f);
    }

    public void stopRespawnButtonScale()
    {
        if (respawnBtn.GetComponent<TweenScale>())
        {
            respawnBtn.GetComponent<TweenScale>().enabled = false;
        }
        respawnBtn.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Cycles 1 through 6. A seventh press makes 7, and 7 % 6 gives 1. The camera reference is
    /// filled in from the scene manager the first time it is missing.
    /// </summary>
    public void OnClickChangeCameraAngle()
    {
        cameraAngle++;
        if (cameraAngle > 6)
        {
            cameraAngle = cameraAngle % 6;
        }
        if (!rccCamera)
        {
            rccCamera = SingeltonBase<SceneManagerScript>.Instance.rccCamera;
        }
        rccCamera.ChangeCameraAngles(cameraAngle);
    }

    /// <summary>
    /// Shows the red-light banner, starts its slide-and-hide coroutine and plays the violation
    /// sound.
    /// </summary>
    public void IllegalCrossing()
    {
        redLightViolation.SetActive(true);
        StartCoroutine(HideRedLightViolation());
        SingeltonBase<SoundManager>.Instance.PlaySignalViolationSound();

    }

    /// <summary>
    /// Slides the banner in, then after 5 seconds rewinds the tween and hides it, so the next
    /// violation starts the slide from the beginning.
    /// </summary>
    IEnumerator HideRedLightViolation()
    {
        redLightViolation.GetComponent<TweenPosition>().enabled = true;
        yield return new WaitForSeconds(5.0f);
        redLightViolation.GetComponent<TweenPosition>().ResetToBeginning();
        redLightViolation.GetComponent<TweenPosition>().enabled = false;
        redLightViolation.SetActive(false);

    }

    /// <summary>
    /// Despite the name, this only turns the minimap camera on or off.
    /// </summary>
    public void ShowBottomPanel(bool status)
    {
        SingeltonBase<SceneManagerScript>.Instance.map.miniMap.mapCam.enabled = status;
    }
    /// <summary>
    /// Waits 2 seconds of scaled time, then rideComplete fills and shows the popup. Invoke finds
    /// rideComplete by its name string.
    /// </summary>
    public void ShowRideCompletePopup()
    {
        Invoke("rideComplete", 2f);
    }
    public void rideComplete()
    {
        // Cash gets a dollar sign only when it is positive. Zero or a negative amount shows a
        // plain "0".
        if (SingeltonBase<SceneManagerScript>.Instance.cashEarned > 0)
        {
            rideCompleteCash.text = "$" + SingeltonBase<SceneManagerScript>.Instance.cashEarned.ToString();
        }
        else
        {
            rideCompleteCash.text = "0";
        }
        if (SingeltonBase<SceneManagerScript>.Instance.xpEarned > 0)
        {
            rideCompleteXP.text = SingeltonBase<SceneManagerScript>.Instance.xpEarned.ToString();
        }
        else
        {
            rideCompleteXP.text = "0";
        }
        // Penalty is five times the sum of positive crash and violation counts. For example, 2
        // crashes and 1 violation show 15.
        if (SingeltonBase<SceneManagerScript>.Instance.crashes > 0 || SingeltonBase<SceneManagerScript>.Instance.violations > 0)
        {
            int penalty = 0;
            if (SingeltonBase<SceneManagerScript>.Instance.crashes > 0)
            {
                penalty = penalty + SingeltonBase<SceneManagerScript>.Instance.crashes;
            }
            if (SingeltonBase<SceneManagerScript>.Instance.violations > 0)
            {
                penalty = penalty + SingeltonBase<SceneManagerScript>.Instance.violations;
            }
            rideCompletePenalty.text = string.Empty + (penalty * 5);
        }
        else
        {
            rideCompletePenalty.text = "0";
        }
        // Switches the game to the ride-complete state with the success sound, then shows the
        // popup and logs the design event.
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.LEVELSUCCESSSOUND, GameManager.GameState.CareerModeRideComplete);
        rideCompletePopup.SetActive(true);
        SingeltonBase<GAManager>.Instance.LogDesignEvent("CareerMode:RideComplete");
    }
    /// <summary>
    /// Passes through the ad state before returning to GAMEPLAY. It also marks the next level start
    /// for ads, counts the ad and clears CPShown.
    /// </summary>
    public void CloseRideCompletePopup()
    {
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.SHOWAD);
        rideCompletePopup.SetActive(false);
        SingeltonBase<AdsManager>.Instance.isLevelStart = true;
        UserPrefs.adCounter++;
        SingeltonBase<GameManager>.Instance.CPShown = false;
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAY);
    }
    /// <summary>
    /// Resets all counters to 0 and hides every stat, then enables those for the mode. A bonus ride
    /// shows none. Missions add the timer for timed missions and one stat for each mission type.
    /// </summary>
    public void activateLabels()
    {
        resetLabels();
        passengersGo.SetActive(false);
        cashEarnedGo.SetActive(false);
        crashesGo.SetActive(false);
        timerGo.SetActive(false);
        violationGo.SetActive(false);
        if (Constants.GameMode == Constants.GAME_MODE.CAREER)
        {
            passengersGo.SetActive(true);
            cashEarnedGo.SetActive(true);
        }
        else if (Constants.GameMode == Constants.GAME_MODE.BONUSRIDE)
        {

        }
        else if (Constants.GameMode == Constants.GAME_MODE.MISSIONS)
        {
            // Reads the current mission by index, so currentMission must be a valid index into
            // Missions.
            if (SingeltonBase<MissionManager>.Instance.Missions[SingeltonBase<MissionManager>.Instance.currentMission].isTimed)
            {
                timerGo.SetActive(true);
            }
            switch (SingeltonBase<MissionManager>.Instance.Missions[SingeltonBase<MissionManager>.Instance.currentMission].currentMissionType)
            {
                case MissionManager.missionType.TIMETRIAL:
                    {
                        passengersGo.SetActive(true);
                        timerGo.SetActive(true);
                    }
                    break;
                case MissionManager.missionType.CASHSPREE:
                    {
                        passengersGo.SetActive(true);
                        cashEarnedGo.SetActive(true);
                    }
                    break;

                case MissionManager.missionType.CRASH:
                    {
                        passengersGo.SetActive(true);
                        crashesGo.SetActive(true);
                    }
                    break;

                case MissionManager.missionType.PASSENGER:
                    {
                        passengersGo.SetActive(true);
                    }
                    break;
                case MissionManager.missionType.REDSIGNAL:
                    {
                        passengersGo.SetActive(true);
                        violationGo.SetActive(true);
                    }
                    break;
                case MissionManager.missionType.SPEEDLIMIT:
                    {
                        passengersGo.SetActive(true);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Writes the label only in career mode, from the player's total cash.
    /// </summary>
    public void updateCashLabel()
    {
        if (Constants.GameMode == Constants.GAME_MODE.CAREER)
        {
            cashEarnedLable.text = SingeltonBase<PlayerData>.Instance.playerStats.currentCash.ToString();
        }
    }

    /// <summary>
    /// Writes the label only in missions mode, from the amount passed in.
    /// </summary>
    public void updateCashLabel(int ammount)
    {
        if (Constants.GameMode == Constants.GAME_MODE.MISSIONS)
        {
            cashEarnedLable.text = ammount.ToString();
        }
    }
    public void updatePassengerLabel(int count)
    {
        passengersLabel.text = count.ToString();
    }
    public void updateCrashesLabel(int count)
    {
        crashesLable.text = count.ToString();
    }

    public void updateViolationsLabel(int count)
    {
        violationLabel.text = count.ToString();
    }
    /// <summary>
    /// Sets every HUD counter label to the text "0".
    /// </summary>
    public void resetLabels()
    {
        passengersLabel.text = string.Empty + 0;
        cashEarnedLable.text = string.Empty + 0;
        crashesLable.text = string.Empty + 0;
        timerLabel.text = string.Empty + 0;
        violationLabel.text = string.Empty + 0;
    }
    //New UI
    public void OnClickShowMissionObjectivePopup()
    {
        if (UserPrefs.isTutorialShown)
        {
            missionObjectivePopup.SetActive(true);
        }
    }

    /// <summary>
    /// Local flags are cleared first when the car's indicators are off, so an outside switch-off
    /// makes the next press turn hazards on rather than off. The press then switches between All
    /// and Off and updates all three button pairs.
    /// </summary>
    public void OnClickHazardButton()
    {
        if (target.indicatorsOn == RCC_CarControllerV3.IndicatorsOn.Off)
        {
            isHazardOn = false;
            isIndicatorLeftOn = false;
            isIndicatorRightOn = false;
        }
        if (!isHazardOn)
        {
            target.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.All;
            isHazardOn = true;
            isIndicatorLeftOn = false;
            isIndicatorRightOn = false;
            btnHazardON.SetActive(true);
            btnHazardOFF.SetActive(false);
            btnleftIndiOn.SetActive(false);
            btnleftIndiOff.SetActive(true);
            btnrightIndiOn.SetActive(false);
            btnrightIndiOff.SetActive(true);
        }
        else
        {
            target.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
            isHazardOn = false;
            isIndicatorLeftOn = false;
            isIndicatorRightOn = false;
            btnHazardON.SetActive(false);
            btnHazardOFF.SetActive(true);
            btnleftIndiOn.SetActive(false);
            btnleftIndiOff.SetActive(true);
            btnrightIndiOn.SetActive(false);
            btnrightIndiOff.SetActive(true);
        }
    }
    /// <summary>
    /// After the same sync, a press switches the car between Left and Off. A press while hazards
    /// are on changes them to Left, because the left flag was false.
    /// </summary>
    public void OnClickLeftIndicator()
    {
        if (target.indicatorsOn == RCC_CarControllerV3.IndicatorsOn.Off)
        {
            isHazardOn = false;
            isIndicatorLeftOn = false;
            isIndicatorRightOn = false;
        }
        if (!isIndicatorLeftOn)
        {
            target.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Left;
            isHazardOn = false;
            isIndicatorLeftOn = true;
            isIndicatorRightOn = false;
            btnleftIndiOn.SetActive(true);
            btnleftIndiOff.SetActive(false);
            btnrightIndiOn.SetActive(false);
            btnrightIndiOff.SetActive(true);
            btnHazardON.SetActive(false);
            btnHazardOFF.SetActive(true);

        }
        else
        {
            target.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
            isHazardOn = false;
            isIndicatorLeftOn = false;
            isIndicatorRightOn = false;
            btnleftIndiOn.SetActive(false);
            btnleftIndiOff.SetActive(true);
            btnrightIndiOn.SetActive(false);
            btnrightIndiOff.SetActive(true);
            btnHazardON.SetActive(false);
            btnHazardOFF.SetActive(true);
        }
    }
    /// <summary>
    /// Mirror of OnClickLeftIndicator, switching between Right and Off.
    /// </summary>
    public void OnClickRightIndicator()
    {
        if (target.indicatorsOn == RCC_CarControllerV3.IndicatorsOn.Off)
        {
            isHazardOn = false;
            isIndicatorLeftOn = false;
            isIndicatorRightOn = false;
        }
        if (!isIndicatorRightOn)
        {
            target.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Right;
            isHazardOn = false;
            isIndicatorLeftOn = false;
            isIndicatorRightOn = true;
            btnrightIndiOff.SetActive(false);
            btnrightIndiOn.SetActive(true);
            btnleftIndiOn.SetActive(false);
            btnleftIndiOff.SetActive(true);
            btnHazardON.SetActive(false);
            btnHazardOFF.SetActive(true);

        }
        else
        {
            target.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
            isHazardOn = false;
            isIndicatorLeftOn = false;
            isIndicatorRightOn = false;
            btnrightIndiOff.SetActive(true);
            btnrightIndiOn.SetActive(false);
            btnleftIndiOn.SetActive(false);
            btnleftIndiOff.SetActive(true);
            btnHazardON.SetActive(false);
            btnHazardOFF.SetActive(true);
        }
    }
    /// <summary>
    /// Makes the body kinematic, moves the car to the stored respawn point's position and rotation,
    /// and makes it dynamic again in the same call. The respawn point must be set before this is
    /// used.
    /// </summary>
    public void OnClickRespawnButton()
    {
        target.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        target.gameObject.transform.position = UserPrefs.RespawnPoint.transform.position;
        target.gameObject.transform.rotation = UserPrefs.RespawnPoint.transform.rotation;
        target.gameObject.GetComponent<Rigidbody>().isKinematic = false;
    }

    public void ShowPassengerDialogue()
    {
        // index chooses one of three fixed lines and then advances modulo 3, so the passengers
        // cycle through them as 0, 1, 2, 0.
        if (index == 0) { DialogueBoxText.text = "Hello! Can you drop me at the amusment park?"; }
        else if (index == 1) { DialogueBoxText.text = "Hello! Can you drop me at the bank."; }
        else if (index == 2) { DialogueBoxText.text = "Hello! Can you take me to tha nearest hospital please?"; }
        index++;
        index = (index) % 3;
        // The portrait depends on the current passenger's IsMale flag, so CurrentPassenger must
        // carry a PersonController.
        if (SingeltonBase<SceneManagerScript>.Instance.CurrentPassenger.gameObject.GetComponent<PersonController>().IsMale)
        {
            DialogueBoxImage.sprite = MalePassengerImage.sprite;
        }
        else
        {
            DialogueBoxImage.sprite = FemalePassengerImage.sprite;
        }
        DialogueBox.SetActive(true);
        // Rewinding before enabling makes the slide start fresh each time. The driver's reply
        // follows 3 seconds later and stays up for 3 seconds.
        DialogueBox.GetComponent<TweenPosition>().ResetToBeginning();
        DialogueBox.GetComponent<TweenPosition>().enabled = true;
        StartCoroutine(HidePassengerDialogue());
    }
    IEnumerator HidePassengerDialogue()
    {
        yield return new WaitForSeconds(3f);
        DialogueBox.SetActive(false);
        ShowDriverDialogue();
    }
    /// <summary>
    /// Reuses the same dialogue box with the driver portrait, and HideDriverDialogue then hides it
    /// and turns its tween off.
    /// </summary>
    public void ShowDriverDialogue()
    {
        DialogueBoxText.text = "Ofcourse! ";
        DialogueBoxImage.sprite = DriverImage.sprite;
        DialogueBox.SetActive(true);
        StartCoroutine(HideDriverDialogue());
    }
    IEnumerator HideDriverDialogue()
    {
        yield return new WaitForSeconds(3f);
        DialogueBox.SetActive(false);
        DialogueBox.GetComponent<TweenPosition>().enabled = false;
    }
    /// <summary>
    /// Shows the angry face for 2.5 seconds, then the smiling face. Each call starts its own reset
    /// timer.
    /// </summary>
    public void ChangePassengerReaction()
    {
        PassengerReaction.sprite = AngryPassenger.sprite;
        StartCoroutine(ResetPassengerReaction());
    }

    IEnumerator ResetPassengerReaction()
    {
        yield return new WaitForSeconds(2.5f);
        PassengerReaction.sprite = SmilingPassenger.sprite;
    }


    /// <summary>
    /// Sets the reaction to the ConfusedPassenger sprite, with no timed reset.
    /// </summary>
    public void ShowSadPassenger()
    {
        PassengerReaction.sprite = ConfusedPassenger.sprite;
    }

    public void ShowAngryPassenger()
    {
        PassengerReaction.sprite = AngryPassenger.sprite;
    }
}
