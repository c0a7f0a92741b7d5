/*
 * Ties the AllianceInfoPanel dialog content to the "allianceShopInfo" ID, the same ID that panel
 * closes.
 */
using UnityEngine;

public class AllianceShopInfoMediator : DialogMediator<AllianceInfoPanel>
{
    public new const string NAME = "allianceShopInfo";

    public AllianceShopInfoMediator() : base(NAME, NAME)
    {
    }
}
