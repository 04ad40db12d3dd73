/*
 * Shows the new-episode popup and, on confirm, tells the tagged carousel menu to unlock an episode
 * and refresh its overlay.
 */
using UnityEngine;

public class NewEpisodeUnlocked : MonoBehaviour {
	public UILabel lblEpisodeName;
	// Use this for initialization
	void Start () {
	
		// Only episode numbers 2 and 3 set the label; any other value leaves it as authored.
		if (UserPrefs.unlockedEpisodeNumber == 2) {
			lblEpisodeName.text = "";
		} else if (UserPrefs.unlockedEpisodeNumber == 3) {
			lblEpisodeName.text = "";
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void LevelUnlockedOk()
	{
		// Font episode 1 unlocks episode 3 and font episode 2 unlocks episode 2; 0 does nothing.
		switch (UserPrefs.currentFontEpisode) {
		case 0:
			break;
		case 1:
			GameObject.FindGameObjectWithTag("CarouselMenu").GetComponent<CarouselEventListenerNew>().UnlockEpisdoe(3);
			GameObject.FindGameObjectWithTag("CarouselMenu").GetComponent<CarouselEventListenerNew>().updateOverlay();
			break;
		case 2:
			GameObject.FindGameObjectWithTag("CarouselMenu").GetComponent<CarouselEventListenerNew>().UnlockEpisdoe(2);
			GameObject.FindGameObjectWithTag("CarouselMenu").GetComponent<CarouselEventListenerNew>().updateOverlay();
			break;
			}
	}
}
