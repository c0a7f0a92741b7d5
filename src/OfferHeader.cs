using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// The top of an offer dialog: the offer's icon, the rubies it gives, its price and the time left.
/// </summary>
public class OfferHeader : MonoBehaviour
{
	public LoadTexture icon;
	public UILabel lblRubies;
	public UILabel lblDollar;
	public UILabel lblTime;

	public void BindData(PromotionVO vo)
	{
		icon.spriteName = vo.show_icon;
		lblRubies.text = Utils.FormattedNumber(vo.ruby_package);
	}

	/// <summary>
	/// The time left in seconds; an offer that has run out shows none.
	/// </summary>
	public void UpdatePromotionTime(int seconds)
	{
		lblTime.text = StringFormatter.FormatTime(seconds > 0 ? seconds : 0);
	}
}
