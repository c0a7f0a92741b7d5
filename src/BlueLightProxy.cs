/*
 * Fetches the blue-light ruby promotion and the player's progress in it from the "blue_light"
 * endpoint, stores both, and may open "blueLightDialog" with the player's reward item.
 * InitBlueLight drives the flow: it seeds both objects, then asks ShowBlueLightPop only while the
 * promotion status is true. ShowBlueLightPop reads and raises a per-tier counter kept in
 * GameSettings. GetItemByTierLevel turns the reward name into a shop item through the item
 * manifest. isInitBlueLight turns true once a reply has been handled.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using Facebook.MiniJSON;
using System;

public class BlueLightResposne
{
    public Blue_light blue_light;
    public Player_Blue_light player_blue_light;

    public class Blue_light
    {
        public bool is_new;
        public bool used_default;
        public bool status;
        public List<Tier> tiers;
        public string realm_id;
    }

    public class Tier
    {
        public int threshold_rubies;
        public int rubies;
        public string reward_item;
    }

    public class Player_Blue_light
    {
        public int total_rubies;
        public int tier_level;
        public int tier_rubies;
        public int threshold_rubies;
        public string reward_item;
    }
}

public class BlueLightProxy : Proxy
{
    public const string TIER_SUFFIX = "tier_";
    public new const string NAME = "blueLightProxy";

    private BlueLightResposne.Blue_light blue_light;
    private BlueLightResposne.Player_Blue_light player_blue_light;
    public bool isInitBlueLight;

    public BlueLightProxy()
        : base(NAME)
    {

    }

    public void InitBlueLight(Action<bool> onComplete = null)
    {
        DialogsProxy dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;

        DServerConnection.instance.Get<BlueLightResposne>("blue_light", (BlueLightResposne response) =>
        {
            SeedBlueLight(response.blue_light);
            SeedPlayerBlueLight(response.player_blue_light);

            
            // The && short-circuits, so the popup counter is only read and raised while status is
            // true. onComplete still gets showFlag when no reward item resolves and no dialog
            // opens.
            bool showFlag = blue_light.status && ShowBlueLightPop();
            if (showFlag)
            {
                Dictionary<string, object> paramDictionary = new Dictionary<string, object>();
                paramDictionary["flag"] = 0;
                paramDictionary["items"] = GetItemByTierLevel();

                if (paramDictionary["items"] != null)
                {
                    dialogProxy.OpenDialog("blueLightDialog", paramDictionary, false);
                }
            }
			if(onComplete != null)
			{
				onComplete(showFlag);
			}
            isInitBlueLight = true;
        }, null, false, false, false);
    }

    public void SeedBlueLight(BlueLightResposne.Blue_light blue_light)
    {
        this.blue_light = blue_light;
    }

    public void SeedPlayerBlueLight(BlueLightResposne.Player_Blue_light player_blue_light)
    {
        this.player_blue_light = player_blue_light;
    }

    /// <summary>
    /// Returns an empty instance instead of null before InitBlueLight has seeded data, so callers
    /// can read fields such as status, which is then false.
    /// </summary>
    public BlueLightResposne.Blue_light Blue_light
    {
        get
        {
            if(blue_light==null)
            {
                return new BlueLightResposne.Blue_light();
            }
            return this.blue_light;
        }
    }

    /// <summary>
    /// Unlike Blue_light, this returns null until seeded.
    /// </summary>
    public BlueLightResposne.Player_Blue_light Player_blue_light
    {
        get
        {
            return player_blue_light;
        }
    }

    /// <summary>
    /// Shows the popup when the rubies still needed for the tier are within threshold_rubies, at
    /// most twice per tier key. For example, tier_rubies 500 and total_rubies 450 give a residue of
    /// 50. With a threshold of 100 the check passes, and a stored count of 1 for "tier_3" becomes 2
    /// and returns true, while a count of 2 returns false. The count is saved before any dialog
    /// opens.
    /// </summary>
    private bool ShowBlueLightPop()
    {
        bool showFlag = false;
        int totalRuby = player_blue_light.total_rubies;
        int tierLevel = player_blue_light.tier_level;
        int tierRuby = player_blue_light.tier_rubies;
        int thresholdRuby = player_blue_light.threshold_rubies;
        int residueRuby = tierRuby - totalRuby;

        if (residueRuby <= thresholdRuby)
        {
            int popTime = GameSettings.GetPopBlueLightTimes(TIER_SUFFIX + tierLevel);
            if (popTime < 2)
            {
                popTime += 1;
                GameSettings.SetPopBlueLightTimes(TIER_SUFFIX + tierLevel, popTime);
                showFlag = true;
            }
        }

        return showFlag;
    }

    private bool HaveBeginnerOffer()
    {
        PromotionsProxy promotionProxy = Facade.RetrieveProxy("PromotionsProxy") as PromotionsProxy;
        return promotionProxy.PromotionType == "beginnerOffer";
    }

    /// <summary>
    /// Returns a one-item list holding the reward as a shop item. It returns null rather than an
    /// empty list when reward_item is empty or missing from the manifest, and InitBlueLight tests
    /// for that null.
    /// </summary>
    public List<ShopItemVO> GetItemByTierLevel()
    {
        List<ShopItemVO> itemList = new List<ShopItemVO>();

        if (!string.IsNullOrEmpty(player_blue_light.reward_item))
        {
            ItemManifestVO itemManifestVO =
                ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(player_blue_light.reward_item);
            if (itemManifestVO != null)
            {
                itemList.Add(ItemProxy.getInstance().GetShopItemByName(player_blue_light.reward_item, string.Empty, false));
                return itemList;
            }
        }
        return null;
    }
}
