/*
 * Holds references to one reward badge's rank, icon, background, name and might widgets.
 */
using UnityEngine;

public class ArenaSubRewardBadge : MonoBehaviour
{
	public UILabel lblRank;

	public UISprite rankIcon;

	public UISprite rankBg;

	public UILabel lblRankName;

	public UILabel lblMight;
}
