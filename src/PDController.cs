using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Start and Update are empty, so this component adds no behaviour.
/// </summary>
public class PDController : MonoBehaviour {
    private void Start() {
    }
    // Update is called once per frame
    void Update() {
    }
}
