/*
 * Fixed offsets for placing the guidance avatar, each moving it only vertically. They are readonly
 * because a Vector2 cannot be const.
 */
using UnityEngine;

public class GuidanceAvatarPosition
{
	public static readonly Vector2 ChromeBottomMenuTopPositionOffset = new Vector2(0f, -396f);
    public static readonly Vector2 JobsPanelTopPositionOffset = new Vector2(0f, -200f);
	public static readonly Vector2 ScreenBottomPositionOffset = new Vector2(0f, -510f);
	public static readonly Vector2 ScreenTopPositionOffset = new Vector2(0f, -102f);
}
