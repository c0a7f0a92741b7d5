/*
 * List row that shows a name and description from a string dictionary and highlights itself when
 * its "visible" entry is "true".
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MoreInfoItem : DListItem
{
	public static String TypeName = "moreInfoItem";
	public UILabel uiName;
	public UILabel uiDesc;
	public UISlicedSprite uiHighLight;

	[HideInInspector]
	public Color textColor;

	public override String Type
	{
		get{ return TypeName; }
	}

	protected override void Awake()
	{
		uiHighLight.gameObject.SetActive(true);
		// The label's authored color is kept so that rows without the highlight can return to it.
		textColor = uiName.color;
	}
	
	public override void UpdateContent ()
	{
		Dictionary< string , string > infoItemData = rowData as Dictionary< string , string >;
		if ( infoItemData != null )
		{
			// Any value other than exactly "true" counts as not visible; all three keys must exist
			// or the indexer throws.
			bool isLevelVisible = infoItemData["visible"] == "true" ? true : false;
			uiName.text = infoItemData["name"];
			uiDesc.text = infoItemData["desc"];
			uiName.color = isLevelVisible ? Color.white : textColor;
			uiDesc.color = isLevelVisible ? Color.white : textColor;
			uiHighLight.gameObject.SetActive(isLevelVisible);
		}
	}
}
