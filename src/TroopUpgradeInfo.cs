/*
 * A panel that deactivates its own GameObject when OnMaskClick is called.
 */
using UnityEngine;
/// <summary>
/// Troop upgrade info.
/// </summary>
public class TroopUpgradeInfo : MonoBehaviour {

	public DialogsManagerMask MaskPrefab;
	private DialogsManagerMask mask;

	void Start () {
	
	}

	void Update () {
	
	}

    public void OnMaskClick(){
        gameObject.SetActive(false);
    }
}
