/*
 * Turns its own game object off as soon as the scene starts it.
 */
using UnityEngine;

public class PositionController : MonoBehaviour {
    private void Start() {
        gameObject.SetActive(false);
    }
}
