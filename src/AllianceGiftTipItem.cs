/*
 * A list row whose label shows the localized alliance-gift help text.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class AllianceGiftTipItem : ListItem {
	public UILabel lblDesc;
	
	new public static string TypeName = "AllianceGiftTipItem";

	public override string Type
	{
		get
		{
			return TypeName;
		}
	}

	void Start() {
		lblDesc.text = DI18n.T ("dialogs.alliance-gift.helpdesc");
	}
}
