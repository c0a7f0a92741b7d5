/*
 * Models an upgrade fragment item: completion compares the owned count with a manifest-wide
 * target, and a per-item manifest switch decides whether the feature is on.
 */
using privetor;

public class RequirementFragment:BaseItem
{
    public string new_item = null;

    
    public int MaxQuantity
    {
        get{
            return System.Convert.ToInt32(ManifestProxy.manifestVO.common["unit_fragment_quantity"]);
        }
    }

    public bool IsEnough
    {
        get{
            return Owned >= MaxQuantity;
        }
    }
    public bool FeaturedOn
    {
        get
        {
            // With no item there is no name to look up, so the feature reads as off.
            if(item!=null)
            {
                return ManifestProxy.GetBooleanSwitch("unit_upgrade_fragment",item.name);
            }
            return false;
        }
    }
    public string OtainDesc {
        get{
            return PrivetorUtilities.DI18n.T("dialogs.troopupgrade.unlockfragmentdesc");
        }
    }

}
