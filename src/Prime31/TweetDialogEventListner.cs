/*
 * Runs the tweet dialog. Start fills the input with a share link, and OK logs that text and looks
 * up the tagged SocialManager. Both OK and Close play the click sound and return to the previous
 * game state.
 */
using UnityEngine;
namespace Prime31
{
	public class TweetDialogEventListner : MonoBehaviour {
		public UIInput tweetTxt;
		

		// Use this for initialization
		void Start () {
			tweetTxt.value = "http://share.example/taxigame";
				
		}
		
		// Update is called once per frame
		void Update () {
		
		}
		
		void loginFailed( string error )
		{
			Debug.LogError( "Twitter login failed: " + error );
		}
		

		
		public void postTweet()
		{

			Debug.Log ("Post tweet msg : " + tweetTxt.value);

			// FindGameObjectWithTag returns null when no object carries the SocialManager tag, and
			// GetComponent on it then throws.
			var socialManager = GameObject.FindGameObjectWithTag("SocialManager").GetComponent<SocialManager>();
		}

		public void OnClickOK()
		{
			SingeltonBase<GameManager>.Instance.ChangeState (GameManager.SoundState.BUTTONCLICKSOUND);
			
			postTweet ();

 		SingeltonBase<GameManager>.Instance.ChangeState (GameManager.SoundState.BUTTONCLICKSOUND, SingeltonBase<GameManager>.Instance.GetPreviousGameState());
		}

		public void OnClickClose()
		{
			
			SingeltonBase<GameManager>.Instance.ChangeState (GameManager.SoundState.BUTTONCLICKSOUND, SingeltonBase<GameManager>.Instance.GetPreviousGameState());

		}
	}
}
