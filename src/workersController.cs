/*
 * When a CityBus collides with it, or outside code calls HitonGround, it sets the animator's isHit
 * flag and destroys the object four seconds later.
 */
using UnityEngine;

public class workersController : MonoBehaviour {
    Animator animator;
    void Start() {
        animator = GetComponent<Animator>();
    }
    // Update is called once per frame
    void Update() {
    }

    void OnCollisionEnter(Collision collisionInfo) {
        if (collisionInfo.gameObject.CompareTag("CityBus")) {
            HitonGround();
        }
    }

    public void HitonGround() {
        // The animator is fetched here too, in case HitonGround is called before Start has run.
        if (!animator) {
            animator = GetComponent<Animator>();
        }
        animator.SetBool("isHit", true);
        // Each call schedules its own destroy, and Invoke finds destroyme by name.
        Invoke("destroyme", 4.0f);
    }

    void destroyme() {
        Destroy(gameObject);
    }

    void resume() {

        animator.SetBool("isHit", false);
    }
}
