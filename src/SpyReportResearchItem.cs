/*
 * List row for a spy report research entry. Its data must be a string/int pair: the lowercased key
 * picks both the sprite and the localized name key, and the value is shown as "Level N".
 */
using PrivetorUtilities;
using UnityEngine;
using System.Collections.Generic;

public class SpyReportResearchItem : DListItem
{
	public static string TypeName = "SpyReportResearchItem";

    public override string Type { get { return TypeName; } }

    public override void UpdateContent()
    {
		KeyValuePair<string,int> core = (KeyValuePair<string,int>)_data;
		image.spriteName = core.Key.ToLower();
		title.text = PrivetorUtilities.DI18n.T("research."+core.Key.ToLower()+".name");
		description.text = string.Format("Level {0}", core.Value.ToString());
    }
}
