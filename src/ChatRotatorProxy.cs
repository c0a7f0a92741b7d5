/*
 * Holds chat rotator data for the game as a PureMVC proxy. CheckCacheBreaker compares an incoming
 * timestamp with the stored cacheBreaker and, when it changes, calls load, which fetches JSON
 * whose URL includes that timestamp. The callback stores the result, sorts a copy of its items and
 * sends CHAT_ROTATOR_UPDATED. CheckChatCacheBreaker instead replaces the data with a single item
 * and sends CHAT_ROTATOR_LINKGAME.
 */
using System;
using System.Collections.Generic;

using PureMVC.Patterns;

public class ChatRotatorProxy : Proxy
{
    public const string NAME = "ChatRotatorProxy";
    private static DServerConnection serverConnection = null;

    private string cacheBreaker;
    public ChatRotatorVO chatRotatorVO;

    private CityDetail City
    {
        get
        {
            CityProxy cp = Facade.RetrieveProxy("cityProxy") as CityProxy;
            return cp.GetCityById(Convert.ToInt32(ApplicationVO.capitalId)).city;
        }
    }

    public bool newUrgentMessage = false;

    public ChatRotatorProxy () : base (NAME)
    {
    }

    /// <summary>
    /// Returns null until data has been loaded or set.
    /// </summary>
    public ChatRotatorItemVO UrgentChatRotator()
    {
        if (chatRotatorVO != null)
        {
            return chatRotatorVO.UrgentChatRotator();
        }
        return null;
    }

    public void CheckCacheBreaker(string timestamp)
    {
        // A null or "0" timestamp leaves the current data and cacheBreaker untouched.
        if (timestamp == null || string.Compare (timestamp, "0") == 0) {
            return;
        }

        // Reloads only on a new value: "123" followed by "123" fetches once.
        if (cacheBreaker == null || string.Compare (cacheBreaker, timestamp) != 0)
        {
            // Must be stored before load, because load builds its URL from cacheBreaker.
            cacheBreaker = timestamp;
            load(
                (ChatRotatorVO vo) =>
                {
                    newUrgentMessage = true;
                    chatRotatorVO = vo;

                    // chatRotators is the sorted copy, so the received chat_rotators order stays
                    // as delivered.
                    chatRotatorVO.chatRotators = new List<ChatRotatorItemVO>();
                    foreach (ChatRotatorItemVO a in chatRotatorVO.chat_rotators)
                    {
                        chatRotatorVO.chatRotators.Add(a);
                    }
                    chatRotatorVO.chatRotators.Sort((ChatRotatorItemVO x, ChatRotatorItemVO y) =>
                    {
                        // Ascending by sort, with equal values ranked equal.
                        return x.sort > y.sort ? 1 : (x.sort < y.sort ? -1 : 0);
                    });

                    SendNotification ("CHAT_ROTATOR_UPDATED");
                });
        }
    }
    public void CheckChatCacheBreaker(ChatRotatorItemVO itemstamp)
    {
        
        chatRotatorVO = new ChatRotatorVO();

        if ((itemstamp != null) && (chatRotatorVO != null))
        {
            chatRotatorVO.chat_rotators = new List<ChatRotatorItemVO>();

            chatRotatorVO.chatRotators = new List<ChatRotatorItemVO>();

            chatRotatorVO.chat_rotators.Add(itemstamp);
            chatRotatorVO.chatRotators.Add(itemstamp);
            
            chatRotatorVO.chatRotators.Sort((ChatRotatorItemVO x, ChatRotatorItemVO y) =>
            {
                return x.sort >= y.sort ? 1 : -1;
            });
            SendNotification("CHAT_ROTATOR_LINKGAME");
        }
    }
    public void load (Action <ChatRotatorVO> callback = null, bool screenLoadingFlag = false, bool retryFlag = false)
    {
        // Without a gangster no request is made and the callback never runs.
        if(ApplicationVO.gangster == null) 
        {
            return;
        }
        // With realmId 5 and cacheBreaker "123" the path is
        // "v8.3/chat_rotators/5/{platform}/123_8.3.0.json".
        string url = "v8.3/chat_rotators/"+ApplicationVO.realmId+"/"+((int)UnityEngine.Application.platform)+"/"+cacheBreaker+"_8.3.0.json";
        DServerConnection.instance.Get<ChatRotatorVO> (url, (ChatRotatorVO chatrotatorvo) => {
            if (callback != null) {
                callback (chatrotatorvo);
            }
        }, (ErrorCallBack)null, screenLoadingFlag, retryFlag, false);
    }
}
