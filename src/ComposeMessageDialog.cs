using System;

/// <summary>
/// The mail compose dialog: recipient, subject and text. A mail opened with a SendMessageVO
/// (a reply, a forward, a mail to an alliance or to an AvA player) starts from it and keeps its
/// kind and addressing; sending hands the filled mail to SendButtonPressed.
/// </summary>
public class ComposeMessageDialog : DialogContent
{
	public UIInput ToInput;
	public UIInput SubjectInput;
	public UIInput BodyInput;
	public UIImageButton SendButton;
	public UIImageButton CancelButton;

	public Action<SendMessageVO> SendButtonPressed;
	public Action cancelHandler;

	private SendMessageVO message = new SendMessageVO();

	public override void Awake()
	{
		base.Awake();
		Hook(SendButton, "OnSend");
		Hook(CancelButton, "OnCancel");
	}

	public void UpdateContent(SendMessageVO vo)
	{
		message = vo ?? new SendMessageVO();
		ToInput.text = message.to;
		SubjectInput.text = message.subject;
		BodyInput.text = message.body;
	}

	private void Hook(UIImageButton button, string functionName)
	{
		UIButtonMessage buttonMessage = button.gameObject.AddComponent<UIButtonMessage>();
		buttonMessage.target = gameObject;
		buttonMessage.functionName = functionName;
	}

	void OnSend()
	{
		SendMessageVO vo = new SendMessageVO();
		vo.to = ToInput.text;
		vo.subject = SubjectInput.text;
		vo.body = BodyInput.text;
		vo.type = message.type;
		vo.alliance_id = message.alliance_id;
		vo.to_alliance_battle_player = message.to_alliance_battle_player;
		if (SendButtonPressed != null)
			SendButtonPressed(vo);
	}

	void OnCancel()
	{
		if (cancelHandler != null)
			cancelHandler();
	}
}
