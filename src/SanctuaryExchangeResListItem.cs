/*
 * One resource row in the exchange popup, keeping a slider and a numeric input in step. Both
 * controls clamp to ResMax, the step cap passed in as resTopLimit, and report the new value
 * through onSelectChange.
 */
using UnityEngine;
using PrivetorUtilities;

public class SanctuaryExchangeResListItem : MonoBehaviour
{
	public UISlider slider;
	public UIInput input;
	public UILabel lblOwned;
	public UILabel lblResName;
	public UILabel lblLimit;
	public UISprite resIcon;
	public System.Action<string, long> onSelectChange;
	private long redeemableMax;
	private string resType;
	private long ResMax;

	public void Init(string resType, long redeemableMax, long resTopLimit, long remainRedeemable, long ownedResQty, System.Action<string, long> onChanged)
	{
		this.resType = resType;
		this.redeemableMax = redeemableMax;
		ResMax = resTopLimit;
		lblOwned.text = string.Empty;
		// Capitalises only the first letter, so "food" gives resource_Food_icon.
		resIcon.spriteName = "resource_" + resType.Substring(0, 1).ToUpper() + resType.Substring(1) + "_icon";
		lblOwned.text = DI18n.T("common.owned") + ": " + DOAMath.NumSimlify(ownedResQty, false);
		lblResName.text = DI18n.T("common." + resType);
		lblLimit.text = DI18n.T("sanctuary.remaningresouce.daily") + ": " + remainRedeemable;
		input.OnChanged = OnInputChanged;
		input.text = "0";
		slider.sliderValue = 0f;
		slider.eventReceiver = gameObject;
		slider.functionName = "OnSliderValueChange";
		onSelectChange = onChanged;
	}

	void OnInputChanged(UIInput input, string prevstr, string curstr)
	{
		long qty = 0;
		// Empty text resets to 0, and a number is clamped to 0..ResMax. Unparsable text reverts to
		// the previous text if that parses, with qty taking that value, and otherwise to 0.
		if(string.IsNullOrEmpty(curstr))
		{
			input.text = "0";
		}
		else if(long.TryParse(curstr, out qty))
		{
			if(qty < 0)
			{
				qty = 0;
			}
			qty = (long)Mathf.Min((float)ResMax, (float)qty);
			input.text = qty.ToString();
		}
		else if(long.TryParse(prevstr, out qty))
		{
			input.text = prevstr;
		}
		else
		{
			input.text = "0";
		}

		// The receiver is detached while the value is set, so the change cannot call
		// OnSliderValueChange and rewrite the input. It is restored afterwards.
		GameObject receiver = slider.eventReceiver;
		slider.eventReceiver = null;
		// When redeemableMax is 0 the slider is set to 0 instead of dividing qty by ResMax.
		slider.sliderValue = redeemableMax == 0 ? 0f : (float)qty / (float)ResMax;
		slider.eventReceiver = receiver;
		if(onSelectChange != null)
		{
			onSelectChange(resType, qty);
		}
	}

	void OnSliderValueChange()
	{
		float value = slider.sliderValue;
		long qty = 0;
		// A full slider maps exactly to ResMax. Other positions truncate: 0.5 with ResMax 7 gives
		// 3.
		if(value == 1f)
		{
			qty = ResMax;
		}
		else
		{
			qty = (long)(value * ResMax);
		}
		input.text = qty.ToString();
		if(onSelectChange != null)
		{
			onSelectChange(resType, qty);
		}
	}
}
