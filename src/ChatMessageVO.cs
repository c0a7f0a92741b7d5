/*
 * Base chat message holding a kind, room, time, text and read flag. It can be built from values or
 * from a JsonFx dictionary, and Clone and ToString cover copying and logging.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using Newtonsoft.Json;

public class ChatMessageVO
{
    public ChatMessageType Type;
    public DateTime Time;
    public string Text;
    public ChatRoomType.RoomType Room;
    /// <summary>
    /// A separate lower-case string field, independent of the Type enum; Clone copies it.
    /// </summary>
    public string type;
    public bool HasBeenRead;
    
    public ChatMessageVO()
    {}

    public ChatMessageVO(ChatMessageType type, string text, ChatRoomType.RoomType room, DateTime time, bool hasBeenRead)
    {
        Type      = type;
        Text      = text;
        Room      = room;
        Time      = time;
        HasBeenRead = hasBeenRead;
    }

    public ChatMessageVO(IDictionary<string, object> dic)
    {
        // The Type, Text, Room and Time keys are required, and a missing one throws
        // KeyNotFoundException.
        Type = JsonFx.Json.JsonReader.CoerceType<ChatMessageType>(dic["Type"]);
        Text = (string)dic["Text"];
        Room = JsonFx.Json.JsonReader.CoerceType<ChatRoomType.RoomType>(dic["Room"]);
        // Time is converted to UTC.
        Time = JsonFx.Json.JsonReader.CoerceType<DateTime>(dic["Time"]).ToUniversalTime();
        // HasBeenRead is optional and stays false when absent.
        if (dic.ContainsKey("HasBeenRead"))
            HasBeenRead = JsonFx.Json.JsonReader.CoerceType<bool>(dic["HasBeenRead"]);
    }

    public virtual ChatMessageVO Clone()
    {
        ChatMessageVO copy = new ChatMessageVO(Type, Text, Room, Time, HasBeenRead);
        copy.type = type;
        return copy;
    }

    public override string ToString()
    {
        return string.Format("[ChatMessageVO] (type : {0} / time : {1} / text : {2} / room : {3})",
                             Type, Time, Text, Room);
    }
}
