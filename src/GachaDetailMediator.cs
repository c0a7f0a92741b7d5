/*
 * Connects the gacha detail view to draws. The click handler is bound on GENERAL_DIALOG_OPENED,
 * and the cached references are dropped on close. A click is covered by tokens when the event is
 * free or when the player holds at least one draw's worth of GeneralGachaItem. Otherwise it needs
 * the ruby price. If neither is met, a payment-list request is sent instead. After a draw, the
 * recruit result page is shown and the detail view gets freshly built generals.
 */
#region

using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

#endregion

public class GachaDetailMediator : Mediator
{
    #region constants & readonlys

    public new const string NAME = "GachaDetailMediator";

    #endregion
    private GeneralDialog generalDialog;
    private GachaDetail gachaDetail;
    public GachaDetailMediator()
        : base(GachaDetailMediator.NAME)
    {

    }
    public override IList<string> ListNotificationInterests()
    {
        IList<string> interests = base.ListNotificationInterests();
        interests.Add(NotificationConstants.GENERAL_DIALOG_OPENED);
        interests.Add(NotificationConstants.GENERAL_DIALOG_CLOSED);
        return interests;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case NotificationConstants.GENERAL_DIALOG_OPENED:
                generalDialog = notification.Body as GeneralDialog;
                gachaDetail = generalDialog.gachaDetail;
                gachaDetail.GachaClickHandler = OnGachaClick;
                break;

            case NotificationConstants.GENERAL_DIALOG_CLOSED:
                generalDialog = null;
                gachaDetail = null;
                break;
        }
    }
    private void OnGachaClick(GachaVO vo)
    {
        bool token = false;
        int rechargeTime = 0;
        int tokenNum = PlayerProxy.Instance.PlayerVO.GetItemQuantity("GeneralGachaItem");
        if (vo.tokens > 0)
        {
            // Integer division counts the draws the tokens cover. Example: 5 items at 2 per draw
            // gives 2, and 1 item gives 0. A gacha with 0 tokens keeps 0, so the division is
            // skipped.
            rechargeTime = tokenNum / vo.tokens;
        }
        if (vo.event_type == GachaVO.GachaEventType.Free || rechargeTime >= 1)
        {
            token = true;
        }
        // The discount applies only when it is positive. Example: rubies 300 and discount 0 give
        // 300, while discount 200 gives 200.
        int price = vo.discount_rubies <= 0 ? vo.rubies : vo.discount_rubies;

        // When token is true, the draw is requested without checking rubies.
        if (!token && price > PlayerProxy.Instance.PlayerVO.rubies)
        {
            this.SendNotification(NotificationConstants.REQUEST_PAYMENT_LIST);
        }
        else
        {
            GeneralProxy.Instance.Gacha(vo.id, new Action<GeneralProxy.GachaResponse>(delegate (GeneralProxy.GachaResponse response)
            {
                // The result is drawn only if the dialog is still open when the server answers.
                if (generalDialog != null)
                {
                    generalDialog.OpenRecruitResultHandler(vo, response.generals);
                    generalDialog.recruitGeneralResultPage.UpdateContent();
                    List<GeneralVO> generalVOs = new List<GeneralVO>();
                    // The detail view is rebuilt with one newly created general for each ID listed
                    // on the gacha.
                    foreach (int gid in vo.generals)
                    {
                        GeneralVO generalVO = GeneralProxy.Instance.CreateInitializeGeneral(gid);
                        generalVOs.Add(generalVO);
                    }
                    gachaDetail.Data = new GachaDetail.OpenRequest
                    {
                        gacha = vo,
                        generals = generalVOs
                    };
                }
            }));
        }
        
    }
}
