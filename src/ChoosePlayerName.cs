using System;

/// <summary>
/// The dialog that asks a player who still has the name they were given for a name of their
/// own (before they may chat). Submitting passes the typed name on.
/// </summary>
public class ChoosePlayerName : DialogContent
{
	public class SubmitedEventArgs : EventArgs
	{
		public string PlayerName;
	}

	public UIInput NameInput;
	public UIImageButton SubmitButton;

	public event EventHandler<SubmitedEventArgs> Submited;

	public override void Awake()
	{
		base.Awake();
		UIButtonMessage buttonMessage = SubmitButton.gameObject.AddComponent<UIButtonMessage>();
		buttonMessage.target = gameObject;
		buttonMessage.functionName = "OnSubmit";
	}

	public void Clear()
	{
		NameInput.text = string.Empty;
	}

	void OnSubmit()
	{
		if (Submited != null)
			Submited(this, new SubmitedEventArgs { PlayerName = NameInput.text });
	}
}
