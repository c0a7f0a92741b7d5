/*
 * Mediator for the "isfirstOnclickComfirm" dialog. On creation it requires a ConfirmationAddVO,
 * fills the title, content and close button, and subscribes to the content's delegates. Both
 * handlers close the current dialog through the dialogs proxy and then run the VO's callback if
 * one is set.
 */
using System;
using PureMVC.Interfaces;

public class IsFirstOnclickMediator : DialogMediator<IsFirstOnclickDialog> 
{
	public const string NAME = "isFirst";
	DialogsProxy dialogProxy;
	
	public IsFirstOnclickMediator() 
		: base(NAME, "isfirstOnclickComfirm")
	{
	}
	
	public override void OnRegister()
	{
		base.OnRegister();
		// Fetched here, so handlers work only after registration.
		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		
		if (!(request.Data is ConfirmationAddVO))
		{
			throw new Exception("request.Data must be a ConfirmationVO");
		}
	
		ConfirmationAddVO vo = request.Data as ConfirmationAddVO;
		Dialog.Title = vo.title;
		DialogContentComponent.Init(vo);	
		Dialog.HasCloseButton = vo.hasCloseButton;
		// += adds to any handlers already attached to the content rather than replacing them.
		DialogContentComponent.confirmHandler += confirmHandler;
		DialogContentComponent.cancelHandler += this.cancelHandler;
		
	}	
	
	private void confirmHandler(ConfirmationAddVO vo)
	{
		dialogProxy.CloseCurrentDialog();
		if(vo.confirmCallBack!=null)
		{
			vo.confirmCallBack();
		}
	}
	
	private void cancelHandler(ConfirmationAddVO vo)
	{
		dialogProxy.CloseCurrentDialog();
		if(vo.cancelCallBack!=null)
		{
			vo.cancelCallBack();
		}
	}
}
