/*
 * Server response holding a success flag and armor packs under two string keys.
 */
using UnityEngine;
using System.Collections.Generic;
using privetor;

// 获取龙装备数据list
public class DragonArmorPackResponse:BaseVO
{
	public bool success;
	public Dictionary<string, Dictionary<string, DragonArmorPack>> armor_packs;

	public DragonArmorPackResponse ()
	{
	}
}
