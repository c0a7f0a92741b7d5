/*
 * Fetches the player's alliance requests and passes each to the chat proxy when they arrive; a
 * player with no alliance makes no request.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class UpdateInChatAllianceRequestsCommand : SimpleCommand
{
    public UpdateInChatAllianceRequestsCommand() : base()
    {
    }

    public override void Execute(INotification notification)
    {
        base.Execute(notification);

        PlayerProxy proxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        AllianceVO alliance = proxy.PlayerVO.alliance;

        if (alliance == null) return;

        System.Action<List<AllianceRequestVO>> OnLoadRequestsFinish = new System.Action<List<AllianceRequestVO>>(
             obj =>
             {
                 ChatProxy chatProxy = Facade.RetrieveProxy("chat") as ChatProxy;
                 // Walks from last to first, so chat receives the requests in reverse list order,
                 // each with the flag true.
                 for (int i = obj.Count - 1; i >= 0; --i)
                 {
                     AllianceRequestVO request = obj[i];
                     chatProxy.HandleAllianceRequest(request, true);
                 }
             }
         );
        // ChatProxy is looked up inside the callback, at the time results are delivered.
        AllianceRequestProxy allianceRequestProxy = Facade.RetrieveProxy("AllianceRequestProxy") as AllianceRequestProxy;
        allianceRequestProxy.AllianceRequests(alliance.id, OnLoadRequestsFinish);
    }
}
