/*
 * Dialog content that shows a confirmation's description and its ruby and token costs. It hands
 * the stored VO back through the confirm or cancel delegate that its mediator assigns.
 */
using UnityEngine;

public class IsFirstOnclickDialog : DialogContent
{
	public UILabel des;	
	public UICheckbox CbxSkipFight;
	public delegate void ConfirmCallBack (ConfirmationAddVO vo);
	public ConfirmCallBack confirmHandler;
	public delegate void CancelCallBack (ConfirmationAddVO vo);
	public CancelCallBack cancelHandler;
	private ConfirmationAddVO vo;
	public UILabel costRubies;
	public UILabel costTokens;
	
	public IsFirstOnclickDialog()
	{
	}
	
	/// <summary>
	/// Must run before any click, since both click handlers pass the stored vo.
	/// </summary>
	public void Init(ConfirmationAddVO vo)
	{
		this.vo = vo;
		des.text = vo.description;
		costRubies.text = vo.costRuby.ToString();
		costTokens.text = vo.costToken.ToString();
	}	
	
	private void ComfirmOnclick()
	{
		confirmHandler(vo);
	}
	
	private void CancelOnclick()
	{
		cancelHandler(vo);
	}
	
	private void OnActivate()
	{
		// Passes the checkbox's current state when the dialog activates.
		PrivetorUtilities.Utils.IsFirstPlayLink(CbxSkipFight.isChecked);
	}	
	
}
