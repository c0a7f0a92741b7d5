/*
 * Runs the recruit (gacha) page. On "generalDialogOpened" it requests the gacha list, wires the
 * buy, advertisement and timer callbacks, and places the dialog's ads object under the recruit
 * page, repeating that placement whenever "recruitGeneralId" opens. Each gacha list response
 * updates the page and sends "requestGatchaListComplete", which GeneralDialogMediator waits for
 * before it starts guidance. Buying checks the ruby price against the player's rubies and opens
 * payment when the player is short. When free counts are involved it asks for confirmation before
 * calling GeneralProxy.Gacha and showing the result page.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class RecruitGeneralMediator : Mediator {
	public new const string NAME = "recruitGeneralMediator";
    public GeneralDialog generalDialog;
    GeneralProxy generalProxy;

	public RecruitGeneralMediator()
		: base(NAME) {
	}

	public override void OnRegister() {
		base.OnRegister();
	}

	public override IList<string> ListNotificationInterests() {
		IList<string> interests = base.ListNotificationInterests();
		interests.Add("generalDialogOpened");
		interests.Add("generalDialogClosed");
		interests.Add("gachaListUpdate");
		interests.Add("stopCurrentGuidanceTask");
		interests.Add("makeScrollViewMoveToBottom");
		interests.Add("guidanceTaskComplete");

		return interests;
	}

	public override void HandleNotification(INotification notification) {
		base.HandleNotification(notification);

		switch (notification.Name) {
		case "generalDialogOpened":
			generalProxy = this.Facade.RetrieveProxy("GeneralProxy") as GeneralProxy;
			Init (notification);
			break;

        case "generalDialogClosed":
            generalDialog = null;
            generalProxy = null;
            break;

        case "gachaListUpdate":
            // This uses the dialog and proxy bound at open, so it expects the general dialog to be
            // open.
            generalDialog.ads.UpdateContents (generalProxy.gachaList);
            break;
		case "makeScrollViewMoveToBottom":
            generalDialog.recruitGeneralPage.gachaList.MoveToBottom();
			break;
		}
	}

	void HandleGeneralDialogPageOpened(object sender, EventArgs e)
	{
		if ((e as UIPageDataContainer.PageOpenedEventArgs).PageID == "recruitGeneralId")
		{
			if (null != generalDialog.ads) {
				// The ads object is moved under the recruit page, and its local position and scale
				// are then set relative to that page.
				generalDialog.ads.transform.parent = generalDialog.recruitGeneralPage.transform;
				generalDialog.ads.transform.localPosition = new Vector3 (0, 43.7f, 0);
				generalDialog.ads.transform.localScale = new Vector3 (1, 1, 1);
			}			
		}
	}

	void Init(INotification notification) {
        generalDialog = notification.Body as GeneralDialog;
        // The request goes out before the page handlers are wired. The callback checks
        // generalDialog, so a response that arrives after close is ignored.
        generalProxy.RequestGachaList (RequestGachaListCallBack);
        generalDialog.recruitGeneralPage.clickItemBuyHandler = RecruitGeneralHandler;
        generalDialog.recruitGeneralPage.clickItemAdvertisementHandler = ShowAdvertisement;
        generalDialog.recruitGeneralPage.itemTimeEndHandler = TimeEndHandler;
        generalDialog.PageOpened += HandleGeneralDialogPageOpened;

        if (null != generalDialog.ads) {
            generalDialog.ads.transform.parent = generalDialog.recruitGeneralPage.transform;
            generalDialog.ads.transform.localPosition = new Vector3 (0, 43.7f, 0);
            generalDialog.ads.transform.localScale = new Vector3 (1, 1, 1);
        }
	}

	private PlayerVO Player
	{
		get
		{
			return (this.Facade.RetrieveProxy("PlayerProxy") as PlayerProxy).PlayerVO;
		}
	}

    void TimeEndHandler(string type)
    {
        // When an item's timer ends, the whole gacha list is requested again so the page shows the
        // new state.
        generalProxy.RequestGachaList (RequestGachaListCallBack);
    }

    void RequestGachaListCallBack(GeneralProxy.GachaListVO gachaList)
    {
        // With no open dialog the response is dropped and "requestGatchaListComplete" is not sent.
        if(generalDialog != null)
        {
            generalDialog.recruitGeneralPage.UpdateContent(gachaList);
            SendNotification("requestGatchaListComplete");
        }
    }

	void RecruitGeneralHandler(GachaVO vo, bool haveItem, int freeCounts=0)
	{
		// A positive discount replaces the normal price; for example, rubies 300 with discount 0
		// costs 300, and with discount 250 costs 250. Payment is requested only when the player
		// has no item and holds fewer rubies than that price.
		int realNumberOfRubies = (vo.discount_rubies <= 0 ? vo.rubies : vo.discount_rubies);
			// Should Pay
			if (!haveItem && realNumberOfRubies > PlayerProxy.Instance.PlayerVO.rubies) {
				SendNotification ("requestPaymentList");
				return;
			}

			// A non-zero freeCounts goes through a confirmation dialog first, and the gacha runs
			// only from its confirm callback. The "number" parameter in the message is fixed at
			// "10".
			if (freeCounts != 0) {
				Dictionary<string,object> param = new Dictionary<string, object> ();
				param.Add ("number", "10");
				ConfirmationVO confirmationVO =  new ConfirmationVO (DI18n.T ("dialogs.general.gacha.free_event.message", param), DI18n.T("common.confirm"), true,
					                            ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, string.Empty, () => {
					GachaGeneral(vo ,freeCounts);
				}, null, true, false ,string.Empty, null, string.Empty);
				ApplicationFacade.Instance.PopupConfirmDialog (confirmationVO);
			} else {
				GachaGeneral(vo ,freeCounts);
			}

	}

	private void GachaGeneral(GachaVO vo , int freeCounts=0) {
		// freeCounts is passed through to the proxy. The result page is shown only if the dialog
		// is still open when the response arrives.
		generalProxy.Gacha (vo.id, response => {
			if(generalDialog != null)
			{
				generalDialog.OpenRecruitResultHandler(vo, response.generals);
				generalDialog.recruitGeneralResultPage.UpdateContent();
			}
		}, freeCounts);
	}

	void ShowAdvertisement(GachaVO agacha)
	{
		// Builds one initialized GeneralVO per general ID in the gacha, in the same order, for the
		// gacha detail view.
		List<GeneralVO> list = new List<GeneralVO>();
		foreach (var id in agacha.generals) {
			GeneralVO vo = GeneralProxy.Instance.CreateInitializeGeneral (id);
			list.Add (vo);
		}
		generalDialog.OpenGachaDetail(new GachaDetail.OpenRequest{gacha = agacha,generals = list});
	}
}
