using UnityEngine;
using System.Collections.Generic;

public class FestivalVO
{
	public int id;
	public string type;
	public string title; //Festival name
	public string desc;  //Festival desc
	public string headerSkin;
	public string itemSkin;
	public string ani_type;
	public List<ShopItemVO> items;
	public int endTime;
	/// <summary>
	/// Remaining seconds as given by the server. It is stored apart from endTime and is not kept up
	/// to date on the client.
	/// </summary>
	public int RemainingTime;  //Remaining time until festival ends
}
