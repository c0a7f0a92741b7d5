/*
 * A ruby purchase button that shows a balance label. Clicks go through a UIButtonMessage to
 * OnClicked, which raises Clicked only while canClick is true.
 */
using UnityEngine;
using System;

public class BuyRubiesButton : MonoBehaviour {
	public UILabel BalanceLabel;

	public event EventHandler Clicked;

	public string Balance {
		get {
			return BalanceLabel.text;
		}
		set {
			BalanceLabel.text = value;
		}
	}

	public bool canClick = true;

	public void Awake() {
		// If a UIButtonMessage is already attached, Awake returns early and adds no second one.
		if (GetComponent<UIButtonMessage>() != null)
			return;

		canClick = true;
		var uiButtonMessage = gameObject.AddComponent<UIButtonMessage>();
		uiButtonMessage.target = gameObject;
		uiButtonMessage.functionName = "OnClicked";
	}

	void OnClicked() {
		if (Clicked != null && canClick)
			Clicked(this, EventArgs.Empty);
	}
}
