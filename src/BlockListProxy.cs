/*
 * Sends block, unblock and fetch requests for blocked players to the "block_player" endpoint and
 * turns each reply into PureMVC notifications. Block and unblock send the block type as its
 * integer value and the player ids as one pipe-joined string. The fetch and unblock replies are
 * both repacked as a two-element list, chat entries first and message entries second, and sent as
 * "update_block_list". The proxy keeps no block list of its own, so listeners must take what they
 * need from the notifications.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Patterns;
using System;
using System.Linq;
using PrivetorUtilities;

/// <summary>
/// Reply shape for all three requests; result carries the chat-block and message-block lists.
/// </summary>
public class BlockResponseVO : BaseVO
{
    public ResponseResult result;

    public class ResponseResult
    {
        public List<Block> chat_list;
        public List<Block> message_list;
    }

    public class Block
    {
        public int id;
        public string name;
        public string block_time;
    }
}

/// <summary>
/// Proxy class for the player block list.
/// </summary>
public class BlockListProxy : PureMVC.Patterns.Proxy
{
    public new const string NAME = "BlockListProxy";
    /// <summary>
    /// CHAT is 1 and MAIL takes the next value, 2; these integers are what the server receives as
    /// block_type.
    /// </summary>
    public enum BlockType
    {
        CHAT = 1,
        MAIL
    }
    public BlockListProxy()
        : base(NAME) { }

    /// <summary>
    /// Returns true as soon as the request is posted, before any reply, so the value says nothing
    /// about success. On reply the caller's callback runs first, then "playersBlocked" is sent with
    /// the ids and the enum name as the notification type.
    /// </summary>
    public bool BlockPlayer(BlockType blockType, string[] player_ids, Action callBack=null)
    {
        Dictionary<string, string> blockRequest = new Dictionary<string, string>();
        blockRequest["block_type"] = Convert.ToInt32(blockType).ToString();
        blockRequest["player_ids"] = ListToString(player_ids);

        DServerConnection.instance.Post<BlockResponseVO>("block_player", blockRequest, (BlockResponseVO response) =>
            {
                if (callBack != null)
                {
                    callBack();
                }
                SendNotification("playersBlocked", player_ids, blockType.ToString());
            }
            , null, true, true, false, true
        );

        return true;
    }

    public void GetBlockList(string type, Action completeCallback=null)
    {
        Dictionary<string, string> getRequest = new Dictionary<string, string>();
        getRequest["type"] = type;

        DServerConnection.instance.Get<BlockResponseVO>("block_player", getRequest, (BlockResponseVO response) =>
            {
                // Index 0 is the chat list and index 1 the message list; listeners of
                // "update_block_list" depend on this order.
                List<List<BlockResponseVO.Block>> blockList = new List<List<BlockResponseVO.Block>>();
                blockList.Add(response.result.chat_list);
                blockList.Add(response.result.message_list);
                SendNotification("update_block_list", blockList);
                if (completeCallback != null)
                {
                    completeCallback();
                }
            }
            ,null
            , true, true, false
        );
    }

    public void UnBlockPlayer(BlockType blockType, string[] player_ids, bool showToaster = true)
    {
        Dictionary<string, string> request = new Dictionary<string, string>();
        request["block_type"] = Convert.ToInt32(blockType).ToString();
        request["player_ids"] = ListToString(player_ids);

        DServerConnection.instance.Delete<BlockResponseVO>("block_player", request, (BlockResponseVO response) =>
            {
                List<List<BlockResponseVO.Block>> blockList = new List<List<BlockResponseVO.Block>>();
                blockList.Add(response.result.chat_list);
                blockList.Add(response.result.message_list);
                SendNotification("update_block_list", blockList);
                SendNotification("playersUnblocked", player_ids, blockType.ToString());

                // The count shown is the number of ids sent, not the number the server removed;
                // MAIL picks the message wording and any other type picks the chat wording.
                if( showToaster )
                {
                    ToasterProxy toasterProxy = Facade.RetrieveProxy("toaster") as ToasterProxy;

                    Dictionary<string, object> contentValues = new Dictionary<string, object>();
                    contentValues["num"] = player_ids.Length;
                    if (blockType == BlockType.MAIL)
                        toasterProxy.ShowMessage(DI18n.T("toaster.blocklist.unblockmessage", contentValues), "toaster_i");
                    else
                        toasterProxy.ShowMessage(DI18n.T("toaster.blocklist.unblockchat", contentValues), "toaster_i");
                }
            }
            , null, true, true, false
        );
    }

    /// <summary>
    /// Joins ids with "|", e.g. {"12","34"} gives "12|34"; an empty array gives an empty string.
    /// </summary>
    private string ListToString(string[] list)
    {
        return string.Join("|", list);
    }
}
