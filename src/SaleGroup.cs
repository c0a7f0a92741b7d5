using UnityEngine;

/// <summary>
/// The price block of a list row: the price in gems, and on a sale the old price struck through
/// above it. Laid out as ShopListItem.SetSalesLabel lays out the shop rows.
/// </summary>
public class SaleGroup : MonoBehaviour
{
	public UISlicedSprite saleIco;
	public UISprite saleGemIco;
	public UILabel saleGemLabel;
	public UISprite costIco;
	public UILabel costLabel;
	public UISprite GemBG;
	public UISlicedSprite saleLineIco;

	public void SetSalesLabel(bool discount, float baseHeight, int price, int salePrice)
	{
		costIco.gameObject.SetActive(discount);
		costLabel.gameObject.SetActive(discount);
		saleIco.gameObject.SetActive(discount);
		saleLineIco.gameObject.SetActive(discount);
		saleGemIco.gameObject.SetActive(true);
		saleGemLabel.gameObject.SetActive(true);

		// On a sale the gem row sits in the middle under the old price, otherwise lower down.
		float height = discount ? baseHeight - 27.2f : baseHeight - 15;
		var pos = saleGemIco.transform.localPosition;
		pos.y = height + 2.6f;
		saleGemIco.transform.localPosition = pos;
		pos = saleGemLabel.transform.localPosition;
		pos.y = height + 1.6f;
		saleGemLabel.transform.localPosition = pos;
		pos = GemBG.transform.localPosition;
		pos.y = height;
		GemBG.transform.localPosition = pos;

		if (discount)
		{
			costLabel.text = PrivetorUtilities.Utils.FormattedNumber(price);
			Vector3 scale = saleLineIco.transform.localScale;
			scale.x = costLabel.relativeSize.x * costLabel.transform.localScale.x;
			saleLineIco.transform.localScale = scale;
		}
		saleGemLabel.text = PrivetorUtilities.Utils.FormattedNumber(discount ? salePrice : price);
	}
}
