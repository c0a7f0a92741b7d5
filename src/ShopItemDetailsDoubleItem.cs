/*
 * Row that holds two ShopItemDetailsItem halves; MessageContentItem fills them in pairs and hides
 * the right half for an odd last item.
 */
using UnityEngine;
using System;
 
 public class ShopItemDetailsDoubleItem:ListItem
 {
	public static string TypeName = "ShopItemDetailsDoubleItem";
	
	public override string Type
	{
		get{ return TypeName;}
	}
	
 	public ShopItemDetailsItem leftItem;
	public ShopItemDetailsItem rightItem;
 }
