/*
 * Drives the in-app store screen, which has three tabs (buy cash, special offers, free rewards),
 * each with its own panel and tab button image. A tab click shows exactly one panel and calls
 * setPanelsButtonStatus to swap the tab sprites. A purchase click passes a package id string to
 * GameManager.Instance.PurchasePackage. Special offer buttons are disabled on click, then
 * re-synced from UserPrefs.specialPackagesBoughtArray whenever the offers tab opens or the panel
 * slides in. The slide animations lock the menu header until resetAnimator runs one second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class InAppPanelHandler : MonoBehaviour {
    public MenuHandler menuHandler;

    public Animator anim;
    public Button[] specialOfferButtons;
    public Text[] buyCashRewardValues;
	public Text[] buyCashCosts;

    public Text[] specialOfferRewardValues;
	public Text[] specialOfferCosts;

    public Text[] freeRewardValues;
    public Text[] freeRewardsTime;

    public GameObject buyCashPanel;
    public GameObject specialOffersPanel;
    public GameObject freeCashPanel;

    public Image buyCashButton;
    public Image specialOffersButton;
    public Image freeCashButton;

    public Sprite buyCashOn;
    public Sprite buyCashOff;
    public Sprite specialOffersOn;
    public Sprite specialOffersOff;
    public Sprite freeCashOn;
    public Sprite freeCashOff;

    void Start() {
        if (!anim) {
            anim = GetComponent<Animator>();
        }

        // Highlights the buy cash tab sprite at startup; which panel is visible is left as set in
        // the scene.
        setPanelsButtonStatus(1);
		SetInAppsPrices();
	}

	/// <summary>
	/// Fills in fixed display text, so every buyCash and specialOffer array used here must hold at
	/// least five entries, or an IndexOutOfRangeException stops the method partway. The special
	/// offer reward labels are hidden rather than filled.
	/// </summary>
	void SetInAppsPrices()
	{
        buyCashCosts[0].text = "$0.99";
        buyCashCosts[1].text = "$1.99";
        buyCashCosts[2].text = "$3.99";
        buyCashCosts[3].text = "$9.99";
        buyCashCosts[4].text = "$19.99";

		buyCashRewardValues[0].text = "15,000";
		buyCashRewardValues[1].text = "35,000";
		buyCashRewardValues[2].text = "90,000";
		buyCashRewardValues[3].text = "250,000";
		buyCashRewardValues[4].text = "750,000";

		specialOfferCosts[0].text = "$1.99";
		specialOfferCosts[1].text = "$2.99";
		specialOfferCosts[2].text = "$4.99";
		specialOfferCosts[3].text = "$9.99";
		specialOfferCosts[4].text = "$14.99";

		specialOfferRewardValues[0].gameObject.SetActive(false);
		specialOfferRewardValues[1].gameObject.SetActive(false);
		specialOfferRewardValues[2].gameObject.SetActive(false);
		specialOfferRewardValues[3].gameObject.SetActive(false);
		specialOfferRewardValues[4].gameObject.SetActive(false);

	}


    public void OnClickBuyCashPackage1() {
        GameManager.Instance.PurchasePackage("htd.coins1");
    }
    public void OnClickBuyCashPackage2() {
        GameManager.Instance.PurchasePackage("htd.coins2");
    }

    public void OnClickBuyCashPackage3() {
        GameManager.Instance.PurchasePackage("htd.coins3");
    }

    public void OnClickBuyCashPackage4() {
        GameManager.Instance.PurchasePackage("htd.coins4");
    }

    public void OnClickBuyCashPackage5() {
        GameManager.Instance.PurchasePackage("htd.coins5");
    }

    public void OnClickSpecialPackage1() {
        // Disabled at once to block repeat taps; RefreshSpecialOfferBundles enables it again if
        // the bought flag at index 0 is still false when the tab is next shown.
        specialOfferButtons[0].interactable = false;
        GameManager.Instance.PurchasePackage("htd.sp1");
    }

    public void OnClickSpecialPackage2() {
        specialOfferButtons[1].interactable = false;
        GameManager.Instance.PurchasePackage("htd.sp2");
    }

    public void OnClickSpecialPackage3() {
        specialOfferButtons[2].interactable = false;
        GameManager.Instance.PurchasePackage("htd.sp3");
    }

    public void OnClickSpecialPackage4() {
        specialOfferButtons[3].interactable = false;
        GameManager.Instance.PurchasePackage("htd.sp4");
    }

    public void OnClickSpecialPackage5() {
        specialOfferButtons[4].interactable = false;
        GameManager.Instance.PurchasePackage("htd.sp5");
    }

    public void OnClickFreeCashPackage1() {
        Debug.LogError("OnClickFreeCashPackage1");
    }

    public void OnClickFreeCashPackage2() {
        Debug.LogError("OnClickFreeCashPackage2");
    }

    public void OnClickFreeCashPackage3() {
        Debug.LogError("OnClickFreeCashPackage3");
    }

    public void OnClickFreeCashPackage4() {
        Debug.LogError("OnClickFreeCashPackage4");
    }

    /// <summary>
    /// Button set ups.
    /// </summary>
    public void OnClickBuyCash() {
        buyCashPanel.SetActive(true);
        specialOffersPanel.SetActive(false);
        freeCashPanel.SetActive(false);
        setPanelsButtonStatus(1);
    }
    public void OnClickSpecialOffers() {
        // Re-syncing before the panel shows enables again any button that a click disabled but
        // whose purchase was not recorded in UserPrefs.
        RefreshSpecialOfferBundles();
        buyCashPanel.SetActive(false);
        specialOffersPanel.SetActive(true);
        freeCashPanel.SetActive(false);
        setPanelsButtonStatus(2);
    }
    public void OnClickFreeRewards() {
        buyCashPanel.SetActive(false);
        specialOffersPanel.SetActive(false);
        freeCashPanel.SetActive(true);
        setPanelsButtonStatus(3);
    }

    /// <summary>
    /// Calls turnOffAllButtons first so only one tab shows its on sprite. Tab 1 is buy cash, 2 is
    /// special offers and 3 is free rewards; any other value, such as 0, falls back to buy cash.
    /// </summary>
    private void setPanelsButtonStatus(int tab) {
        turnOffAllButtons();

        if (tab == 1) {
            buyCashButton.sprite = buyCashOn;
        } else if (tab == 2) {
            specialOffersButton.sprite = specialOffersOn;
        } else if (tab == 3) {
            freeCashButton.sprite = freeCashOn;
        } else {
            buyCashButton.sprite = buyCashOn;
        }
    }

    private void turnOffAllButtons() {
        buyCashButton.sprite = buyCashOff;
        specialOffersButton.sprite = specialOffersOff;
        freeCashButton.sprite = freeCashOff;
    }

    /// <summary>
    /// Goes back only when the current state is INAPPMENU and the previous one is MAINMENU or
    /// VEHICLESELECTIONMENU; any other pair leaves the menu unchanged.
    /// </summary>
    public void Back() {
        if (GameManager.Instance.GetCurrentGameState() == GameManager.GameState.INAPPMENU &&
            GameManager.Instance.GetPreviousGameState() == GameManager.GameState.MAINMENU) {
            MenuHandler.Instance.SwitchPreviousMenu(GameManager.GameState.MAINMENU);
        }
        else if (GameManager.Instance.GetCurrentGameState() == GameManager.GameState.INAPPMENU &&
                GameManager.Instance.GetPreviousGameState() == GameManager.GameState.VEHICLESELECTIONMENU) {
            MenuHandler.Instance.SwitchPreviousMenu(GameManager.GameState.VEHICLESELECTIONMENU);
        }
    }

    /// <summary>
    /// The header stays non-interactable until resetAnimator runs one second later; Invoke finds
    /// that method by its name, so renaming it breaks the reset.
    /// </summary>
    public void playSlideInAnimation() {
        menuHandler.setHeaderInteractable(false);
        anim.SetBool("SlideIn", true);
        Invoke("resetAnimator", 1f);
        RefreshSpecialOfferBundles();
    }

    public void playSlideOutAnimation() {
        menuHandler.setHeaderInteractable(false);
        anim.SetBool("SlideOut", true);
        Invoke("resetAnimator", 1f);
    }

    /// <summary>
    /// Clears both bools so neither stays set for the next slide, and re-enables the header that
    /// either animation locked.
    /// </summary>
    void resetAnimator() {
        menuHandler.setHeaderInteractable(true);
        anim.SetBool("SlideIn", false);
        anim.SetBool("SlideOut", false);
    }

    /// <summary>
    /// Each button index must also exist in specialPackagesBoughtArray, so that array needs at
    /// least specialOfferButtons.Length entries. A true flag disables the button and a false one
    /// enables it.
    /// </summary>
    void RefreshSpecialOfferBundles() {
        for (int i = 0; i < specialOfferButtons.Length; i++) {
            if (UserPrefs.specialPackagesBoughtArray[i]) {
                specialOfferButtons[i].interactable = false;
            }
            else {
                specialOfferButtons[i].interactable = true;
            }
        }
    }
}
