/*
 * Shows a retry confirmation on the loading screen outside the regular dialog mediators. An
 * OpenRetryDialog notification instantiates the prefab from LoadingContainer, initialises it with
 * the ConfirmationVO, wires its three buttons and places it under the loading anchor. Confirm runs
 * confirmCallBack, while cancel and close both run cancelCallBack.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;

public class LoadingSceneConfirmationDialogMediator : Mediator
{
	public new const string NAME = "loadingSceneConfirmationDialogMediator";

	public LoadingSceneConfirmationDialogMediator() : base( NAME )
	{
	}
	
	public override void OnRegister ()
	{
		base.OnRegister();
	}
	
	
	
	public override IList<string> ListNotificationInterests ()
	{
		IList<string> notificationInterests = base.ListNotificationInterests ();
		notificationInterests.Add(Constants.OpenRetryDialog);
		return notificationInterests;
	}
	
	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification (notification);
		switch (notification.Name) {
			case Constants.OpenRetryDialog:
				ConfirmationVO vo = notification.Body as ConfirmationVO;
				LoadingSceneConfirmationDialog dialog = GameObject.Instantiate(ApplicationFacade.Instance.LoadingContainer.loadingSceneConfirmationDialog) as LoadingSceneConfirmationDialog;
				
				dialog.Init (vo);
				dialog.confirmHandler = Confirm;
				dialog.cancelHandler = Cancel;
				dialog.closeHandler = Close;
				
				Transform trans = dialog.transform;
				// The scale is saved before reparenting and restored afterwards, because setting
				// Transform.parent keeps the world transform and can change localScale.
				Vector3 originScale = trans.localScale;
				
				dialog.transform.parent = ApplicationFacade.Instance.LoadingContainer.anchor.transform;
				// Offsets by half the screen size, so a 640-wide screen gives x = 320. The z value
				// of -950 sets its depth.
				trans.localPosition = new Vector3(ScreenWidth / 2f, -ScreenHeight / 2f, -950);
				trans.localScale = originScale;
				
				break;
			}
	}
	
	private void Confirm (LoadingSceneConfirmationDialog dialog) {
		if (dialog.vo.confirmCallBack != null) { dialog.vo.confirmCallBack (); }
	}
	
	private void Cancel (LoadingSceneConfirmationDialog dialog) {
		if (dialog.vo.cancelCallBack != null) { dialog.vo.cancelCallBack (); }
	}
	
	/// <summary>
	/// Closing is treated the same as cancelling.
	/// </summary>
	private void Close (LoadingSceneConfirmationDialog dialog) {
		if (dialog.vo.cancelCallBack != null) { dialog.vo.cancelCallBack (); }
	}
	
		
	/// <summary>
	/// The width comes from the UIRoot's manual width, while the height comes from ScreenAdapter.
	/// </summary>
	protected static float ScreenWidth { 
		get {
			return ApplicationFacade.Instance.LoadingContainer.UIRoot.manualWidth;
		}
	}

	protected static float ScreenHeight { 
		get {
			return ScreenAdapter.AdaptedScreenHeight;
		}
	}
	
	
	
	public delegate void ConfirmCallback (); 
}
