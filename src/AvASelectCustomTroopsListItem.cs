/*
 * Troop selection row for alliance-versus-alliance marches: it hides the load capacity label and
 * caps the troop power factor from the tier table.
 */
using UnityEngine;

public class AvASelectCustomTroopsListItem : SelectCustomTroopsListItem
{

    new public static string TypeName = "AvASelectCustomTroopsListItem";

    override public void SetData(int troopIdx, ArenaProxy.ArenaTroopVO troop, bool bUseMarchTime)
    {        
        base.SetData(troopIdx, troop, bUseMarchTime);
        this.lblLoadCapacity.gameObject.SetActive(false);
   }

    
    
    protected override void InstantTroopSetting()
    {
        base.InstantTroopSetting();
        AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        // The tier row is keyed by the player's tier number as a string, and its march_limit
        // becomes maxPowerFactor.
        string tierKey = "" + proxy.MyTier;
        CSV_Tier info=CSVReader.DT_AVA_TIER.GetItem<CSV_Tier>(tierKey);
        float tierValue = info.march_limit;
        this.troopSetting.maxPowerFactor = tierValue;
    }
}
