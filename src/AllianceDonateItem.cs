/*
 * A list row for an alliance member's request. Assigning Data stores the request and calls
 * UpdateFromData, which fills the labels and the progress bar and decides whether donate or
 * reinforce is offered. The click handlers send the request upward by message name.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class AllianceDonateItem : ListItem {

	public UILabel lblTitle; 
	
	public UILabel lblNeedMsg; 
	public UISlider slider;
	public UILabel lblPercent; 

	public UILabel lblTime;
	public UILabel lblMessage;

	public UILabel lblDonate;
	public UILabel lblReinforce;

	public UIImageButton btnDonate;
	public UIImageButton btnReinforce;
	public UISprite rankIco;

	/// <summary>
	/// This hides the base TypeName; the Type property returns it.
	/// </summary>
	new public static string TypeName = "AllianceDonateItem";
	
	public override string Type
	{
		get
		{
			return TypeName;
		}
	}

	void Start() {
		lblDonate.text = DI18n.T("common.donate");
		lblReinforce.text = DI18n.T("common.reinforce");
	}

	private void UpdateContent() {
	
	}

	// for convenience
	public virtual AllianceRequestVO RequestVO {
		get {
			return Data as AllianceRequestVO;
		}
	}

	private object data;
	public override object Data {
		get { return data;}
		set {
			data = value; 
			UpdateFromData(); 
		}
	}

	protected virtual void UpdateFromData()
	{
		lblTitle.text = RequestVO.player_name;
		lblTime.text = Utils.FromUnixTime (RequestVO.created_at).ToShortTimeString();
		lblMessage.text = RequestVO.message;
		
		// A request counts as finished once the donated quantity reaches or exceeds the requested
		// quantity.
		var finished = RequestVO.donated_quantity >= RequestVO.quantity;
		lblNeedMsg.text = RequestVO.NeedMessage;

		// Example: 30 donated of 120 gives 25, so the slider shows 0.25 and the label "25%".
		var percent = ((RequestVO.donated_quantity * 100) / RequestVO.quantity);
		slider.sliderValue = finished ? 1f : percent / 100f; // when donate_quantity = 0 and quantity = 0 
		lblPercent.text = finished ? "100%" : percent + "%";

		// Own or finished requests show no button. Otherwise request_type 1 shows donate and 0
		// shows reinforce; any other value shows neither.
		if (RequestVO.isOwnRequest || finished)
		{
			btnDonate.gameObject.SetActive(false);
			btnReinforce.gameObject.SetActive(false);
		} 
		else
		{
			btnDonate.gameObject.SetActive(RequestVO.request_type == 1);
			btnReinforce.gameObject.SetActive(RequestVO.request_type == 0);
		}
		
		// Expired requests keep their visible button, but it is disabled.
		var expired = RequestVO.isExpired;
		btnDonate.isEnabled = !expired;
		btnReinforce.isEnabled = !expired;

		Vector3 pos = lblTitle.transform.localPosition;
		// The title is placed to the right of the rank icon (icon x plus icon x scale) before
		// SetRank runs.
		if(rankIco!=null){
			var rank_pos = rankIco.transform.localPosition;
			pos.x = rank_pos.x + rankIco.transform.localScale.x;
			lblTitle.transform.localPosition = pos;
			ArenaConstants.SetRank(rankIco,RequestVO.arena_title,lblTitle,new Vector3(51,pos.y,pos.z));
		}
	}

	private void OnDonate()
	{
		// SendMessageUpwards calls AllianceRequestDonate on this object and its ancestors, passing
		// the request.
		SendMessageUpwards("AllianceRequestDonate", RequestVO);
	}

	private void OnReinforce()
	{
		SendMessageUpwards("AllianceRequestReinforce", RequestVO);
	}

	public override float Height
	{
		get
		{
			// The row height comes from the BoxCollider's y size.
			return (collider as BoxCollider).size.y;
		}
	}
}
