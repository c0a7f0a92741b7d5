/// <summary>
/// Immutable record of one dialog opening, built by DialogsProxy.OpenDialog, stored keyed by the
/// opened DialogVO and sent as the payload of the dialogSystem_openDialog notification.
/// </summary>
public class DialogOpeningRequestVO
{
	private DialogVO dialogSettings;

	private object data;
	
	private DialogTypeTemplateVO dialogTypeTemplate;

	/// <summary>
	/// True when an exclusive dialog of the same type was closed to make room for this one.
	/// </summary>
	private bool replaceCurrentDialog;
	
	private bool goBack;
	
	/// <summary>
	/// ID of the dialog that was current before this one opened; null when none was open.
	/// </summary>
	private string previousDialogID;
	
	public DialogOpeningRequestVO(DialogVO dialog, DialogTypeTemplateVO dialogTypeTemplate, object data, string previousDialogID, bool replaceCurrentDialog = false, bool goBack = false)
	{
		dialogSettings = dialog;
		this.data = data;
		this.dialogTypeTemplate = dialogTypeTemplate;
		this.previousDialogID = previousDialogID;
		this.replaceCurrentDialog = replaceCurrentDialog;
		this.goBack = goBack;
	}
	
	public DialogVO DialogSettings
	{
		get { return dialogSettings; }
	}
	
	public object Data
	{
		get { return data; }
	}
	
	public DialogTypeTemplateVO DialogTypeTemplate
	{
		get { return dialogTypeTemplate; }
	}
	
	public bool ReplaceCurrentDialog
	{
		get { return replaceCurrentDialog; }
	}

	public bool GoBack
	{
		get { return goBack; }
	}
	
	public string PreviousDialogID
	{
		get { return previousDialogID; }
	}
}
