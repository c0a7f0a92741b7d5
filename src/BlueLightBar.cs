/*
 * A progress bar toward the current blue light tier. UpdateBar sets the slider to playerRuby /
 * currentTierRuby and shows how many rubies remain.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BlueLightBar : MonoBehaviour {
	public UISlider sliderBar;
	public UILabel lblBar;
	public UILabel lblDesc;

	public event EventHandler OnChestHandler;

	private void Start(){
		SetLblDesc(PrivetorUtilities.DI18n.T ("payment.banner.bluelight.description"));
	}
	
	private void SetSliderValue(int buyRuby, int totalRuby){
		// A zero total would divide by zero, so the bar reads 0. Otherwise, for example, 30 of 120
		// gives 0.25.
		if (totalRuby == 0) {
			sliderBar.sliderValue = 0;		
		} else {
			sliderBar.sliderValue = (buyRuby*1.0f)/totalRuby;
		}
	}

	private void SetLblBar(string str){
		lblBar.text = str;
	}

	private void SetLblDesc(string desc){
		lblDesc.text = desc;
	}

	private void OnChest(){
		OnChestHandler(this, EventArgs.Empty);
	}

	public void UpdateBar(BlueLightVO vo){
		SetSliderValue (vo.playerRuby,vo.currentTierRuby);

		var m = new Dictionary<string, object>();
		// left_ruby is currentTierRuby minus playerRuby, for example 120 - 30 = 90.
		m ["left_ruby"] = vo.currentTierRuby - vo.playerRuby;
		SetLblBar (PrivetorUtilities.DI18n.T ("payment.banner.bluelight.progressbar.tip",m));
	}
}
