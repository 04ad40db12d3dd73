/*
 * Swaps a pedestrian for its ragdoll when the player's vehicle hits it, and plays a male or female
 * death sound.
 */
using UnityEngine;

public class PedestrianCollision : MonoBehaviour {
    GameObject doll;
    public bool isMale;
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.CompareTag("Player"))
        {
            // The first child is detached before the pedestrian is deactivated, so it stays active
            // in the scene.
            doll = transform.GetChild(0).gameObject;
            doll.transform.SetParent(null);
            doll.SetActive(true);

            if(isMale)
            {
                SoundManager.Instance.PlayDeathSound();
            }
            else
            {
                SoundManager.Instance.PlayFemaleDeathSound();
            }
            
            gameObject.SetActive(false);
        }
    }
}
