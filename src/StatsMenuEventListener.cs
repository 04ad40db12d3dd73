using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stats panel: shows the player's saved stats (customers served, distance, cash, total cash
/// earned and XP) from PlayerData.playerStats.
/// </summary>
public class StatsMenuEventListener : MonoBehaviour
{
    public MenuHandler menuHandler;
    public Animator anim;

    [Header("Stat Labels")]
    public Text customersServedText;
    public Text distanceTravelText;
    public Text currentCashText;
    public Text totalCashEarnedText;
    public Text currentXPText;

    void Start()
    {
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }
        updateStats();
    }

    /// <summary>
    /// Cash is shown with a "$" prefix, as in the header.
    /// </summary>
    public void updateStats()
    {
        TaxiDataTypes.PlayerStats stats = SingeltonBase<PlayerData>.Instance.playerStats;
        customersServedText.text = stats.customersServed.ToString();
        distanceTravelText.text = stats.distanceTravel.ToString();
        currentCashText.text = "$" + stats.currentCash.ToString();
        totalCashEarnedText.text = "$" + stats.totalCashEarned.ToString();
        currentXPText.text = stats.currentXP.ToString();
    }

    public void HideMenu()
    {
        // Acts only while the stats menu is the current state.
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.STATSMENU)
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
