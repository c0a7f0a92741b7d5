/*
 * Holds a reference to an AvA troop swap panel; its Awake is empty.
 */
using UnityEngine;
using PureMVC.Patterns;

public class AvATroopDialog : MonoBehaviour {
    public AvATroopSwapPanel troopSwapPanel;

    private void Awake() {
    }
}
