/*
 * Shows one shop item's icon, its title and its owned count, for example "x3" when three are
 * owned.
 */
using UnityEngine;
using PrivetorUtilities;

public class LeaderBoardRewardsItem : MonoBehaviour
{
	public LoadTexture image;
	public UILabel name;
	public UILabel owned;
	public UISprite bg;
	
	public void  SetData(ShopItemVO vo)
	{
		image.spriteName = vo.icon;
		name.text = vo.title;
		owned.text = "x" + vo.ownedNum;
	}
}
