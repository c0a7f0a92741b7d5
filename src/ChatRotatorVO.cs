/*
 * Holds two lists of chat rotator items and picks the first urgent item from chat_rotators.
 */
using System.Collections.Generic;

public class ChatRotatorVO
{
    public ChatRotatorVO ()
	{
	}


    public List<ChatRotatorItemVO> chat_rotators;

    public List<ChatRotatorItemVO> chatRotators;
    /// <summary>
    /// search urgent resource
    /// </summary>
    public ChatRotatorItemVO UrgentChatRotator()
    {
        if (this.chat_rotators != null)
        {
            foreach (ChatRotatorItemVO vo in this.chat_rotators)
            {
                // Any nonzero urgent value matches, and the first one in list order is returned;
                // chatRotators is not searched.
                if (vo.urgent != 0)
                {
                    return vo;
                }
            }
        }
        return null;
    }
}
