using UnityEngine;

/// <summary>
/// Popup for unlocking free mode. Cancel returns to the previous state, the video button shows a
/// rewarded ad, and unlock spends PlayerData cash when there is enough.
/// </summary>
public class UnlockModesEventListner : MonoBehaviour {
	
	public static Constants.GAME_MODE mode;
	public GameObject label_free;
	public GameObject label_career;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void onClickCancel()
	{
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND,SingeltonBase<GameManager>.Instance.GetPreviousGameState());
	}

	public void onClickWatchVideo()
	{
		SingeltonBase<AdsManager>.Instance.ShowRewardedVideo();
		
		
	}
	
	public void onClickUnlockMode()
	{
		// Affordability is read once before the deduction, so the out-of-coins branch below
		// reflects the balance at the time of the click.
		bool canBuy = SingeltonBase<PlayerData>.Instance.playerStats.currentCash >= PlayerData.freeModeUnlockPrice;
		if (canBuy)
		{
			SingeltonBase<PlayerData>.Instance.isFreeModeUnlocked = true;
			SingeltonBase<PlayerData>.Instance.SubtractCoins(PlayerData.freeModeUnlockPrice);
		}
		onClickCancel();
		if (!canBuy)
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.OUTOFCOINS);
	}
}
