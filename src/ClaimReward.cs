/*
 * Shows a reward's count (prefixed with x), title and icon from ClaimRewardArgs, ignoring null
 * args, and raises OnClaim when Claim runs.
 */
using System;
using UnityEngine;

public class ClaimReward : MonoBehaviour {

	public UILabel lblClaim;
	public UILabel lblItemNum;
	public UILabel lblName;
	public LoadTexture itemIcon;

	public event EventHandler OnClaim;
	void Claim () {
		if(OnClaim != null)
			OnClaim(this, EventArgs.Empty);
	}

	public void UpdateState(ClaimRewardArgs args){
		if (args != null) {
			lblItemNum.text = 'x' + args.num.ToString ();
			lblName.text = args.title;
			itemIcon.spriteName = args.icon;
		}
	}
}
