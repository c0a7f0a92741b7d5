/*
 * A list cell for one troop slot in an arena fight list. SetData shows a troop sprite at a smaller
 * scale with its star level. Reset turns the cell back into an empty "add" slot at a larger scale,
 * with stars hidden and full alpha. A click goes to onItemClick when it is set.
 */
using UnityEngine;

public class ArenaFightListTroopDetailItem : ListItem
{
	public System.Action onItemClick;
	public LoadTexture texTroop;
	public TroopLevelStar troopLevelStar;
	
	#region ListItem methods 
	
	public static string TypeName = "ArenaFightListTroopDetailItem";
	public override string Type
	{
		get
		{
			return TypeName;
		}
	}
	#endregion
	
	public void SetData(string troopName, int troopLevel)
	{
		// A null or empty name falls back to the default sprite; any other name is lowercased and
		// used as the sprite name.
		if (string.IsNullOrEmpty(troopName))
		{
			texTroop.spriteName = "ota_default";
		}
		else
		{
			texTroop.spriteName = troopName.ToLower();
		}
		texTroop.gameObject.transform.localPosition = new Vector3(40, -38, 0);
		texTroop.gameObject.transform.localScale = new Vector3(80, 80, 1);
		troopLevelStar.gameObject.SetActive(true);
		troopLevelStar.SetStarCount(TroopConstants.LevelToStar(troopLevel));
	}
	
	public void Reset()
	{
		texTroop.spriteName = "pvp_add";
		texTroop.gameObject.transform.localPosition = new Vector3(38, -38, 0);
		texTroop.gameObject.transform.localScale = new Vector3(128, 128, 1);
		troopLevelStar.gameObject.SetActive(false);
		SetAlpha(1);
	}
	
	public void SetAlpha(float a)
	{
		texTroop.alpha = a;
	}
	
	void OnItemClick()
	{
		if (onItemClick != null)
		{
			onItemClick();
		}
	}
}
