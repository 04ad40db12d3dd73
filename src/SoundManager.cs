using UnityEngine;

/// <summary>
/// Plays the game's music and sound effects, kept across scene loads. Nothing is heard unless
/// UserPrefs.isSound is on: one-shot effects are skipped while it is off, and the looping
/// sources (music, vehicle, horn) are muted while it is off or while a MUTESOUND is in force.
/// </summary>
public class SoundManager : SingeltonBase<SoundManager>
{
    [Header("Sources")]
    public AudioSource musicSource;
    public AudioSource gamePlayEffectsSource;
    public AudioSource vehicleSource;
    public AudioSource hornSource;

    [Header("Clips")]
    public AudioClip backgroundMusic;
    public AudioClip vehicleSound;
    public AudioClip hornSound;
    public AudioClip buttonClickSound;
    public AudioClip levelSuccessSound;
    public AudioClip levelFailSound;
    public AudioClip pickSound;
    public AudioClip signalViolationSound;
    public AudioClip malePassengerCallingSound;
    public AudioClip femalePassengerCallingSound;
    public AudioClip deathSound;
    public AudioClip femaleDeathSound;
    public AudioClip waterSplashSound;

    private bool isMuted = false;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void Update()
    {
        ApplyMute();
    }

    /// <summary>
    /// Gives the looping sources their clips and starts the music loop.
    /// </summary>
    public void InitializeSoundManager()
    {
        musicSource.clip = backgroundMusic;
        musicSource.loop = true;
        vehicleSource.clip = vehicleSound;
        vehicleSource.loop = true;
        hornSource.clip = hornSound;
        hornSource.loop = true;

        PlaySound();
    }

    /// <summary>
    /// Follows the sound setting: with sound on the mute is lifted and the music loop runs.
    /// </summary>
    public void PlaySound()
    {
        if (!UserPrefs.isSound)
        {
            ApplyMute();
            return;
        }

        isMuted = false;
        if (!musicSource.isPlaying)
        {
            musicSource.Play();
        }
        ApplyMute();
    }

    public void PlaySound(GameManager.SoundState state)
    {
        switch (state)
        {
            case GameManager.SoundState.BUTTONCLICKSOUND:
                PlayEffect(buttonClickSound);
                break;
            case GameManager.SoundState.LEVELSUCCESSSOUND:
                PlayEffect(levelSuccessSound);
                break;
            case GameManager.SoundState.LEVELFAILSOUND:
                PlayEffect(levelFailSound);
                break;
            case GameManager.SoundState.PICKaTHING:
                PlayEffect(pickSound);
                break;
            case GameManager.SoundState.MUTESOUND:
                isMuted = true;
                ApplyMute();
                break;
            case GameManager.SoundState.UNMUTESOUND:
                isMuted = false;
                ApplyMute();
                break;
        }
    }

    /// <summary>
    /// Starts the vehicle loop; it is heard once sound is on and unmuted.
    /// </summary>
    public void PlayVehicleSound()
    {
        vehicleSource.clip = vehicleSound;
        vehicleSource.loop = true;
        if (!vehicleSource.isPlaying)
        {
            vehicleSource.Play();
        }
        ApplyMute();
    }

    public void CarHorn(bool isPressed)
    {
        if (isPressed && UserPrefs.isSound)
        {
            hornSource.clip = hornSound;
            hornSource.loop = true;
            if (!hornSource.isPlaying)
            {
                hornSource.Play();
            }
        }
        else
        {
            hornSource.Stop();
        }
    }

    public void PlaySignalViolationSound()
    {
        PlayEffect(signalViolationSound);
    }

    public void PlayMalePassengerCalling()
    {
        PlayEffect(malePassengerCallingSound);
    }

    public void PlayFemalePassengerCalling()
    {
        PlayEffect(femalePassengerCallingSound);
    }

    public void PlayDeathSound()
    {
        PlayEffect(deathSound);
    }

    public void PlayFemaleDeathSound()
    {
        PlayEffect(femaleDeathSound);
    }

    public void WaterSplashSoundOneShot()
    {
        PlayEffect(waterSplashSound);
    }

    private void PlayEffect(AudioClip clip)
    {
        if (UserPrefs.isSound && !isMuted)
        {
            gamePlayEffectsSource.PlayOneShot(clip);
        }
    }

    private void ApplyMute()
    {
        bool silent = isMuted || !UserPrefs.isSound;
        musicSource.mute = silent;
        vehicleSource.mute = silent;
        hornSource.mute = silent;
    }
}
