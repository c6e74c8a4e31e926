/*
 * Reports the player's world position and Euler rotation as text.
 */
using UnityEngine;

public class PlayerObserver : MonoBehaviour {
    public string report() {
        return "Player at " + transform.position + ", facing " + transform.rotation.eulerAngles;
    }
}
