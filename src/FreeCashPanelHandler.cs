/*
 * Runs a free-coins panel. Three one-time actions (Twitter, Facebook and review) each log an
 * analytics event, set their PlayerData flag, open an external page and pay
 * Constants.rewardedCashAmount coins, while the video option is handed to AdsManager.
 * refreshRewardStatus shows claimed options with the rewarded sprite and hides their buttons, and
 * every action ends by calling it. The slide animations lock the MenuHandler header until
 * resetAnimator runs one second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeCashPanelHandler : MonoBehaviour {
	public MenuHandler menuHandler;
	public Animator anim;
	[Header("BG Images")]
	public Image videoBgImage;
	public Image fbBgImage;
	public Image twitterBgImage;
	public Image reviewBgImage;
	[Header("Button GameObjects")]
	public GameObject videoButton;
	public GameObject fbButton;
	public GameObject twitterButton;
	public GameObject reviewButton;
	[Header("Button Sprites")]
	public Sprite rewardedSprite;

	// Use this for initialization
	void Start () {
		// Runs before the Animator fallback, since it needs only PlayerData and the image and
		// button references.
		refreshRewardStatus ();
		if (!anim) {
			anim = GetComponent<Animator> ();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Only ever hides buttons; nothing here turns one back on, and the video option has no flag,
	/// so it is never hidden.
	/// </summary>
	public void refreshRewardStatus(){
		if (SingeltonBase<PlayerData>.Instance.isTwitterRewarded) {
			twitterBgImage.sprite = rewardedSprite;
			twitterButton.SetActive (false);
		}
		if (SingeltonBase<PlayerData>.Instance.isFacebookRewarded) {
			fbBgImage.sprite = rewardedSprite;
			fbButton.SetActive (false);
		}
		if (SingeltonBase<PlayerData>.Instance.isReviewRewarded) {
			reviewBgImage.sprite = rewardedSprite;
			reviewButton.SetActive (false);
		}
		// Refreshes the header of the MenuHandler two levels up, and is skipped when the object
		// has no grandparent.
		if (transform.parent.parent != null) {
			transform.parent.parent.GetComponent<MenuHandler> ().updateHeader ();
		}
	}

	public void twitterReward(){
		if (!SingeltonBase<PlayerData>.Instance.isTwitterRewarded) {
			SingeltonBase<GAManager>.Instance.LogDesignEvent ("FreeCash:Twitter");
			// The flag is set before the page opens and coins are added, so each reward is
			// paid only once; later taps just refresh the panel.
			SingeltonBase<PlayerData>.Instance.isTwitterRewarded = true;
			Application.OpenURL ("https://twitter.com/example_studio");
			SingeltonBase<PlayerData>.Instance.AddCoins (Constants.rewardedCashAmount);
			SingeltonBase<PlayerData>.Instance.RefreshStatus ();
		}
		refreshRewardStatus ();
	}

	public void facebookReward(){
		if (!SingeltonBase<PlayerData>.Instance.isFacebookRewarded) {
			SingeltonBase<GAManager>.Instance.LogDesignEvent ("FreeCash:Facebook");
			SingeltonBase<PlayerData>.Instance.isFacebookRewarded = true;
			Application.OpenURL ("https://www.facebook.com/example-studio/");
			SingeltonBase<PlayerData>.Instance.AddCoins (Constants.rewardedCashAmount);
			SingeltonBase<PlayerData>.Instance.RefreshStatus ();
		}
		refreshRewardStatus ();
	}

	public void videoReward(){
		// No flag, event or coins are handled here; this only starts the ad through AdsManager
		// before refreshing the panel.
		SingeltonBase<AdsManager>.Instance.ShowRewardedVideo ();
		refreshRewardStatus ();
	}

	public void reviewReward(){
		if (!SingeltonBase<PlayerData>.Instance.isReviewRewarded) {
			SingeltonBase<GAManager>.Instance.LogDesignEvent ("FreeCash:Review");
			SingeltonBase<PlayerData>.Instance.isReviewRewarded = true;
			// The build flag picks which store link opens for the review.
			if (UserPrefs.isAmazonBuild) {
				Application.OpenURL ("amzn://apps/android?p=com.example.citycabgame");
			} else {
				Application.OpenURL ("market://details?id=com.example.citycabgame");
			}
			SingeltonBase<PlayerData>.Instance.AddCoins (Constants.rewardedCashAmount);
			SingeltonBase<PlayerData>.Instance.RefreshStatus ();
		}
		refreshRewardStatus ();
	}

	public void Back(){
		// Back only returns to the main menu or the vehicle selection menu it came from; any other
		// pair of states leaves the tap with no effect.
		if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () == GameManager.GameState.FREECASHMENU && SingeltonBase<GameManager>.Instance.GetPreviousGameState () == GameManager.GameState.MAINMENU) {
			SingeltonBase<MenuHandler>.Instance.SwitchPreviousMenu (GameManager.GameState.MAINMENU);
		} else if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () == GameManager.GameState.FREECASHMENU && SingeltonBase<GameManager>.Instance.GetPreviousGameState () == GameManager.GameState.VEHICLESELECTIONMENU) {
			SingeltonBase<MenuHandler>.Instance.SwitchPreviousMenu (GameManager.GameState.VEHICLESELECTIONMENU);
		}
	}

	public void playSlideInAnimation(){
		menuHandler.setHeaderInteractable (false);
		refreshRewardStatus ();
		anim.SetBool ("SlideIn", true);
		// Invoke finds the method by name, so renaming resetAnimator would quietly stop the header
		// from unlocking after the one-second delay.
		Invoke ("resetAnimator", 1.0f);
	}

	public void playSlideOutAnimation(){
		menuHandler.setHeaderInteractable (false);
		anim.SetBool ("SlideOut", true);
		Invoke ("resetAnimator", 1.0f);
	}

	/// <summary>
	/// Clears both bools so the next slide is seen as a fresh change, and gives header input back.
	/// </summary>
	void resetAnimator(){
		menuHandler.setHeaderInteractable (true);
		anim.SetBool ("SlideIn", false);
		anim.SetBool ("SlideOut", false);
	}
}
