/*
 * List row for one language option. Setting Data stores the value and shows the text
 * HardCodeString returns for its string form. OnCheck reports the row's itemIndex with the
 * CHECK_BTN type through checkHandler.
 */
using UnityEngine;
using System;

using PrivetorUtilities;

public class SettingLanguageItem:ListItem
{
	public static string TypeName = "SettingLanguageItem";
	
	public override string Type
	{
		get{ return TypeName;}
	}
	
	public UILabel lblSettings;
	
	public override object Data
	{
		get { return rowData; }
		set {
			rowData = value;
			// ToString is called on the value, so Data must not be set to null.
			lblSettings.text = HardCodeString.instance().GetLanguageList(value.ToString());
		}
	}

	
	public event EventHandler<ListItem.ItemEventArgs> checkHandler;
	
	public UICheckbox cbxSettings;
	
	public void OnCheck()
	{
		checkHandler(this, new ListItem.ItemEventArgs(itemIndex, (int)ButtonEventType.CHECK_BTN));
	}
}
