/*
 * Response object mapping string keys to chat rotator items; the map starts null.
 */
using System.Collections.Generic;

public class ChatRotatorResultVO : BaseVO
{
    private string success;
    public Dictionary<string, ChatRotatorItemVO> chat_rotators = null;
}
