/*
 * Loads the item manifest into a shared, lazily created ProtoItemsManifestVO. When the local
 * database cachebreaker is behind the manifest cachebreaker, it applies a protobuf diff before
 * loading. It then requests sale events and fires a single stored completion callback. Control
 * runs loadItemsManifest → LoadProtoData → (cached file, server download, or no diff) →
 * LoadDiffItems → ProcessLoadingProtoStep. All state is static, so every caller shares one pending
 * callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using PrivetorUtilities;
using PureMVC.Patterns;
using UnityEngine;

public class ItemsManifestProxy : Proxy
{
	public new const string NAME = "ItemsManifestProxy";

	public delegate void OutCompleteCallBack();

	/// <summary>
	/// Holds one pending callback: a later non-null argument replaces an earlier one, and
	/// ProcessLoadingProtoStep clears it after invoking it.
	/// </summary>
	public static OutCompleteCallBack outCallBack;

	private static ProtoItemsManifestVO _itemsManifestVO;

	public static Dictionary<string,string> diffItemsDict;
	public static Dictionary<string,string> diffItemOrdersDict;

	public ItemsManifestProxy()
		: base(NAME)
	{
	}

	public static string ProtoFilePath()
	{
		return Path.Combine(Application.streamingAssetsPath, "items_manifest.bin");
	}

	public static void Clear()
	{

	}


	public static void GetSalesDataFromServer()
	{
		DServerConnection.instance.Get<Dictionary<string,object>>("v8.3/item_sale_events/" + ApplicationVO.realmId + "/" + ApplicationVO.item_sale_events_cachebreaker + "_8.3.0.json", CompleteSalesCallBack, null, false, true, true);
	}
	
	public static void LoadItemsSalesEvent(OutCompleteCallBack callBack = null, bool loadFromServerAnyway = false)
	{
		
		if (callBack !=	null)
		{
			outCallBack = callBack;
		}
		
		// Sale events are fetched only for a realm id above zero; otherwise no request is made and
		// nothing is seeded.
		if (System.Convert.ToInt32(ApplicationVO.realmId) > 0)
		{
			GetSalesDataFromServer();
		}
	}

	public static void loadItemsManifest(OutCompleteCallBack callBack = null)
	{
		(ApplicationFacade.Instance.RetrieveProxy("itemsProxy") as ItemProxy).ClearShopItemCache();
		
		if (callBack != null)
		{
			outCallBack = callBack;
		}
		
		LoadProtoData();
	}

	static void LoadProtoData()
	{
		
		string filePath = FileSystem.CacheFilePath("items_manifest", ApplicationVO.ItemsManifestCacheId);
		
		// Example: database cachebreaker 3 and manifest cachebreaker 5 take the diff path, reading
		// the cached file or else fetching 3_5_8.3.0.json. Equal values skip straight to loading
		// with no diff.
		if (System.Convert.ToInt32(ApplicationVO.itemManifestDbCachebreaker) < System.Convert.ToInt32(ApplicationVO.itemsManifestCachebreaker))
		{
			if (FileSystem.CacheFileExists(filePath))
			{
				byte[] file = File.ReadAllBytes(filePath);
				LoadDiffItems(file);
			}
			else
			{
				RequestForItemsManifestBinary();
			}
		}
		else
		{
			ProcessLoadingProtoStep(null);
		}
	}

	static void RequestForItemsManifestBinary()
	{
		DServerConnection.instance.Get<byte[]>("v8.3/items_manifest/" + ApplicationVO.itemManifestDbCachebreaker + "_" + ApplicationVO.itemsManifestCachebreaker + "_" + "8.3.0.json", LoadDiffItems, null, false, true, true);
	}
	
	static void LoadDiffItems(byte[] diffData)
	{
		privetor.ProtoItemsManifest itemManifestDiff = null;
		
		// Null or empty data yields a null diff, so the manifest is still loaded, just without
		// changes applied.
		if (diffData != null && diffData.Length > 0)
		{
			using (MemoryStream ms = new MemoryStream(diffData))
			{
				itemManifestDiff = ProtoBuf.Serializer.Deserialize<privetor.ProtoItemsManifest>(ms);
			}
		}
		
		ProcessLoadingProtoStep(itemManifestDiff);
	}

	public static void ProcessLoadingProtoStep(privetor.ProtoItemsManifest diffItems = null)
	{
		itemsManifestVO.LoadProtoItems(diffItems);
		
		if (ApplicationVO.item_sale_events_cachebreaker_changed)
		{
			ApplicationVO.item_sale_events_cachebreaker_changed = false;
			LoadItemsSalesEvent(null, true);
		}
		else
		{
			LoadItemsSalesEvent();
		}
		
		// The callback runs right after the sales request is issued, not from
		// CompleteSalesCallBack, so it does not wait for sale events to be seeded.
		if (outCallBack !=	null)
		{
			outCallBack();
			outCallBack = null;
			
		}
	}
	
	static void CompleteSalesCallBack(Dictionary<string, object> dic)
	{
		itemsManifestVO.seed_sales_event(dic);
	}
	
	public static ProtoItemsManifestVO itemsManifestVO
	{
		get{
			if (_itemsManifestVO == null)
				_itemsManifestVO = new ProtoItemsManifestVO();
			return _itemsManifestVO;
		}
	}
}
