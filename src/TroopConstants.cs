/*
 * Troop name strings plus static helpers for level display and label layout. ColorByLv and
 * LevelToStar split levels into the bands 1-5, 6-10, 11-15, 16-19 and 20, and AlignText places
 * UILabels in a row.
 */
using System.Collections.Generic;
using UnityEngine;

public class TroopConstants
{
	public TroopConstants ()
	{
	}
	
	public static readonly string ALL = "all";
	public static readonly string BATTLE_DRAGON = "BattleDragon";
	public static readonly string CONSCRIPT = "Conscript";
	public static readonly string HALBERDSMAN = "Halberdsman";
	public static readonly string MINOTAUR = "Minotaur";
	public static readonly string SPY = "Spy";
	public static readonly string LONGBOWMAN = "Longbowman";
	public static readonly string SWIFT_STRIKE_DRAGON = "SwiftStrikeDragon";
	public static readonly string ARMORED_TRANSPORT = "ArmoredTransport";
	public static readonly string PORTER = "Porter";
	public static readonly string FIRE_MIRROR = "FireMirror";
	public static readonly string GIANT = "Giant";
	public static readonly string SKEUOPHOROI = "Skeuophoroi";
	public static readonly string GREAT_DRAGON = "great_dragon";
	public static readonly string WATER_DRAGON = "water_dragon";
	
	public static readonly string FANG_TOOTH 			= "Fangtooth";
	
	//ava new troops
	public static readonly string NIGHTSHADE_DRAGON_TROOP 		= "NightshadeDragonTroop";
	public static readonly string EARTH_DRAGON_TROOP 			= "EarthDragonTroop";
	
	/// <summary>
	/// Tests bands from the lowest up and returns a hex colour with no leading #. Level 12 fails
	/// the first two tests and gets 008bbe. Level 0 or below lands in the first band.
	/// </summary>
	public static string ColorByLv(int level) 
	{
		if(level <= 5)
			return "4b4b4b";//无色
		if(level <= 10)
			return "119003";//绿色
		if(level <= 15)
			return "008bbe";//蓝色
		if(level <= 19)
			return "8512b5";//紫色
		return "e86709"; //橙色
	}
		
	/// <summary>
	/// Only type 1 acts. It puts each label on the first label's row and advances x by
	/// relativeSize.x times scale.x, so a label at x 10 with 0.5 and 40 puts the next at 30. An
	/// empty list does nothing.
	/// </summary>
	public static void AlignText (IList<UILabel> lists,int type = 1,float start = 0,float end = 0)
	{
		if (type == 1 && lists.Count > 0)
		{
			var y = lists[0].transform.localPosition.y;
			var x = lists[0].transform.localPosition.x;
			
			foreach(var lable in lists)
			{
				var temp = lable.transform.localPosition;
				temp.x = x;//x
				temp.y = y;
				lable.transform.localPosition = temp;
				
				var increse = lable.relativeSize.x * lable.transform.localScale.x;
				x+=increse;	
			}	
		}	
	}
	
	/// <summary>
	/// Unlike ColorByLv, levels below 1 or above 20 give 0 stars.
	/// </summary>
	public static int LevelToStar (int level)
	{
		int star = 0;
		if (level >= 1 && level <= 5)
			star = 1;
		else if (level >= 6 && level <= 10)
			star = 2;
		else if (level >= 11 && level <= 15)
			star = 3;
		else if (level >= 16 && level <= 19)
			star = 4;
		else if (level == 20)
			star = 5;
		return star;
	}
}
