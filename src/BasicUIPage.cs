/*
 * Base page panel that implements IUIPage by tracking an opened flag and an arbitrary data object,
 * and raising PageOpen when opened. On Awake it wires the optional back button so that a click on
 * it sends a message to this object, and that message raises GoBack. Subclasses can override Open,
 * Close, Data and the events.
 */
using UnityEngine;

public class BasicUIPage : UIPanel, IUIPage {
	public GameObject GoBackButton;
	private bool opened = false;
	private object data = null;
		
	public virtual void Awake() {
		InitGoBackButton();
	}
	
	/// <summary>
	/// Components already on the button are reused, so a prefab that carries them does not get a
	/// second copy.
	/// </summary>
	private void InitGoBackButton() {
		if (GoBackButton == null) {
			return;
		}
	
		// Add UIButtonMessage component to GoBackButton
		UIButtonMessage uiButtonMessage = GoBackButton.GetComponent<UIButtonMessage>();
		if (uiButtonMessage == null) {
			uiButtonMessage = GoBackButton.AddComponent<UIButtonMessage>();
		}
		uiButtonMessage.target = this.gameObject;
		uiButtonMessage.trigger = UIButtonMessage.Trigger.OnClick;
		// The handler is found by this name string at click time, so renaming RaiseGoBackEvent
		// silently disconnects the back button.
		uiButtonMessage.functionName = "RaiseGoBackEvent";
		
		// Add GoBackButton component to GoBackButton
		if (GoBackButton.GetComponent<GoBackButton>() == null) {
			GoBackButton.AddComponent<GoBackButton>();
		}
	}
	
	protected void RaiseGoBackEvent() {
		if (GoBack != null) {
			GoBack(this, System.EventArgs.Empty);
		}
	}
	
	/// <summary>
	/// Returns the first component on go, in GetComponents order, that implements IUIPage, or null
	/// when go is null or nothing matches.
	/// </summary>
	public static IUIPage GameObjectAsUIPage(GameObject go) {
		IUIPage page = null;
		if (go != null) {
			foreach (Component component in go.GetComponents<Component>()) {
				page = component as IUIPage;
				if (page != null) {
					break;
				}
			}
		}
		return page;
	}
	
	#region IUIPage implementation
	public virtual event System.EventHandler PageOpen;
	public virtual event System.EventHandler OpeningComplete;
	public virtual event System.EventHandler ClosingComplete;
	public virtual event System.EventHandler GoBack;
	
	public bool Opened {
		get {
			return opened;
		}
	}
	
	public virtual object Data {
		get {
			return data;
		}
		set {
			data = value;
		}
	}
		
	public virtual void Open() {
		// The flag is set before PageOpen fires, so handlers already see Opened as true.
		opened = true;
		if (PageOpen != null) {
			PageOpen(this, System.EventArgs.Empty);
		}
	}
	
	public virtual void Close() {
		// Only clears the flag and raises no event.
		opened = false;
	}
	#endregion
}
