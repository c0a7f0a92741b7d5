/*
 * Presents an alliance join request as an alliance-room chat message. The base constructor
 * receives placeholders, and the body then replaces text, time, sender, type and signature with
 * values from the request.
 */
using System;
using PrivetorUtilities;

public class AllianceRequestChatMessageVO : PlayerChatMessageVO
{
    public AllianceRequestVO AllianceRequest;

    public AllianceRequestChatMessageVO(AllianceRequestVO allianceRequest)
        : base(string.Empty, ChatRoomType.RoomType.ALLIANCE, default(DateTime), false,
               null, false, SendStatusValues.Sent, string.Empty)
    {
        AllianceRequest = allianceRequest;
        Text = allianceRequest.NeedMessage;
        Time = Utils.FromUnixTime(allianceRequest.created_at);
        // The sender is built from the request alone and carries only its id, name and alliance
        // id.
        var alliance = new AllianceVO {id = allianceRequest.alliance_id};
        var player = new PlayerVO {id = allianceRequest.player_id, name = allianceRequest.player_name, alliance = alliance};
        Sender = player;
        Type = ChatMessageType.ALLIANCE_REQUEST;
        // The signature differs for each request id.
        Signature = "allianceRequest_" + allianceRequest.id;
    }

    public override ChatMessageVO Clone()
    {
        // The constructor resets the read and ownership flags, so Clone copies them back
        // afterwards.
        return new AllianceRequestChatMessageVO(this.AllianceRequest)
                   {
                       HasBeenRead = this.HasBeenRead,
                       IsOwnMessage = this.IsOwnMessage,
                       Signature = this.Signature
                   };
    }
}
