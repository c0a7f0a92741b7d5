using UnityEngine;

/// <summary>
/// One prize in the link game's list of collected pairs: its icon, its quantity and the mark of a
/// special prize.
/// </summary>
public class LinkGameRewardItem : MonoBehaviour
{
	public LoadTexture Image;
	public UILabel Num;
	public GameObject mask;
}
