/*
 * When an object tagged Brironor hits this collider, a splash sound plays; if it enters the
 * trigger instead, the HUD respawn also runs after a delay.
 */
using UnityEngine;

public class WaterSplash : MonoBehaviour {
    public HUDMenuEventListner hud;
    private void OnCollisionEnter(Collision col) {
        if (col.collider.tag == "Brironor") {
            SingeltonBase<SoundManager>.Instance.WaterSplashSoundOneShot();
        }
    }

    void OnTriggerEnter(Collider col) {
        if (col.tag == "Brironor") {
            SingeltonBase<SoundManager>.Instance.WaterSplashSoundOneShot();
            // Invoke looks up Respawn by name, so renaming that method stops the respawn.
            Invoke("Respawn",1.5f);
        }
    }

    void Respawn() {
        hud.OnClickRespawnButton();
    }
}
