/*
 * Builds a three-page troop upgrade dialog by instantiating the list, lock and unlock prefabs in
 * Awake and registering each page with the SliderSwapPanel under the PAGEID keys.
 */
using UnityEngine;
//this is a combination of troop list and unlock as new requirement.
public class TroopUpgradeDialog : MonoBehaviour {
    /// <summary>
    /// Keys the pages are registered under in Awake.
    /// </summary>
    public const string PAGEID_LIST = "list";
    public const string PAGEID_LOCK = "lock";
    public const string PAGEID_UNLOCK = "unlock";
    public SliderSwapPanel swap;
    public TroopUpgradeList listPrefab;
    public TroopUpgradeLock lockPrefab;
    public TroopUpgradeUnLock unLockPrefab;
    /// <summary>
    /// Hidden from the inspector because these instances exist only after Awake creates them.
    /// </summary>
    [HideInInspector]public TroopUpgradeList troopList;
    [HideInInspector]public TroopUpgradeLock troopLock;
    [HideInInspector]public TroopUpgradeUnLock troopUnLock;
    public void Awake(){
        troopList = Instantiate(listPrefab) as TroopUpgradeList;
        troopLock = Instantiate(lockPrefab) as TroopUpgradeLock;
        troopUnLock = Instantiate(unLockPrefab) as TroopUpgradeUnLock;
        swap.AddPage(PAGEID_LIST,troopList.gameObject);
        swap.AddPage(PAGEID_LOCK,troopLock.gameObject);
        swap.AddPage(PAGEID_UNLOCK,troopUnLock.gameObject);
    }
}
