/*
 * Confirmation popup for vehicle upgrades and purchases. Start shows the shared popup message, and
 * Yes applies the action named by the current confirm state through VehicleUpgradeMenuListener or
 * VehicleMenuManager. Both buttons end in VEHICLESELECTIONMENU.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleUpgradeConfirmationListener : MonoBehaviour {

	public Text msgLabel;
	// Use this for initialization
	void Start () 
	{
		msgLabel.text = Constants.POPUP_MESSAGE;
	}
	
	public void NoClicked()
	{
		// The previous state is saved and put back after ChangeState, so whatever ChangeState
		// records as previous is discarded.
		GameManager.GameState prev = SingeltonBase<GameManager>.Instance.GetPreviousGameState ();
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.VEHICLESELECTIONMENU);
		SingeltonBase<GameManager>.Instance.SetPreviousGameState(prev);

		
		
	}

	public void YesClicked ()
	{
		// The current state selects the action. The out-of-coins and color states apply nothing,
		// and every path still returns to vehicle selection.
		if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () == GameManager.GameState.OUTOFCOINSHANDLINGUPGRADE)
		{

		}
		else if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () == GameManager.GameState.CONFIRMENGINEUPGRADE)
		{
			FindObjectOfType<VehicleUpgradeMenuListener> ().ApplyEngineUpgrade ();

		}
		else if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () == GameManager.GameState.CONFIRMBRAKESUPGRADE)
		{
			FindObjectOfType<VehicleUpgradeMenuListener> ().ApplyBrakesUpgrade ();
		} 
		else if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () == GameManager.GameState.CONFIRMTRANSMISSIONUPGRADE)
		{
			FindObjectOfType<VehicleUpgradeMenuListener> ().ApplyTransmissionUpgrade ();
		}
		else if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () == GameManager.GameState.CONFIRMSUSPENSIONUPGRADE)
		{
			FindObjectOfType<VehicleUpgradeMenuListener> ().ApplySuspensionUpgrade ();
		}
		else if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () == GameManager.GameState.CONFIRMCOLORUPGRADE)
		{
			
		}
		else if(SingeltonBase<GameManager>.Instance.GetCurrentGameState () == GameManager.GameState.VEHICLEUNLOCK)
		{
			// VEHICLEUNLOCK completes the purchase through the first VehicleMenuManager found.
			FindObjectOfType<VehicleMenuManager>().VehiclePurchaseSuccessfull();

		}
		SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.VEHICLESELECTIONMENU);
	}
}
