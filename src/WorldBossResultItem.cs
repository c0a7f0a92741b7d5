/*
 * Shows one reward in the world boss result list: its icon, title and a count such as x3.
 */
using UnityEngine;

public class WorldBossResultItem : MonoBehaviour {

	public LoadTexture image;
	public UILabel lblNum;
	public UILabel lblName;

	public void Set(ShopItemVO vo, int num)
	{
		image.spriteName = vo.icon;
		lblName.text = vo.title;
		lblNum.text = "x" + num;
	}
}
