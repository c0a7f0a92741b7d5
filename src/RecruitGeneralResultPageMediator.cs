/*
 * Connects the recruit result page inside the general dialog to the gacha server call. When the
 * general dialog opens, it takes the page, hooks its gacha-click handler and re-broadcasts the
 * single-draw effect end as a notification. Both references are dropped when the dialog closes. A
 * click picks the token item for the gacha's event type and checks whether tokens or rubies cover
 * the draw. A ten-draw free event asks for confirmation first; the proxy is then called and the
 * page reopens with the new generals.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using UnityEngine;
using PrivetorUtilities;


/// <summary>
/// Summon result page mediator.
/// </summary>
public class RecruitGeneralResultPageMediator : Mediator
{

	public new const string NAME = "RecruitGeneralResultPageMediator";

	/// <summary>
	/// Non-null only between the dialog opened and closed notifications. GachaGeneral checks it
	/// because the response can arrive after the dialog has closed.
	/// </summary>
	private GeneralDialog generalDialog;

	/// <summary>
	/// Gacha result page.
	/// </summary>
	private RecruitGeneralResultPage gachaResultPage;

	public RecruitGeneralResultPageMediator () : base(NAME)
	{
	}

	public override IList<string> ListNotificationInterests ()
	{
		IList<string> interests = base.ListNotificationInterests();

		interests.Add( "generalDialogOpened" );
		interests.Add( "generalDialogClosed" );

		return interests;
	}
	
	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification(notification);
		
		switch (notification.Name) 
		{
		case "generalDialogOpened":
			this.generalDialog = notification.Body as GeneralDialog;

			gachaResultPage = this.generalDialog.recruitGeneralResultPage;
			gachaResultPage.GachaClickHandler = this.OnGachaClick;
			gachaResultPage.GatchaOneEffectComplete += delegate(object sender, EventArgs e) {
				SendNotification("generalGatchaOneEffectComplete");
			};

			break;

		case "generalDialogClosed":
			this.generalDialog = null;

			this.gachaResultPage = null;
			break;
        }

    }

	private void OnGachaClick(GachaVO vo, List<GeneralVO> generals)
	{
		// Token item by event type: LiveOps uses the ops token, timed single and ten draws use the
		// regular item, and Free uses the free token. Any other type keeps the regular item.
		string tokenType = "GeneralGachaItem";
		int   drawTimes = 0;
		if(vo.event_type == GachaVO.GachaEventType.LiveOps)
		{
			tokenType = "GeneralGachaOps";
		}
		else if(vo.event_type == GachaVO.GachaEventType.Time_1 || vo.event_type ==  GachaVO.GachaEventType.Time_10)
		{
			tokenType = "GeneralGachaItem";
		}
		else if(vo.event_type == GachaVO.GachaEventType.Free)
		{
			tokenType = "GeneralGachaFree";
			// A free event showing more than one general counts as a ten-draw and goes through
			// confirmation.
			if(generals.Count > 1)
			{
				drawTimes = 10;
			}
		}

		int tokenNum = PlayerProxy.Instance.PlayerVO.GetItemQuantity(tokenType);
		int drawMaxSetp = 0;
		if(vo.tokens > 0)
		{
			// Number of draws the owned tokens pay for; for example, 25 tokens at 10 per draw
			// gives 2. It stays 0 when the gacha costs no tokens.
			drawMaxSetp = tokenNum / vo.tokens;
		}

		// A positive discount price replaces the full ruby price.
		int rubies =  vo.discount_rubies <= 0 ? vo.rubies : vo.discount_rubies;
		// The payment list is shown instead of drawing only when tokens cover no draw and the
		// player is short of rubies, for example 0 draws, a price of 300 and 200 rubies owned.
		if(drawMaxSetp <= 0 && rubies > PlayerProxy.Instance.PlayerVO.rubies)
		{
			SendNotification("requestPaymentList");
		}else if(drawTimes != 0)
		{
			Dictionary<string, object> contentParam = new Dictionary<string, object>();
			contentParam.Add("number", "10");
			ConfirmationVO confirmationVO = new ConfirmationVO(DI18n.T("dialogs.general.gacha.free_event.message", contentParam),
			                                                   DI18n.T("common.confirm"),
			                                                   true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, string.Empty, delegate {
				GachaGeneral(vo, drawTimes);
			}, null, true, false, string.Empty, null, string.Empty);
			ApplicationFacade.Instance.PopupConfirmDialog(confirmationVO);
		}
		else
		{
			GachaGeneral(vo, 0);
		}
	}

	/// <summary>
	/// freeCount is passed through to the proxy. On response, the result page gets the gacha and
	/// the new generals and reopens, but only if the dialog is still open.
	/// </summary>
	private void GachaGeneral(GachaVO vo, int freeCount = 0)
	{
		GeneralProxy.Instance.Gacha(vo.id, delegate (GeneralProxy.GachaResponse response)
		{
			if(this.generalDialog != null)
			{
				this.generalDialog.recruitGeneralResultPage.Data = new RecruitGeneralResultPage.OpenRequest()
				{
					gacha	 = vo,
					generals = response.generals
				};
				
				this.generalDialog.recruitGeneralResultPage.Open();
			}
		}, freeCount);
	}
}
