/*
 * Confirmation panel for dismissing a general. Awake sets the localized texts, and SetHandlers
 * stores the callbacks found under the keys cancel and ok. Each button calls its stored callback
 * with null when one is set.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class GeneralDismissPanel : AGenericPopPanel
{
	public UILabel slblCancel;
	public UILabel slblDismiss;
	public UILabel slblDismissTips;
	public new System.Action<object> 	_cancel;
	public new System.Action<object> 	_ok;
	
	
	public GeneralDismissPanel()
	{
	}
	
	
	private void Awake() 
	{
		this.slblCancel.text = DI18n.T("common.cancel");
		this.slblDismiss.text = DI18n.T("dialogs.general.dismiss");
		this.slblDismissTips.text = DI18n.T("dialogs.general.dismiss-desc");
	}
	
	override public void SetHandlers(Dictionary<string, Action<object>> handlers) 
	{
		// Both keys must be present, because a missing key makes the dictionary indexer throw.
		this._cancel = handlers["cancel"];
		this._ok = handlers["ok"];
	}
	
	override public void SetData(object data) 
	{
		
	}
	
	public void OnCancelButtonPressed() {
		if(this._cancel != null) {
			this._cancel(null);
		}
	}
	
	public void OnDismissButtonPressed() {
		if(this._ok != null) {
			this._ok(null);
		}
	}
}
