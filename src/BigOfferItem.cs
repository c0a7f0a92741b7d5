/// <summary>
/// The large offer row (display_type "big"): the offer row on a bigger layout.
/// </summary>
public class BigOfferItem : PaymentOfferItem
{
	public new static string TypeName = "BigOfferItem";

	public override string Type
	{
		get { return TypeName; }
	}
}
