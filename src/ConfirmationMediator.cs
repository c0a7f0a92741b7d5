using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

/// <summary>
/// The main scene's confirmations ("showConfirmation" with a ConfirmationVO): each opens the
/// "confirmation" dialog, on top of the others when the VO says so and held back while the dialog
/// queue waits when it says so. Confirm and cancel run the VO's callbacks; the close button acts as
/// cancel and is also told as "confirmationDialogCloseButtonClicked". An item's confirmation shows
/// its icon and count. The confirmations that are open or waiting can be asked for by their
/// confirmationType.
/// </summary>
public class ConfirmationMediator : Mediator
{
	public new const string NAME = "confirmationMediator";
	public const string DIALOG_ID = "confirmation";

	private readonly List<ConfirmationVO> confirmations = new List<ConfirmationVO>();

	public ConfirmationMediator() : base(NAME)
	{
	}

	protected DialogsProxy DialogsProxy
	{
		get { return Facade.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy; }
	}

	public bool HasConfirmationTypeOpened(string confirmationType)
	{
		return confirmations.Exists(vo => vo.confirmationType == confirmationType);
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add(ApplicationFacade.SHOW_CONFIRMATION);
		list.Add("dialogSystem_dialogCreated");
		return list;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		switch (notification.Name)
		{
			case ApplicationFacade.SHOW_CONFIRMATION:
				ConfirmationVO vo = notification.Body as ConfirmationVO;
				confirmations.Add(vo);
				DialogsProxy.OpenDialog(DIALOG_ID, vo, false, null, vo.alwaysOnTop, vo.waitInQueue);
				break;
			case "dialogSystem_dialogCreated":
				if (notification.Type == DIALOG_ID)
				{
					DialogOpeningRequestVO request = notification.Body as DialogOpeningRequestVO;
					Show(request.DialogSettings.Content, request.Data as ConfirmationVO);
				}
				break;
		}
	}

	private void Show(GameObject content, ConfirmationVO vo)
	{
		LoadingSceneConfirmationDialog dialog = content.GetComponentInChildren<LoadingSceneConfirmationDialog>();
		// A purchase's and a go-to's confirmation confirm by the confirm button, which reads the price
		// or the "go to".
		if ((vo.flag & (ConfirmationVO.BUY_BUTTON_BIT | ConfirmationVO.OPEN_QUEUE_BIT)) != 0)
		{
			vo.flag |= ConfirmationVO.CONFIRM_BIT;
		}
		dialog.Init(vo);
		// A question's own cancel label; the others keep the dialog's "common.cancel".
		if (!string.IsNullOrEmpty(vo.cancelLabel))
		{
			dialog.cancelButton.transform.Find("Label").GetComponent<UILabel>().text = vo.cancelLabel;
		}
		ShowItem(dialog.transform, vo);
		dialog.confirmHandler = delegate
		{
			Close(vo);
			if (vo.confirmCallBack != null)
			{
				vo.confirmCallBack();
			}
		};
		dialog.cancelHandler = delegate
		{
			Close(vo);
			if (vo.cancelCallBack != null)
			{
				vo.cancelCallBack();
			}
		};
		dialog.closeHandler = delegate
		{
			Close(vo);
			SendNotification("confirmationDialogCloseButtonClicked", vo);
			if (vo.cancelCallBack != null)
			{
				vo.cancelCallBack();
			}
		};
	}

	// An item's confirmation (its info) shows the item's icon with its count, and the line the VO
	// holds under its text; the others hide them.
	private static void ShowItem(Transform content, ConfirmationVO vo)
	{
		Transform item = content.Find("Item");
		item.gameObject.SetActive(!string.IsNullOrEmpty(vo.spriteName));
		item.Find("Icon").GetComponent<UISprite>().spriteName = vo.spriteName;
		item.Find("Count").GetComponent<UILabel>().text = vo.spriteDescription;
		UILabel sub = content.Find("SubDescription").GetComponent<UILabel>();
		sub.gameObject.SetActive(!string.IsNullOrEmpty(vo.sub_description));
		sub.text = vo.sub_description;
	}

	private void Close(ConfirmationVO vo)
	{
		confirmations.Remove(vo);
		DialogsProxy.CloseDialogByID(DIALOG_ID);
	}
}
