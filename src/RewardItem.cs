/*
 * A reward list row. Assigning Data stores the raw object and passes it as a RewardVO to SetData,
 * which picks the image sprite for known resource keys and writes the formatted num into the
 * description.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class RewardItem : DListItem
{
	public static string TypeName = "RewardItem";
	
	public override string Type
	{
		get { return TypeName; }
	}

	public override object Data
	{
		get { return rowData; }
		set
		{
			rowData = value;
			SetData(rowData as RewardVO);
		}

	}
	
	public void SetData(RewardVO vo)
    {
        // Keys other than these five leave the image sprite unchanged, but the description is
        // still set.
        switch(vo.key)
        {
	        case "food":
	            image.spriteName = "food";
	            break;
	        case "stone":
	            image.spriteName = "stone";
	            break;
	        case "wood":
	            image.spriteName = "wood";
	            break;
	        case "ore":
	            image.spriteName = "ore";
	            break;
	        case "gold":
	            image.spriteName = "gold";
	            break;
	    }
		
		description.text = vo.num.FormattedNumber();
	}
}
