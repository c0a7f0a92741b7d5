/*
 * Quest row that, when the claim button shows, shifts the label to x 180 instead of 40 and shows a
 * claim background behind it.
 */
using UnityEngine;

public class QuestsListQuestItem : QuestsListBasicQuestItem
{
	public UISprite ClaimBg;

	public float PaddingWithClaim = 180f;
	public float PaddingWithoutClaim = 40f;

	public override bool HasClaimButton
	{
		get { return base.HasClaimButton; }
		set
		{
			base.HasClaimButton = value;

			Vector3 pos = LabelField.gameObject.transform.localPosition;
			pos.x = value ? PaddingWithClaim : PaddingWithoutClaim;
			LabelField.gameObject.transform.localPosition = pos;

			ClaimBg.gameObject.SetActive(value);
		}
	}
}
