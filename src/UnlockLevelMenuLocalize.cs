/*
 * Unlock-level popup over the level selection menu, whose canvas it hides while enabled. It offers
 * a rewarded video, a close button back to LEVELSELECTIONMENU, and an episode unlock through the
 * tagged episode carousel.
 */
using UnityEngine;

public class UnlockLevelMenuLocalize : MonoBehaviour {
	public UILabel lbl;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable() {
		// FindObjectOfType returns the first active LevelSelectionMenuManager. OnDisable shows its
		// canvas again, including when OnClickWatchVideo destroys this popup.
		FindObjectOfType<LevelSelectionMenuManager>().gameObject.GetComponent<Canvas>().enabled = false;
	}

	void OnDisable() {
		
		FindObjectOfType<LevelSelectionMenuManager>().gameObject.GetComponent<Canvas>().enabled = true;
	}

	public void OnClickWatchVideo(){
		
		SingeltonBase<AdsManager>.Instance.ShowRewardedVideo();
		Destroy (this.gameObject);
	}

	public void btnCloseClicked()
	{
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.LEVELSELECTIONMENU);		
	}
	
	public void bttnUnlockClicked()
	{
		// Font episode 1 unlocks episode 3 and font episode 2 unlocks episode 2; 0 does nothing.
		if (UserPrefs.currentFontEpisode == 0 ) 
		{
			
		}
		else if(UserPrefs.currentFontEpisode == 1)
		{
			GameObject.FindGameObjectWithTag ("EpisodeMenu").GetComponent<CarouselEventListenerNew>().UnlockEpisdoe (3);
			GameObject.FindGameObjectWithTag ("EpisodeMenu").GetComponent<CarouselEventListenerNew>().updateOverlay();
		}
		else if(UserPrefs.currentFontEpisode == 2)
		{			
			GameObject.FindGameObjectWithTag ("EpisodeMenu").GetComponent<CarouselEventListenerNew>().UnlockEpisdoe (2);
			GameObject.FindGameObjectWithTag ("EpisodeMenu").GetComponent<CarouselEventListenerNew>().updateOverlay();
		}
	}
}
