using UnityEngine;

/// <summary>
/// Daily rewards panel: slides in and out like the other menu panels and goes back to the main
/// menu.
/// </summary>
public class DailyRewardsEventListener : MonoBehaviour
{
    public MenuHandler menuHandler;
    public Animator anim;

    void Start()
    {
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }
    }

    public void Back()
    {
        // Acts only while the daily rewards menu is the current state.
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.DAILYREWARDMENU)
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
