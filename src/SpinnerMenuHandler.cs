/*
 * Holds a UI text label whose message SetText replaces.
 */
using UnityEngine;

using UnityEngine.UI;



public class SpinnerMenuHandler : MonoBehaviour 
{
	public Text textLbl;

	public void SetText(string text)
	{
		textLbl.text = text;
	}
}
