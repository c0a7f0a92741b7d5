/*
 * Runs a dialog for dismissing troops of one type. UpdateContent records the type and fills the
 * item row with its localized name and the city's current count. Dismiss reads the typed number
 * and passes it with that type to the dismissTroops callback, so UpdateContent must run first.
 */
using UnityEngine;
using System;

public class DismissTroopsDialog : MonoBehaviour
{
    public delegate void DismissTroops(int num, string type);
    
    public TroopUnitListItem item;
	public UIImageButton dismissButton;
	public UILabel describeLabel;
	public UILabel dismissLabel;
    
    /// <summary>
    /// Set only by UpdateContent and read by Dismiss.
    /// </summary>
    private string type;

    public DismissTroops dismissTroops;

    void Awake()
    {
        describeLabel.text = PrivetorUtilities.DI18n.T("dialogs.dismiss-troops.description");
        dismissLabel.text = PrivetorUtilities.DI18n.T("common.dismiss");
    }

    public void UpdateContent(string type)
    {
        this.type = type;
        this.item.UpdateContent(type, PrivetorUtilities.DI18n.T("troops." + type + ".name"), CityProxy.GetInstance().City.GetTroopNum(type));
    }

    private void Dismiss()
    {
        // Empty or non-numeric text is passed on as zero; the callback must
        // be assigned before this runs.
        int num;
        int.TryParse(this.item.inputTroopNum.text, out num);
        dismissTroops(num, type);
    }
}
