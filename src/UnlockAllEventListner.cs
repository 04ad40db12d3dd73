using UnityEngine;

/// <summary>
/// Unlock-all prompt; the prefab flag picks where No returns to.
/// </summary>
public class UnlockAllEventListner : MonoBehaviour {

	public UILabel lbl;
	public bool isUnlockLevelPrefab;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void YesBtnClicked()
	{
	}

	public void NoBtn()
	{
		// The level-unlock version returns to level selection, the other one to the main menu.
		if (isUnlockLevelPrefab) {
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.LEVELSELECTIONMENU);			
		} else {
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.MAINMENU);			
		}
	}
}
