/*
 * Entering a trigger tagged Env asks the HUD to scale its respawn button, at most once every three
 * seconds.
 */
using UnityEngine;

public class respawnTrigger : MonoBehaviour {
    public HUDMenuEventListner HUD;
    bool isScaling;
    void OnTriggerEnter(Collider col) {
        if (col.tag == "Env" && !isScaling) {
            HUD.scaleRespawnButton();
            // This flag blocks repeat calls until scaleOver clears it.
            isScaling = true;
            Invoke("scaleOver", 3.0f);
        }
    }

    void scaleOver() {
        isScaling = false;
    }
}
