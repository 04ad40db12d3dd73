using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mission selection panel. Entry i shows mission i of MissionManager.Missions (its objective and
/// a mark when it is complete); choosing one sets mission mode and that mission, then opens the
/// garage.
/// </summary>
public class MissionMenuHandler : MonoBehaviour
{
    public MenuHandler menuHandler;
    public Animator anim;

    [Header("Mission Entries")]
    public Text[] missionObjectiveTexts;
    public GameObject[] missionCompleteMarks;

    void Start()
    {
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }
    }

    /// <summary>
    /// Entry i of each array is mission i of MissionManager.Missions.
    /// </summary>
    public void refreshMisions()
    {
        MissionData[] missions = SingeltonBase<MissionManager>.Instance.Missions;
        for (int i = 0; i < missions.Length; i++)
        {
            missionObjectiveTexts[i].text = missions[i].missionObjective;
            missionCompleteMarks[i].SetActive(missions[i].isComplete);
        }
    }

    /// <summary>
    /// Called by each mission's button with its 0-based index; acts only on this screen and for a
    /// mission that exists.
    /// </summary>
    public void OnClickMission(int missionIndex)
    {
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.MISSIONSELECTIONMENU)
        {
            return;
        }
        if (missionIndex < 0 || missionIndex >= SingeltonBase<MissionManager>.Instance.Missions.Length)
        {
            return;
        }

        Constants.GameMode = Constants.GAME_MODE.MISSIONS;
        SingeltonBase<MissionManager>.Instance.currentMission = missionIndex;
        SingeltonBase<GAManager>.Instance.LogDesignEvent("MissionMenu:Mission" + missionIndex + "Selected");
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND);
        SingeltonBase<MenuHandler>.Instance.SwitchNextMenu(GameManager.GameState.VEHICLESELECTIONMENU);
    }

    public void Back()
    {
        // Acts only while the mission menu is the current state.
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.MISSIONSELECTIONMENU)
        {
            SingeltonBase<MenuHandler>.Instance.SwitchPreviousMenu(GameManager.GameState.MAINMENU);
        }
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
