/*
 * Links the toaster view to notifications. The constructor forwards the view's CloseComplete event
 * as "toasterCloseComplete", and "showToasterMessage" opens the toaster with the text, icon name
 * and duplicated flag from a ToasterMessageVO body.
 */
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections.Generic;

public class ToasterMediator : Mediator
{
	public new const string NAME = "toaster";
	
	public ToasterMediator (Toaster toaster) : base(NAME, toaster) 
	{
		// Subscribing in the constructor forwards the close event from the moment the mediator
		// exists, before registration.
		toaster.CloseComplete += delegate(object sender, EventArgs e) {
			SendNotification("toasterCloseComplete");
		};
	}
	
	protected Toaster Toaster
	{
		get { return (m_viewComponent as Toaster); }
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("showToasterMessage");
		return list;
	}

	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification (notification);

		switch (notification.Name) 
		{			
			case "showToasterMessage":
				ToasterMessageVO vo = notification.Body as ToasterMessageVO;
				this.Toaster.Open(vo.Text, vo.IconName, true, vo.Duplicated);
				break;
		}
	}
}
