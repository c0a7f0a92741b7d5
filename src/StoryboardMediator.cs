/*
 * Bridges the storyboard view and notifications. At registration it turns the view's
 * NextButtonClicked event into a "storyboardNextButtonClicked" notification and calls PreloadFTE
 * on the view. It shows or hides the board on "showStoryboard" and "hideStoryboard".
 */
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections.Generic;

public class StoryboardMediator : Mediator
{
	public new const string NAME = "storyboard";
	
	public StoryboardMediator (Storyboard storyboard) : base(NAME, storyboard) {}
	
	protected Storyboard storyboard
	{
		get { return (m_viewComponent as Storyboard); }
	}
	
	public override void OnRegister()
	{
		base.OnRegister();
		
		storyboard.NextButtonClicked += delegate(object sender, EventArgs e) {
			SendNotification("storyboardNextButtonClicked");
		};
		
		storyboard.PreloadFTE();
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("showStoryboard");
		list.Add("hideStoryboard");
		return list;
	}
	
	public override void	HandleNotification (INotification notification)
	{
		base.HandleNotification (notification);

		switch (notification.Name)
				{
		case "showStoryboard":
								// The body is cast with as, so anything that is not a StoryboardVO
								// reaches ShowBoard as null.
								storyboard.ShowBoard (notification.Body as StoryboardVO);
								break;
						
		case "hideStoryboard":
								HideStoryboard ();
								break;
				}
	}
	
	protected void HideStoryboard ()
	{
		storyboard.Hide();
	}
	
}
