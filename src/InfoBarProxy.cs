/*
 * A PureMVC proxy that supplies an info bar with three lists and broadcasts each one as a
 * notification. Offers come from the server and are kept sorted by offer type. UpdateOfferList
 * patches them, and every change resends the list. A second notification fires when an offer id
 * has not been recorded in PlayerPrefs for this player and realm. Event announcements and version
 * notes are read from a cache file, parsed as BSON when its last byte is zero and as JSON text
 * otherwise, or else fetched from the server, and only when the realm id is above zero.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;
using Newtonsoft.Json.Bson;
using UnityEngine;
using PrivetorUtilities;
using PureMVC.Patterns;

public class InfoBarProxy : Proxy {

    public const string NAME = "InfoBarProxy";

    public class EventInfoResponse
    {
        public class Result
        {
            public bool success;
            public List<EventInfo> list;
        }
        public Result result;
    }

    public class EventInfo
    {
        public int id;
        public string title;
        public string icon;
        public int begin_at;
        public int end_at;
        public string event_details;
        public string event_type;
    }

    public class VerInfoListResponse
    {
        public class Result
        {
            public bool success;
            public List<VerInfoList> list;
        }
        public Result result;
    }

    public class VerInfoList
    {
        public string version;
        public List<VersionInfo> content;
    }
    public class VersionInfo
    {
        public string title;
        public string icon;
        public string text;
    }

    private List<PromotionVO> offerlist;
    /// <summary>
    /// These keys are read once, when the proxy is constructed, so PlayerProxy must already hold
    /// player data at that point, and later changes to the player are not picked up.
    /// </summary>
    private string naid = PlayerProxy.Instance.PlayerVO.id.ToString().ToUpper();
    private string realmId = PlayerProxy.Instance.PlayerVO.realm_id.ToString().ToUpper();
    public List<PromotionVO> Offerlist { get { return offerlist; } set { offerlist = value; } }

    public InfoBarProxy( ) : base(NAME) {

    }
    
    public void RequestOfferList()
    {
        string endpoint = "offers/offer_list.json";
        
        DServerConnection.instance.Get<OfferListVO>(endpoint, response =>
        {            
            // On failure Offerlist keeps its previous value, which is null if nothing has loaded
            // yet, and no notification is sent.
            if(!response.result.success)
            {
                return;
            }
            
            this.Offerlist = response.result.list;
            Offerlist.Sort(CompareOffer);

            SendNotification("inforbarofferlist", Offerlist);

			// CheckNewOffer records every offer it sees, so the "new" notification fires only for
			// ids seen here for the first time.
			if ( CheckNewOffer() ) {
				SendNotification("newinforbaroffer", Offerlist);
			}
        }, null, true, true, false);
    }

    private int CompareOffer(PromotionVO v1, PromotionVO v2)
    {
        // Orders offers by ascending type. For example, type 1 against type 3 gives -2, so the
        // type 1 offer sorts first. List.Sort is not stable, so offers of the same type may change
        // order on each sort.
        int comp = v1.OfferTypeInt - v2.OfferTypeInt;
        if (comp != 0)
        {
            return comp;
        }

        return 0;
    }

    /// <summary>
    /// Expects RequestOfferList to have filled offerlist first, because Add and RemoveAll on a null
    /// list would throw.
    /// </summary>
    public void UpdateOfferList(PromotionChangeVO vo)
    {
        if(vo.type == (int)PromotionChangeType.Remove)
        {
            // Removes every offer with that id. The remaining order is kept, so no re-sort is
            // needed.
            offerlist.RemoveAll(o=>o.id == vo.offer.id);
        }
        else if(vo.type == (int)PromotionChangeType.Add)
        {
            offerlist.Add(vo.offer);
            offerlist.Sort(CompareOffer);
        }
        else
        {
            // Change types other than Add and Remove leave the list untouched and send no
            // notification.
            return;
        }

        SendNotification("inforbarofferlist", Offerlist);

        if ( CheckNewOffer() ) {
            SendNotification("newinforbaroffer", Offerlist);
        }

    }

    private bool CheckNewOffer( ) {
        bool hasNew = false;

        foreach ( PromotionVO offer in this.Offerlist ) {

            // The key is unique per player, realm and offer. For example, naid "ABC", realm "7"
            // and offer 45 give "OFFER_ABC745".
            string savestring = "OFFER_" + naid + realmId + offer.id;
            if ( !PlayerPrefs.HasKey(savestring) ) {
				// The loop does not stop at the first new offer, so every unseen id in this pass
				// is marked as seen.
				PlayerPrefs.SetInt(savestring, 1);
				hasNew = true;
            }
        }

        return hasNew;
    }

    public void LoadEventInfoList()
    {
        if (Convert.ToInt32(ApplicationVO.realmId) > 0)
        {
            string eventinfo_path = FileSystem.CacheFilePath("event_info_manifest", ApplicationVO.event_info_cachebreakId);
            // The length check guarantees that the last-byte test below reads a valid index.
            if (FileSystem.CacheFileExists(eventinfo_path) && new FileInfo(eventinfo_path).Length > 0)
            {
                byte[] data = File.ReadAllBytes(eventinfo_path);

                bool isBson = false;
                // A BSON document ends with a zero byte, which JSON text normally does not, so the
                // final byte decides the format.
                if (data[data.Length - 1] == 0)
                    isBson = true;

                if (isBson)
                {
                    JsonSerializer serializer = new JsonSerializer();

                    MemoryStream ms = new MemoryStream(data);
                    BsonReader reader = new BsonReader(ms);

                    EventInfoResponse response = serializer.Deserialize<EventInfoResponse>(reader);

                    EventInfoCallBack(response);
                }
                else
                {
                    string contents = FileSystem.ReadAllText(eventinfo_path);

                    EventInfoResponse response = JsonConvert.DeserializeObject<EventInfoResponse>(contents);

                    EventInfoCallBack(response);
                }
            }
            else
            {
                // With no usable cache, the server response goes to the same callback, so
                // listeners get the same notification either way.
                RequestEventInfoManifest();
            }
        }
    }

    void RequestEventInfoManifest()
    {
        string endpoint = "event_announcements/list.json";

        DServerConnection.instance.Get<EventInfoResponse>(endpoint, EventInfoCallBack, null, false, true, true);
    }

    void EventInfoCallBack(EventInfoResponse vo)
    {
        SendNotification("infobar_event_list_loaded", vo.result.list);
    }

    /// <summary>
    /// Returns the updated manifest, or null when the realm id is not positive or no cached file
    /// exists. It sends no notification, so callers must refresh the display themselves.
    /// </summary>
    public EventInfoResponse DeleteCacheEvent(int id)
    {
        if (Convert.ToInt32(ApplicationVO.realmId) > 0)
        {
            string eventinfo_path = FileSystem.CacheFilePath("event_info_manifest", ApplicationVO.event_info_cachebreakId);
            if (FileSystem.CacheFileExists(eventinfo_path) && new FileInfo(eventinfo_path).Length > 0)
            {
                EventInfoResponse response = null;

                byte[] data = File.ReadAllBytes(eventinfo_path);

                bool isBson = false;
                if (data[data.Length - 1] == 0)
                    isBson = true;

                if (isBson)
                {
                    JsonSerializer serializer = new JsonSerializer();

                    MemoryStream ms = new MemoryStream(data);
                    BsonReader reader = new BsonReader(ms);

                    response = serializer.Deserialize<EventInfoResponse>(reader);
                }
                else
                {
                    string contents = FileSystem.ReadAllText(eventinfo_path);

                    response = JsonConvert.DeserializeObject<EventInfoResponse>(contents);
                }

                // Deletes every event whose id matches. An id that is absent leaves the list
                // unchanged, but the file is still rewritten.
                response.result.list.RemoveAll(i => i.id == id);

                // The file is always rewritten from JSON text, even if it was read as BSON.
                var updateEventManifstStr = JsonConvert.SerializeObject(response);

                FileSystem.WriteToCacheFile("event_info_manifest",
                                            FileSystem.CacheFilePath("event_info_manifest", ApplicationVO.event_info_cachebreakId),
                                            updateEventManifstStr, true);

                return response;
            }
        }

        return null;
    }

    public void LoadVersionInfoList()
    {
        if (Convert.ToInt32(ApplicationVO.realmId) > 0)
        {
            // Same flow as LoadEventInfoList, but it uses the version manifest and its own
            // cache-break id.
            string eventinfo_path = FileSystem.CacheFilePath("version_info_manifest", ApplicationVO.version_info_cachebreakId);
            if (FileSystem.CacheFileExists(eventinfo_path) && new FileInfo(eventinfo_path).Length > 0)
            {
				byte[] data = File.ReadAllBytes(eventinfo_path);

				bool isBson = false;
				if (data[data.Length - 1] == 0)
					isBson = true;
                					
				if (isBson)
				{
					JsonSerializer serializer = new JsonSerializer();

					MemoryStream ms = new MemoryStream(data);
					BsonReader reader = new BsonReader(ms);

					VerInfoListResponse response = serializer.Deserialize<VerInfoListResponse>(reader);

					VersionInfoCallBack(response);
				}
				else
				{
                    string contents = FileSystem.ReadAllText(eventinfo_path);

                    VerInfoListResponse response = JsonConvert.DeserializeObject<VerInfoListResponse>(contents);

                    VersionInfoCallBack(response);
                }
            }
            else
            {
                RequestVersionInfo();
            }
        }
    }

    void RequestVersionInfo()
    {
        string endpoint = "version_infos/list.json";

        DServerConnection.instance.Get<VerInfoListResponse>(endpoint, VersionInfoCallBack, null, false, true, true);
    }

    void VersionInfoCallBack(VerInfoListResponse vo)
    {
        // Listeners receive only the inner list, not the success flag.
        SendNotification("infobar_version_list_loaded", vo.result.list);
    }
}
