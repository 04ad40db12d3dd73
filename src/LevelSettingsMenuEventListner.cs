/*
 * Each settings button writes its value, asks GameManager for the click sound and then redraws
 * every button through RefreshButtons, so the sprites always follow the stored values rather than
 * the button pressed. The slide animations lock the menu header for one second, after which
 * resetAnimator clears both animator flags and unlocks it. HideMenu works out where to return from
 * the state that was current before the settings state was entered.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings panel: sound (the music follows it), transmission, speed units and the driving
/// controls. Sound and controls are saved in UserPrefs, transmission and units in PlayerData,
/// where SoundManager and the HUD read them.
/// </summary>
public class LevelSettingsMenuEventListner : MonoBehaviour
{
    /// <summary>
    /// Used only to lock and unlock the header around the slide animations.
    /// </summary>
    public MenuHandler menuHandler;
    /// <summary>
    /// Left empty in the inspector, it falls back to the Animator on this object in Start.
    /// </summary>
    public Animator anim;

    [Header("Sound")]
    public Image soundButtonImage;
    public Sprite sprtSoundOn;
    public Sprite sprtSoundOff;

    [Header("Transmission")]
    public Image manualButtonImage;
    public Image automaticButtonImage;
    public Sprite sprtManualOn;
    public Sprite sprtManualOff;
    public Sprite sprtAutomaticOn;
    public Sprite sprtAutomaticOff;

    [Header("Speed Units")]
    public Image kmphButtonImage;
    public Image mphButtonImage;
    public Sprite sprtKmphOn;
    public Sprite sprtKmphOff;
    public Sprite sprtMphOn;
    public Sprite sprtMphOff;

    [Header("Controls")]
    public Image steerControlImage;
    public Image tiltControlImage;
    public Image touchControlImage;
    public Sprite sprtSteerCntrlOn;
    public Sprite sprtSteerCntrlOff;
    public Sprite sprtTiltCntrlOn;
    public Sprite sprtTiltCntrlOff;
    public Sprite sprtTouchCntrlOn;
    public Sprite sprtTouchCntrlOff;

    void Start()
    {
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }
        // Draws the stored values as soon as the panel exists, before any slide-in.
        RefreshButtons();
    }

    /// <summary>
    /// Mutes or unmutes to match UserPrefs.isSound, so the menu music plays only while sound is on;
    /// PlaySound starts the music loop if sound was off when it would have started.
    /// </summary>
    public void RefreshMusicStatus()
    {
        if (UserPrefs.isSound)
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
            SingeltonBase<SoundManager>.Instance.PlaySound();
        }
        else
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.MUTESOUND);
        }
        RefreshButtons();
    }

    public void ToggleSound()
    {
        UserPrefs.isSound = !UserPrefs.isSound;
        UserPrefs.Save();
        // Runs before the click so the unmute is requested first; when sound is being turned off
        // no click is asked for.
        RefreshMusicStatus();
        if (UserPrefs.isSound)
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND);
        }
    }

    public void OnClickManualTransmission()
    {
        SetTransmission(TaxiDataTypes.TransmissionValue.Manual);
    }

    public void OnClickAutomaticTransmission()
    {
        SetTransmission(TaxiDataTypes.TransmissionValue.Automatic);
    }

    void SetTransmission(TaxiDataTypes.TransmissionValue value)
    {
        // Transmission and units are not saved here as sound and controls are; RefreshStatus is
        // called right after each change.
        SingeltonBase<PlayerData>.Instance.transmission = value;
        SingeltonBase<PlayerData>.Instance.RefreshStatus();
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND);
        RefreshButtons();
    }

    public void OnClickKMPH()
    {
        SetSpeedMetric(TaxiDataTypes.SpeedMetricsValue.KMPH);
    }

    public void OnClickMPH()
    {
        SetSpeedMetric(TaxiDataTypes.SpeedMetricsValue.MpH);
    }

    void SetSpeedMetric(TaxiDataTypes.SpeedMetricsValue value)
    {
        SingeltonBase<PlayerData>.Instance.speedMetric = value;
        SingeltonBase<PlayerData>.Instance.RefreshStatus();
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND);
        RefreshButtons();
    }

    public void ChangeControlToSteer()
    {
        SetControls(Constants.ACCELEROMETER_STATE.STEER);
    }

    public void ChangeControlToTilt()
    {
        SetControls(Constants.ACCELEROMETER_STATE.TILT);
    }

    public void ChangeControlToTouch()
    {
        SetControls(Constants.ACCELEROMETER_STATE.TOUCH);
    }

    void SetControls(Constants.ACCELEROMETER_STATE state)
    {
        // Stored as the enum's number (STEER 0, TILT 1, TOUCH 2), so choosing tilt stores 1, and
        // RefreshButtons compares against the same casts.
        UserPrefs.accelerometerFactor = (int)state;
        UserPrefs.Save();
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND);
        RefreshButtons();
    }

    /// <summary>
    /// Exactly one button of each group shows its on sprite.
    /// </summary>
    void RefreshButtons()
    {
        SetSprite(soundButtonImage, UserPrefs.isSound ? sprtSoundOn : sprtSoundOff);

        // Any transmission other than Manual lights Automatic, so the pair stays exclusive.
        bool manual = SingeltonBase<PlayerData>.Instance.transmission == TaxiDataTypes.TransmissionValue.Manual;
        SetSprite(manualButtonImage, manual ? sprtManualOn : sprtManualOff);
        SetSprite(automaticButtonImage, manual ? sprtAutomaticOff : sprtAutomaticOn);

        // Likewise any unit other than MpH lights KMPH.
        bool mph = SingeltonBase<PlayerData>.Instance.speedMetric == TaxiDataTypes.SpeedMetricsValue.MpH;
        SetSprite(kmphButtonImage, mph ? sprtKmphOff : sprtKmphOn);
        SetSprite(mphButtonImage, mph ? sprtMphOn : sprtMphOff);

        // Read once, so the three comparisons below all test the same value.
        int controls = UserPrefs.accelerometerFactor;
        SetSprite(steerControlImage, controls == (int)Constants.ACCELEROMETER_STATE.STEER ? sprtSteerCntrlOn : sprtSteerCntrlOff);
        SetSprite(tiltControlImage, controls == (int)Constants.ACCELEROMETER_STATE.TILT ? sprtTiltCntrlOn : sprtTiltCntrlOff);
        SetSprite(touchControlImage, controls == (int)Constants.ACCELEROMETER_STATE.TOUCH ? sprtTouchCntrlOn : sprtTouchCntrlOff);
    }

    void SetSprite(Image image, Sprite sprite)
    {
        image.sprite = sprite;
    }

    /// <summary>
    /// Acts only while the settings menu is the current state; goes back to the garage when it was
    /// opened from there, else to the main menu.
    /// </summary>
    public void HideMenu()
    {
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.SETTINGSMENU)
        {
            return;
        }

        // The previous state is the one from which settings was entered, as long as no other state
        // change has happened since; any state other than the garage returns to the main menu.
        if (SingeltonBase<GameManager>.Instance.GetPreviousGameState() == GameManager.GameState.VEHICLESELECTIONMENU)
        {
            SingeltonBase<MenuHandler>.Instance.SwitchPreviousMenu(GameManager.GameState.VEHICLESELECTIONMENU);
        }
        else
        {
            SingeltonBase<MenuHandler>.Instance.SwitchPreviousMenu(GameManager.GameState.MAINMENU);
        }
    }

    public void playSlideInAnimation()
    {
        menuHandler.setHeaderInteractable(false);
        // Redrawn before it slides in, in case the stored values changed while the panel was
        // hidden.
        RefreshButtons();
        anim.SetBool("SlideIn", true);
        // One second is the time the header stays locked; resetAnimator then clears both flags, so
        // the next slide in or out can set its own again.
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
