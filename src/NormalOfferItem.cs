using UnityEngine;

/// <summary>
/// The usual offer row. While shown it counts the offer's time down and, when the offer runs out,
/// asks for the offers again (UPDATE_PROMOTION).
/// </summary>
public class NormalOfferItem : PaymentOfferItem
{
	public const string UPDATE_PROMOTION = "updatePromotion";
	public new static string TypeName = "NormalOfferItem";

	private bool expired;

	public override string Type
	{
		get { return TypeName; }
	}

	public override void UpdateContent()
	{
		base.UpdateContent();
		expired = Promotion != null && Promotion.RemainingTime <= 0;
	}

	private void Update()
	{
		PromotionVO vo = Promotion;
		if (vo == null || expired)
		{
			return;
		}
		vo.RemainingTime = Mathf.Max(0, vo.end_at - ApplicationVO.CurrentServerTime);
		lblTime.text = StringFormatter.FormatTime(vo.RemainingTime);
		if (vo.RemainingTime <= 0)
		{
			expired = true;
			Raise(UPDATE_PROMOTION);
		}
	}
}
