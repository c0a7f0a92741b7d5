/*
 * Passes two button clicks to subscribers: OnDragonKeep raises goKeep and OnOkClk raises
 * closeDialog, each only if someone has subscribed. EnableDragonKeep toggles the keep button.
 */
using UnityEngine;

public class DragonArenaRequirementDialog : MonoBehaviour 
{
	public delegate void deleFunc();
	public event deleFunc goKeep = null;
	public event deleFunc closeDialog = null;

	[AutoBind]
	public UISprite sprDragonKeep;

	#region implement
	public void OnDragonKeep()
	{
		if(goKeep != null)
			goKeep();
	}

	public void OnOkClk()
	{
		if(closeDialog != null)
			closeDialog();
	}

	public void EnableDragonKeep(bool enable)
	{
		sprDragonKeep.gameObject.GetComponent<UIImageButton>().isEnabled = enable;
	}

	#endregion
}
