/*
 * Chat message sent by a player, adding sender, recipient, ownership flag, send status, signature
 * and extra parameters to the base message. It can be built from values or from a JsonFx
 * dictionary. PrivateInterlocutor gives the other party in private rooms, and Clone passes every
 * field to the new message.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class PlayerChatMessageVO : ChatMessageVO
{
    public PlayerVO Sender;
    public PlayerVO Recipient;
    public bool IsOwnMessage;
    public SendStatusValues SendStatus;
    public string Signature;
    public Dictionary<string , object> extraParam;

    public enum SendStatusValues
    {
        Sent,
        Pending,
        Failed
    }

    public PlayerChatMessageVO()
    {}

    /// <summary>
    /// This constructor always sets the base message kind to PLAYER.
    /// </summary>
    public PlayerChatMessageVO(string text, ChatRoomType.RoomType room, DateTime time, bool hasBeenRead, PlayerVO sender, bool isOwnMessage,
                               SendStatusValues sendStatus, string signature, PlayerVO recipient = null,string type = null, Dictionary<string , object> extraParam = null)
        : base(ChatMessageType.PLAYER, text, room, time, hasBeenRead)
    {
        this.Sender       = sender;
        this.IsOwnMessage = isOwnMessage;
        this.SendStatus   = sendStatus;
        this.Signature    = signature;
        this.Recipient    = recipient;
        this.type  = type;
        this.extraParam = extraParam;
    }

    public PlayerChatMessageVO(IDictionary<string, object> dic)
        : base(dic)
    {
        // Sender and Recipient go through PlayerVO.CreateFromJSONFXDic, and a value that is not a
        // dictionary is passed in as null.
        Sender       = PlayerVO.CreateFromJSONFXDic(dic["Sender"] as IDictionary<string, object>);
        Recipient    = PlayerVO.CreateFromJSONFXDic(dic["Recipient"] as IDictionary<string, object>);
        // IsOwnMessage must be present and boxed as a bool, or the cast throws; type and
        // extraParam are not read from the dictionary.
        IsOwnMessage = (bool)dic["IsOwnMessage"];
        SendStatus   = JsonFx.Json.JsonReader.CoerceType<SendStatusValues>(dic["SendStatus"]);
        Signature = (string)dic["Signature"];
    }

    public PlayerVO PrivateInterlocutor
    {
        get
        {
            if (this.Room != ChatRoomType.RoomType.PRIVATE && this.Room != ChatRoomType.RoomType.AVA_PRIV)
            {
                return null;
            }

            // For own messages this is the recipient, and for received ones the sender.
            return this.IsOwnMessage ? this.Recipient : this.Sender;
        }
    }

    public override ChatMessageVO Clone()
    {
        // The Sender, Recipient and extraParam references are shared with the copy, not
        // duplicated.
        return new PlayerChatMessageVO(this.Text, this.Room, this.Time, this.HasBeenRead, this.Sender, this.IsOwnMessage,
                                       this.SendStatus, this.Signature, this.Recipient,this.type,this.extraParam);
    }

    public override string ToString()
    {
        // Includes ownership, status, signature and both players, which the base ToString leaves
        // out.
        return string.Format("[ChatMessageVO] (type : {0} / time : {1} / text : {2} / room : {3} => isOwn : {4} / sendStatus : {5} / signature : {6} / sender : {7} / receiver : {8})",
                             this.Type, this.Time, this.Text, this.Room, this.IsOwnMessage, this.SendStatus, this.Signature, this.Sender, this.Recipient);
    }
}
