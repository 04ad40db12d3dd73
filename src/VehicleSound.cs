/*
 * Mutes the car controller's sounds every frame, except during gameplay with sound enabled in user
 * preferences.
 */
using UnityEngine;

public class VehicleSound : MonoBehaviour {
    bool isSoundOn = false;
    void Start() {
    }

    void Update() {
        // This runs every frame, so a game state or preference change takes effect on the next
        // frame.
        if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.GAMEPLAY && UserPrefs.isSound)
        {
            GetComponent<RCC_CarControllerV3>().unMuteSounds();
        }
        else
        {
            GetComponent<RCC_CarControllerV3>().muteSounds();
        }
    }
}
