/*
 * A troop list item that hands its Max button to the owning AvASelectTroopsList, which passes
 * back, by ref, the count to show and the slider value.
 */
using System;
using UnityEngine;

public class AvATroopUnitListItem : TroopUnitListItem
{
	public static new string TypeName = "AvATroopUnitListItem";

	public override string Type {
		get {return TypeName;}
	}

	protected override void OnMaxButtonPressed() {
		var lst = this.owner as AvASelectTroopsList;
		long num = 0;
		float maxValue = 1f;
		lst.OnMaxButtonClick (maxNum, type, ref num, ref maxValue);
		inputTroopNum.text = num.ToString();
		sliderAdjuster.sliderValue = maxValue;
	}
}
