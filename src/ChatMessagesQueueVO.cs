/*
 * List of chat messages used as a first-in, first-out queue: Enqueue appends and Dequeue takes
 * from the front. It can be rebuilt from an array of JsonFx dictionaries, each one turned into a
 * message according to its Type.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

[Serializable]
public class ChatMessagesQueueVO : List<ChatMessageVO>
{
    public ChatMessagesQueueVO()
    {}

    public ChatMessagesQueueVO(ChatMessagesQueueVO source) : base(source)
    {}

    public ChatMessagesQueueVO(Dictionary<string, object>[] source)
    {
        foreach (var jsonChat in source)
        {
            ChatMessageType type = JsonFx.Json.JsonReader.CoerceType<ChatMessageType>(jsonChat["Type"]);
            ChatMessageVO add = null;
            
            // Only PLAYER is mapped to a subclass in this switch.
            switch (type)
            {
                case ChatMessageType.PLAYER:
                    add = new PlayerChatMessageVO(jsonChat);
                    break;
            }

            Add(add);
        }
    }

    public void Enqueue(ChatMessageVO message)
    {
        Add(message);
    }

    public ChatMessageVO Dequeue()
    {
        // The list must be non-empty, because this[0] throws on an empty list.
        ChatMessageVO returnChatMessage = this[0];
        Remove(returnChatMessage);
        
        return returnChatMessage;
    }

    public override string ToString()
    {
        string returnString = string.Empty;

        foreach (ChatMessageVO message in this)
        {
            // Commas go only between messages, never before the first.
            if (returnString != string.Empty)
            {
                returnString += ",";
            }

            returnString += message;
        }

        return returnString;
    }
}
