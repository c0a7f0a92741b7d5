/*
 * Before queued dialogs are checked for permission to open, the head request is dropped if it is a
 * promotion that is no longer listed or is already paid for. Only the front of the queue is
 * examined, so at most one request is removed per run.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

using UnityEngine;
using System.Collections.Generic;

public class CheckWaitingInQueueDialogsPermissionCommand : SimpleCommand
{

	public override void Execute (INotification notification)
	{
		base.Execute(notification);
        DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        filterPromotion(dialogsProxy);
		dialogsProxy.CheckWaitingInQueueDialogsPermission();
	}
    private void filterPromotion(DialogsProxy  dialogsProxy)
    {
        // Queue.Peek throws on an empty queue, so an empty queue returns early.
        if (dialogsProxy.OpenDialogRequestQueue.Count == 0)
        {
            return;
        }
        DialogsProxy.OpenDialogRequest request = dialogsProxy.OpenDialogRequestQueue.Peek();
        if (request.Data is PromotionVO)
        {
            PromotionVO vo = request.Data as PromotionVO;
            List<PromotionVO> openPromotionList = (Facade.RetrieveProxy("PromotionsProxy") as PromotionsProxy).PromotionList;
            if (null != openPromotionList)
            {
                //巅峰秒杀，如果抢过了就不弹
                if (openPromotionList.Exists(po => po.id == vo.id) == false || openPromotionList.Exists((po) => { bool promotionHavebuy = true; return po.id == vo.id && po.havePay == promotionHavebuy; }))
                {
                    // This runs when no listed promotion has this id, or when one with this id has
                    // havePay true; with no list at all, the request stays queued.
                    dialogsProxy.OpenDialogRequestQueue.Dequeue();
                }
            }
        }
    }
}
