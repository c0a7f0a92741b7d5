/*
 * One attribute row showing a total, a dragon share and a gear share as formatted numbers, with
 * three UpdateUI overloads for different kinds of input.
 */
using PrivetorUtilities;
using UnityEngine;

public class DragonPropertiesItem : MonoBehaviour
{
	[AutoBind]
	public UISprite skillIco;

	[AutoBind]
	public UILabel lblPropertiesName;

	[AutoBind]
	public UILabel lblTotalNum;

	[AutoBind]
	public UISprite arrowIco;

	[AutoBind]
	public UILabel lblDragonNum;

	[AutoBind]
	public UISprite addIco;

	[AutoBind]
	public UILabel lblGearsNum;

	/// <summary>
	/// Each part is cast to int before formatting, so any fractional part is dropped.
	/// </summary>
	public void UpdateUI(DragonDetailsVO.DragonAttribute attr)
	{
		lblTotalNum.text = Utils.FormattedNumber((int)attr.total);
		lblDragonNum.text = Utils.FormattedNumber((int)attr.dragon);
		lblGearsNum.text = Utils.FormattedNumber((int)attr.gear);
	}

	public void UpdateUI(int power)
	{
		lblTotalNum.text = Utils.FormattedNumber(power);
	}

	/// <summary>
	/// A single long value is credited wholly to the dragon, so the total equals it and gear shows
	/// 0.
	/// </summary>
	public void UpdateUI(long value)
	{
		lblDragonNum.text = Utils.FormattedNumber(value);
		lblTotalNum.text = Utils.FormattedNumber(value);
		lblGearsNum.text = "0";
	}

	/// <summary>
	/// The null checks on the gear and dragon labels let rows without them use this too; the dragon
	/// label is moved to local x 277 while keeping its y and z.
	/// </summary>
	public void HideTotalAndArmor()
	{
		lblTotalNum.gameObject.SetActive(value: false);
		if (lblGearsNum != null)
		{
			lblGearsNum.gameObject.SetActive(value: false);
		}
		if (lblDragonNum != null)
		{
			Vector3 localPosition = lblDragonNum.transform.localPosition;
			localPosition.x = 277f;
			lblDragonNum.transform.localPosition = localPosition;
		}
	}
}
