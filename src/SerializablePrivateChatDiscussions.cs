/*
 * Converts a map from player to chat message queue into a list of Row objects with public fields,
 * and parses JSON in that same Rows shape back into such a map.
 */
using System.Collections.Generic;
using System;
using JsonFx.Json;
using UnityEngine;

public class SerializablePrivateChatDiscussions {
    public IList<Row> Rows = new List<Row>();

    public SerializablePrivateChatDiscussions() { }

    /// <summary>
    /// Each dictionary entry becomes one Row, in the dictionary's enumeration order.
    /// </summary>
    public SerializablePrivateChatDiscussions(IDictionary<PlayerVO, ChatMessagesQueueVO> source) {
        foreach (var kv in source) {
            Rows.Add(
                new Row() {
                    Interlocutor=kv.Key,
                    Queue=kv.Value
                }
            );
        }
    }

    //Розбір рядка Json  
    public static IDictionary<PlayerVO, ChatMessagesQueueVO> Deserialize(string json) {
        var retVal = new Dictionary<PlayerVO, ChatMessagesQueueVO>();
        var list = new Dictionary<string, object>();
        try {
            list = JsonReader.Deserialize<Dictionary<string, object>>(json);
        }
        catch (Exception e) {
            // A parse failure is logged and yields an empty map rather than an exception for the
            // caller.
            Debuger.LogError("Bad Format of JSON CHAT: [MSG]" + e.Message);
            return retVal;
        }
        // Each element of the Rows array is cast to a string-keyed dictionary; entries lacking
        // Interlocutor or Queue are skipped.
        foreach (var key in list["Rows"] as object[]) {
            var castedKey = key as Dictionary<string, object>;
            if (castedKey.ContainsKey("Interlocutor") && castedKey.ContainsKey("Queue")) {
                PlayerVO s = PlayerVO.CreateFromJSONFXDic(castedKey["Interlocutor"] as IDictionary<string, object>);
                Dictionary<string, object>[] d = castedKey["Queue"] as Dictionary<string, object>[];
                // The as cast gives null when Queue is not an array of dictionaries, and that row
                // is dropped.
                if (d != null) {
                    ChatMessagesQueueVO v = new ChatMessagesQueueVO(d);
                    retVal.Add(s, v);
                }
            }
        }
        return retVal;
    }
    public class Row {
        public PlayerVO Interlocutor;
        public ChatMessagesQueueVO Queue;
    }
}
