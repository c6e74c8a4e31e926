/*
 * On every GUI pass, rewrites the Info text with the player report, a blank line, and the tower
 * generator's string form.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour {
    [SerializeField]
    Text Info;
    [SerializeField]
    PlayerObserver Player;
    [SerializeField]
    RandomTerrainGen Towers;

    string content;

    void OnGUI() {
        content = Player.report() + "\n\n" + Towers;
        Info.text = content;
    }
}
