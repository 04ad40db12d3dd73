/*
 * Rate-us popup shown with the background enabled. Star buttons fill that many stars and open the
 * store half a second later, Review opens it at once, and Never, Skip and Later close without it.
 * Every exit turns sound back on when isAudioDisabled is set and moves GameManager to
 * LEVELCOMPLETE.
 */
using UnityEngine;

public class RateUsLocalize : MonoBehaviour {

	public UIButton[] stars; 

	// Use this for initialization
	void Start () 
	{
		SingeltonBase<SubMenusManager>.Instance.EnableBackground();
	}
	
	public void NeverClicked()
	{
		if (UserPrefs.isAudioDisabled) 
		{
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
			UserPrefs.isSound=true;
		}
		// Never and Review mark the rating as done through isRatesUS; Skip and Later leave it
		// unset.
		UserPrefs.isRatesUS = true; 
		SingeltonBase <GameManager>.Instance.ChangeState (GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.LEVELCOMPLETE);
		
	}
	
	public void SkipClicked()
	{
		if (UserPrefs.isAudioDisabled) 
		{
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
			UserPrefs.isSound=true;
		}
		SingeltonBase <GameManager>.Instance.ChangeState (GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.LEVELCOMPLETE);

	}
	
	public void ReviewClicked()
	{
		UserPrefs.isRatesUS = true;
		RateUs ();
	}
	
	public void LaterClicked()
	{
		if (UserPrefs.isAudioDisabled) 
		{
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
			UserPrefs.isSound=true;
		}
		SingeltonBase <GameManager>.Instance.ChangeState (GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.LEVELCOMPLETE);
	}
	
	// Update is called once per frame
	void Update ()
	{}

	void emptyStars()
	{
		for(int i=0;i < stars.Length;i++)
			stars[i].GetComponentInChildren<UISprite>().spriteName = "star1-empty-rate";
	}
	
	/// <summary>
	/// count must not exceed stars.Length. The store opens half a second later so the filled stars
	/// can be seen first.
	/// </summary>
	void fillStars(int count)
	{
		// For example, onClickStar3 fills stars 0 to 2 and leaves the rest as they were.
		for(int i=0;i < count;i++)
			stars[i].GetComponentInChildren<UISprite>().spriteName = "star1-fill-rate";
		Invoke("RateUs",0.5f);
	}
	
	public void onClickStar1()
	{
		fillStars(1);
	}
	
	public void onClickStar2()
	{
		fillStars(2);
	}
	
	public void onClickStar3()
	{
		fillStars(3);
	}
	
	public void onClickStar4()
	{
		fillStars(4);
	}
	
	public void onClickStar5()
	{
		fillStars(5);
	}
	
	void RateUs()
	{
		// The store link depends on isAmazonBuild, and the rest of the method runs the same for
		// both.
		if (UserPrefs.isAmazonBuild) {
			Application.OpenURL ("amzn://apps/android?p=com.example.taxigame"); 
		} else {
			
			Application.OpenURL ("market://details?id=com.example.taxigame"); 
		}
		// isRatesUS is set here too, so star clicks also mark the rating as done.
		UserPrefs.isRatesUS = true;
		Resources.UnloadUnusedAssets();
		if (UserPrefs.isAudioDisabled) 
		{
			SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.UNMUTESOUND);
			UserPrefs.isSound=true;
		}
		SingeltonBase <GameManager>.Instance.ChangeState (GameManager.SoundState.BUTTONCLICKSOUND,GameManager.GameState.LEVELCOMPLETE);
	}
}
