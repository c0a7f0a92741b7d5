/*
 * Adds an edit mode to a list item. Entering it slides a group by tween and then shows a delete
 * checkbox; leaving it slides back and hides the checkbox. The tween calls back by method name on
 * this object, which is why Awake makes the object its event receiver. tweenGroup and checkDelete
 * must be assigned, since Awake uses them unchecked.
 */
using System;
using UnityEngine;

public class ErasableItem : ListItem {
	public static string TypeName = "ErasableItem";
	public override string Type { get{ return TypeName;}}

	protected bool bDrag = false;


	public UIImageButton btnDelete;
	public UICheckbox checkDelete;
	public TweenPosition tweenGroup;
	public UIButton bgButton;
	public UISprite arrow;

	protected bool bEdit = false;

	protected virtual void Awake () {
		if (arrow != null) {
			arrow.gameObject.SetActive(false);
		}

		if (bgButton != null) {
			// Releases on the background button are sent to this object as an ItemPressed message.
			var buttonMessage = bgButton.gameObject.AddComponent<UIButtonMessage>();
			buttonMessage.target = gameObject;
			buttonMessage.functionName = "ItemPressed";
			buttonMessage.trigger = UIButtonMessage.Trigger.OnRelease;
		}

		tweenGroup.eventReceiver = this.gameObject;
		if (btnDelete != null) {
			btnDelete.gameObject.SetActive (false);
		}
		
		checkDelete.gameObject.SetActive (false);
		tweenGroup.enabled = false;
		tweenGroup.duration = 0.25f;
	}

	protected virtual void ItemPressed () {
		// Both paths clear bDrag, so a flag set during a drag affects only the release that
		// follows it.
		if (bDrag || btnDelete != null && !btnDelete.gameObject.activeInHierarchy) {
			bDrag = false;
			return;
		}
		bDrag = false;
	}

	protected void ShowDeletingComplete () {
		if (arrow != null) {
			arrow.gameObject.SetActive(false);
		}
		checkDelete.gameObject.SetActive (true);
	}

	protected void HideDeletingComplete () {
		checkDelete.gameObject.SetActive (false);
	}

	protected void PlayTween(bool forward, string callWhenFinished = null) {
		tweenGroup.callWhenFinished = callWhenFinished;
		tweenGroup.Play (forward);
	}

	protected void AddToGroup(GameObject group, GameObject obj) {
		var _cp = obj.transform.localPosition;
		var _cs = obj.transform.localScale;
		obj.transform.parent = group.transform;
		obj.transform.localPosition = _cp;
		obj.transform.localScale = _cs;
	}

	public override void EnterEditMod (bool needAnimation = true) {
		bEdit = true;

		if (needAnimation) {
			// The named method runs when the tween finishes, so the checkbox appears only after
			// the slide.
			PlayTween (true, "ShowDeletingComplete");
		} else {
			// Without animation the group jumps straight to the tween's end position.
			tweenGroup.transform.localPosition = tweenGroup.to;
			checkDelete.gameObject.SetActive(true);
		}
	}

	public override void QuitEditMod (bool needAnimation = true) {
		bEdit = false;

		if (needAnimation) {
			PlayTween (false, "HideDeletingComplete");
		} else {
			tweenGroup.transform.localPosition = tweenGroup.from;
			checkDelete.gameObject.SetActive(false);
		}
	}

	public override bool IsChecked () {
		return checkDelete.isChecked;
	}

	public override bool Visible {
		get {
			return gameObject.activeInHierarchy;
		}

		set {
			gameObject.SetActive (value);
			// Changing visibility in either direction also hides the delete button.
			if (btnDelete != null) {
				btnDelete.gameObject.SetActive(false);
			}
		}
	}

	void Update () {
	}

	public event EventHandler<ItemEventArgs> clickHandler;
}
