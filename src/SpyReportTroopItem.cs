/*
 * List row for a spy report troop entry, built from a string/int pair. The lowercased name picks
 * the sprite and the localized title.
 */
using PrivetorUtilities;
using UnityEngine;
using System.Collections.Generic;

public class SpyReportTroopItem : DListItem
{
	public static string TypeName = "SpyReportTroopItem";

    public override string Type { get { return TypeName; } }

    public override void UpdateContent()
    {
		KeyValuePair<string,int> core = (KeyValuePair<string,int>)_data;
		image.spriteName = core.Key.ToLower();
		title.text = PrivetorUtilities.DI18n.T("troops."+core.Key.ToLower()+".name");
		// A negative count shows an empty description instead of a number.
		description.text = core.Value >= 0? core.Value.ToString() : string.Empty;
    }
}
