/*
 * Mutes or unmutes the listed players in chat when a CHAT block list changes. Other block types
 * are ignored.
 */
using System;
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class HandlePlayerBlockCommand : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        if (notification.Type != BlockListProxy.BlockType.CHAT.ToString())
        {
            return;
        }
        // Any name other than "playersBlocked" leaves this false, so those players are unmuted.
        var nowMuted = false;
        switch (notification.Name)
        {
        case "playersBlocked":
            nowMuted = true;
            break;
        case "playersUnblocked":
            nowMuted = false;
            break;
        }
        var chatProxy = Facade.RetrieveProxy("chat") as ChatProxy;
        string[] blockedOrUnblockedPlayerIdStrings = (string[])notification.Body;
        foreach (var idString in blockedOrUnblockedPlayerIdStrings)
        {
            // Convert.ToInt32 throws FormatException on a non-numeric id, and any ids after it are
            // then left unchanged.
            var playerId = Convert.ToInt32(idString);
            chatProxy.SetPlayerMuteStatus(playerId, nowMuted);
        }
    }
}
