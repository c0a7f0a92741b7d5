/*
 * Drives the realm switcher embedded in the player info dialog. On creation it initializes the
 * RealmSelection component and hooks its events. Opening the selector loads the realm list, a
 * description click opens a help dialog, and selecting a realm switches to it. Exclusive realms
 * first pass an account check, a level check and a confirmation. A switch calls
 * RealmsProxy.ChangeRealm and, on response, sends "refreshGame" with the chosen realm; a name
 * change reloads the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using PureMVC.Interfaces;

public class RealmSelectionMediator : DialogMediator<PlayerInfoDialog>
{
	public const string NAME = "realmSelectionMediator";
	
	protected RealmSelection realmSelection
	{
		get
		{
			// Resolved from goRealmSwitcherList on each access, so the dialog content must already
			// exist.
			return this.DialogContentComponent.goRealmSwitcherList.GetComponent<RealmSelection>();
		}
	}
	
	protected RealmsProxy realmsProxy
	{
		get
		{
			return Facade.RetrieveProxy("realms") as RealmsProxy;
		}
	}
	
	/// <summary>
	/// Serves the "playerInfo" dialog.
	/// </summary>
	public RealmSelectionMediator() : base(RealmSelectionMediator.NAME, "playerInfo")
	{
	}

	private void LoadRealmsList()
	{
			realmsProxy.GetRealmsList( delegate(IList<RealmVO> realms) {
			// The list arrives asynchronously, so it is applied only if the dialog is still open
			// when the callback runs.
			if (DialogOpened)
			{
				realmSelection.Realms = realms;
			}
		});

	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		realmSelection.InitUI();
		
		realmSelection.DescriptionClicked += Description;
		
		realmSelection.RealmItemSelected += delegate(object sender, RealmSelection.RealmItemSelectedEventArgs e) {
			
			RealmVO realm = e.Realm;
			if (realm.ServerType == RealmVO.eServerType.exclusive)
			{
				// A realm with a non-empty activity_account switches immediately, skipping the
				// level check and confirmation.
				if (!string.IsNullOrEmpty(realm.activity_account))
				{
					ChangeRealm(realm);
				}
				else
				{
					int level = PlayerProxy.Instance.PlayerVO.level;
					
					Dictionary<string, object> data = new Dictionary<string, object>();
					// min_player_level is a string parsed with int.Parse, which throws on
					// non-numeric text. With level 12 and min "15", data gets player_level "15", a
					// notice is shown and the method returns without switching.
					if (level < int.Parse(realm.min_player_level))
					{
						data["player_level"] = realm.min_player_level;
					}
					
					if (data.Count > 0)
					{
						// A notice without a callback, so closing it changes nothing.
						ConfirmationVO levelLimitNotice = new ConfirmationVO(
							PrivetorUtilities.DI18n.T("exclusive.level.limit", data),
							PrivetorUtilities.DI18n.T("dialogs.alliance.recommended-tiptitle"), 
							true, 
							2u,
							string.Empty,
							null,
							null);
						this.SendNotification("showConfirmation", levelLimitNotice);
						return;
					}
					
					ConfirmationVO confirmationVO = new ConfirmationVO (
						PrivetorUtilities.DI18n.T("exclusive.confirm.tips"),
						PrivetorUtilities.DI18n.T("dialogs.alliance.recommended-tiptitle"), true,
						ConfirmationVO.CANCEL_BIT | ConfirmationVO.CONFIRM_BIT,
						PrivetorUtilities.DI18n.T("common.ok"),
						delegate() {
							// Only the confirm path records ExclusiveWelcome and switches;
							// cancelling leaves the current realm.
							PlayerPrefs.SetString("ExclusiveWelcome", "true");
							ChangeRealm(realm);
						}
					);
					
					this.SendNotification ("showConfirmation", confirmationVO);
				}
			}
			else
			{
				ChangeRealm(realm);
			}
		};
		
		realmSelection.Opened += delegate(object sender, EventArgs e) {
			// The list is reloaded every time the selector opens.
			LoadRealmsList();
		};
	}
	
	
	private void Description(object sender, RealmSelection.RealmItemSelectedEventArgs e)
	{
		DialogsProxy	dialogsProxy	=	ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		
		HelpContentMediator.ExclParam	ep	=	new HelpContentMediator.ExclParam();
		
		RealmVO realm		=		e.Realm;
		// One dictionary is reused for every lookup and cleared in between, so each localized
		// string receives only its own placeholder.
		Dictionary<String, object>	data	=	new Dictionary<string,object>();
		
		ep.title	=	"exclusive.description.title";
		
		String	account;
		if (string.IsNullOrEmpty(realm.activity_account))
		{
			account	=	PrivetorUtilities.DI18n.T("exclusive.description.account_none");
		}
		else
		{
			data["account"]	=	realm.activity_account;
			account	=	PrivetorUtilities.DI18n.T("exclusive.description.account2", data);
		}
		
		data.Clear();
		data["realm"]	=	realm.activity_realm_can_join;
		String	realm2	=	PrivetorUtilities.DI18n.T("exclusive.description.realm2", data);
		
		data.Clear();
		data["time"]	=	realm.activity_finish_time;
		String	time2	=	PrivetorUtilities.DI18n.T("exclusive.description.time2", data);
		
		data.Clear();
		
		// Twelve arguments alternate between a heading wrapped in bracket tags and its plain body,
		// separated by blank lines; even-numbered placeholders are headings.
		String		desc	=	String.Format("[8B4513]{0}[-]\n\n{1}\n\n[8B4513]{2}[-]\n\n{3}\n\n[8B4513]{4}[-]\n\n{5}\n\n[8B4513]{6}[-]\n\n{7}\n\n[8B4513]{8}[-]\n\n{9}\n\n[8B4513]{10}[-]\n\n{11}",
			   PrivetorUtilities.DI18n.T("exclusive.description.account1"),
				account,
				PrivetorUtilities.DI18n.T("exclusive.description.realm1"),
				realm2,
				PrivetorUtilities.DI18n.T("exclusive.description.time1"),
				time2,
				PrivetorUtilities.DI18n.T("exclusive.description.reward1"),
				PrivetorUtilities.DI18n.T("exclusive.description.reward2"),
				PrivetorUtilities.DI18n.T("exclusive.description.reward3"),
				PrivetorUtilities.DI18n.T("exclusive.description.reward4"),
				PrivetorUtilities.DI18n.T("exclusive.description.info1"),
				PrivetorUtilities.DI18n.T("exclusive.description.info2")
				);
		
		ep.desc		=	desc;
		
		dialogsProxy.OpenDialog("helpContentDialog", ep);
	}
	
	
	public void ChangeRealm(RealmVO realm)
	{
		// The callback ignores the response content and always sends refreshGame with the chosen
		// realm.
		Action<BaseVO> callback		=	delegate(BaseVO response) {
			this.SendNotification("refreshGame", realm); 
						};
		
		this.realmsProxy.ChangeRealm(realm.ID, callback);
	}
	
	
	
	/** PureMVC **/
	public override IList<string> ListNotificationInterests()
	{
		IList<string> notifications	=	base.ListNotificationInterests();
		notifications.Add("PLAYER_NAME_CHANGED");
		return notifications;
	}
	
	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		switch (notification.Name) {
		case "PLAYER_NAME_CHANGED":
			// The realm list is reloaded on a name change.
			LoadRealmsList();
			break;
		}
	}
}
