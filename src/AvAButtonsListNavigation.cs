/*
 * Pins the check sprite and label of AvA navigation buttons at fixed heights, y 20 and −8, while
 * keeping their x and z.
 */
using PrivetorUtilities;
using UnityEngine;

public class AvAButtonsListNavigation : ButtonsListNavigation
{
	protected override void OverrideCheckSpritePos(Transform transform)
	{
		Vector3 pos = transform.localPosition;
		pos.y = 20;
		transform.localPosition = pos;
	}
	
	protected override void OverrideLabelPos(Transform transform)
	{
		Vector3 pos = transform.localPosition;
		pos.y = -8;
		transform.localPosition = pos;
	}
}
