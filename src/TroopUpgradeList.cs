/*
 * A page holding a troop TableView and item template; Start only fills the localized description
 * when lblDesc is assigned.
 */
using PrivetorUtilities;
using UnityEngine;
public class TroopUpgradeList : BasicUIPage
{
    public UILabel lblDesc;
    public TableView tableView;
    public TroopUpgradeItem itemTemplate;
    void Start()
    {
        if(lblDesc != null)
        {
            lblDesc.text = DI18n.T("dialogs.troopupgrade.listdesc");
        }
    }
}
