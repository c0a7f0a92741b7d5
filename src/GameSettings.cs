/*
 * Holds fixed game configuration and keeps per-device player settings in Unity's PlayerPrefs
 * through paired static setters and getters. Most getters check for their key and fall back to a
 * default when it is absent. Account credentials are XXTea-encrypted entry by entry, serialized to
 * JSON and saved as one string, and UpdateAccount reads, edits and rewrites the whole set. The
 * game language comes from the stored choice or, failing that, from the system language mapped
 * through languageMapping. RemoveAllPrefs wipes every stored key and then re-applies sound
 * settings from the resulting defaults.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class GameSettings
{
	public const int ENABLE_CREATE_ALLIANCE_LEVEL = 3;
	public const string APP_ID = "YOUR_APP_ID";           // iphone app id
	public const string GAME_ID = "YOUR_GAME_ID";                // game id
	public const string ANDROID_APP_RATER_URI = "market://details?id=com.privetor.doamobile";

    public const string PrivacyPolicyURL = "http://www.weltevel.com/en/privacy";
    public const string TermsOfServiceEULAURL = "http://www.weltevel.com/en/termsofuse";
    public const string TermsOfServiceURL = "http://www.weltevel.com/en/termsofuse";
    public const string TermsOfServiceURL_DE = "https://termofuse.torralia.com/de";
    public const string PrivacyPolicyIngameURL = "http://www.weltevel.com/en/privacy";
	
	//account && push
    public const string OL_AUTH_DEV_KEY = "YOUR_AUTH_DEV_KEY";
	public const string OL_APP_DEV_KEY = "YOUR_APP_DEV_KEY";
	public const string OL_DEV_PUSH_CHANNEL = "YOUR_DEV_PUSH_CHANNEL";
	
    public const string OL_AUTH_PROD_KEY = "YOUR_AUTH_PROD_KEY";
	public const string OL_APP_PROD_KEY = "YOUR_APP_PROD_KEY";
	public const string OL_PORD_PUSH_CHANNEL = "YOUR_PROD_PUSH_CHANNEL";

	public const string CAMPAIGN_TOKEN_REMOTE_PUSH = "YOUR_CAMPAIGN_TOKEN";

	//adx client id
    public const string ADX_CLIENT_ID = "YOUR_ADX_CLIENT_ID";
    public const string ADX_APPLEITUNES_ID = "YOUR_APP_ID";
	
	public static bool SFXState;
	public static bool MusicState;
	public static bool CampaignDialogOpenned;
	
	/// <summary>
	/// PlayerPrefs keys for the comma-separated lists read by GetAllianceTags and GetAllianceTimes.
	/// </summary>
	public static string ALLIANCE_TAGS = "tag_";
	public static string ALLIANCE_TIMES = "times_";
	
	/// <summary>
	/// Keys under which the accessors below store their values in PlayerPrefs.
	/// </summary>
	public static string SFXKEY = "sfxkey";
	public static string MUSICKEY = "musickey";
    public static string CITYNOTIFICATIONKEY = "cityNotificationKey";
	public static string NAID = "naid";
	public static string EMAIL = "email";
	public static string GCID = "gamecenterid";
	public static string LANGUAGE_KEY = "languagekey";
	public static string CANCELLOGINCONFIRMCOUNT = "cancelloginconfirmcount";
	public static string CAMPAIGNDIALOGOPENNED = "CAMPAIGNDIALOGOPENNED";
    public static string APP_RATE_KEY = "app_rate_key";
	
	//URL
    public static string ForgotUrl = "https://www.privetor.com/password_resets/new";
    public static string CONTACK_SUPPORT = "http://www.privetor.com";
    public static string ForumsURL = "http://dhdbbs.torralia.com";
    public static string IosProductURL = "https://itunes.apple.com/app/dragons-of-atlantis/id558756671";
    public static string AndroidProductURL = "https://play.google.com/store/apps/details?id=com.privetor.doamobile";
	public static string ForumsURL_Korean = "http://dhdbbs.torralia.com";
	
	
	//GameCenter
	public static string GameCenter_Might_LeaderBoard_Id = "might.leaderboard";
	public static string GameCenter_Gold_LeaderBoard_Id = "gold.leaderboard";
	public static string GameCenter_Wood_LeaderBoard_Id = "wood.leaderboard";
	public static string GameCenter_Stone_LeaderBoard_Id = "stone.leaderboard";
	public static string GameCenter_Ore_LeaderBoard_Id = "metal.leaderboard";
	public static string GameCenter_Food_LeaderBoard_Id = "food.leaderboard";
	public static string GameCenter_Longbowmen_LeaderBoard_Id = "longbowmen.leaderboard";
	public static string GameCenter_BattleDragons_LeaderBoard_Id = "battledragons.leaderboard";
	public static string GameCenter_FireMirrors_LeaderBoard_Id = "firemirrors.leaderboard";
	public static string GameCenter_WeeklyMight_LeaderBoard_Id = "weeklymight.leaderboard";
	public static string GameServices_LeaderBoard_Id = "CgkIkYrCva8FEAIQAw";
    public static string LOGINID = "loginid";
    public static string LOGIN_SERVER = "login_server";
    public static string LOGIN_PROXY = "login_proxy";
    //NewLanguage
    public static Dictionary<string, string> languageMapping = new Dictionary<string, string> {
		{"en", "en"},
		{"fr", "fr"},
		{"it", "it"},
		{"de", "de"},
		{"es", "es"},
		{"ja", "ja"},
		{"tr", "tr"},
		{"sv", "sv"},
		{"ru", "ru"},
		{"pt", "pt"},

		// Chinese (Simplified)
		{"zh", "zs"},
		{"zh-Hans", "zs"},

		// Chinese (Traditional)
		{"tw", "zt"},
		{"zh-Hant", "zt"},

		// Korean
		{"ko", "ko"},
	};
	
	/// <summary>
	/// Stores the flag as 1 or 0, and GetSFX reads only 1 as on. The music and city notification
	/// setters use the same scheme.
	/// </summary>
	public static void SetSFX(bool state)
	{
		PlayerPrefs.SetInt(SFXKEY,state ? 1 : 0);
	}
	public static void SetMusic(bool state)
	{
		PlayerPrefs.SetInt(MUSICKEY,state ? 1 : 0);	
	}
    public static void SetCityNotification(bool state)
    {
        PlayerPrefs.SetInt(CITYNOTIFICATIONKEY, state ? 1 : 0);
    }
	
	/// <summary>
	/// An empty id leaves any previously stored value untouched. The other setters below that
	/// compare with string.Empty behave the same way.
	/// </summary>
	public static void SetNaID(string naid)
	{
		if(naid != string.Empty)
		{
			PlayerPrefs.SetString(NAID,naid);	
		}
	}
	
	public static void SetEmail(string email)
	{
		if(email != string.Empty)
		{
			PlayerPrefs.SetString(EMAIL,email);	
		}
	}
	
	public static void SetGameCenterID(string gcid)
	{
		if(gcid != string.Empty)
		{
			PlayerPrefs.SetString(GCID,gcid);	
		}
	}
	
	public static void SetCancelLoginConfirmCount(string count)
	{
		PlayerPrefs.SetString(CANCELLOGINCONFIRMCOUNT,count);	
	}

    public static void SetLoginID(string loginid)
    {
        if(loginid != string.Empty)
        {
            PlayerPrefs.SetString(LOGINID,loginid);
        }
    }

    /// <summary>
    /// Unlike the other login setters, a null or empty proxy is written as an empty string, which
    /// clears any saved proxy instead of keeping it.
    /// </summary>
    public static void SetLoginProxy(string proxyUrl)
    {
        if (!string.IsNullOrEmpty(proxyUrl))
        {
            PlayerPrefs.SetString(LOGIN_PROXY, proxyUrl);
        }
        else
        {
            PlayerPrefs.SetString(LOGIN_PROXY, string.Empty);
        }
    }

	public static void SetLoginServer(string server)
	{
		if(server != string.Empty)
		{
			PlayerPrefs.SetString(LOGIN_SERVER,server);
        }
    }

    /// <summary>
    /// Once a language is stored, it overrides system detection in getGameLanguage.
    /// </summary>
    public static void setGameLanguage(string lang)
    {
        if (lang != string.Empty)
        {
            PlayerPrefs.SetString(LANGUAGE_KEY, lang);
        }
    }

    /// <summary>
    /// The language is resolved in this order: the stored choice, then an exact languageMapping
    /// match on the system language, then the longest mapping key the system language starts with,
    /// and finally "en".
    /// </summary>
    public static string getGameLanguage()
    {
        if (PlayerPrefs.HasKey(LANGUAGE_KEY))
        {
            return PlayerPrefs.GetString(LANGUAGE_KEY);
        }
        var simpleLang = NativeCaller.GetSystemLanguage();
        if (languageMapping.ContainsKey(simpleLang))
            return languageMapping[simpleLang];
        // For "zh-Hans-CN" there is no exact key. Both "zh" and "zh-Hans" are prefixes, and the
        // longer "zh-Hans" wins, giving "zs". Keeping the longest prefix stops "zh" from claiming
        // Traditional codes such as "zh-Hant-TW", which resolve through "zh-Hant" to "zt".
        string bestKey = null;
        foreach (var item in languageMapping)
        {
            if (simpleLang.StartsWith(item.Key) && (bestKey == null || item.Key.Length > bestKey.Length))
                bestKey = item.Key;
        }
        if (bestKey != null)
            return languageMapping[bestKey];
        return "en";
    }

	/// <summary>
	/// A missing key means sound effects are on, and any stored value other than 1 means off.
	/// </summary>
	public static bool GetSFX()
	{
		if (PlayerPrefs.HasKey(SFXKEY))
		{
			return PlayerPrefs.GetInt(SFXKEY)==1 ? true : false;
		}
		else
		{
			return true;
		}
	}
	
	/// <summary>
	/// Defaults to on when never set, like GetSFX and GetCityNotification.
	/// </summary>
	public static bool GetMusic()
	{
		if (PlayerPrefs.HasKey(MUSICKEY))
		{
			return PlayerPrefs.GetInt(MUSICKEY)==1 ? true : false;
		}
		else
		{
			return true;
		}
	}
    public static bool GetCityNotification()
    {
        if (PlayerPrefs.HasKey(CITYNOTIFICATIONKEY))
        {
            return PlayerPrefs.GetInt(CITYNOTIFICATIONKEY) == 1 ? true : false;
        }
        else
        {
            return true;
        }
    }
	
	/// <summary>
	/// Returns string.Empty when nothing was stored. The string getters below follow the same
	/// pattern.
	/// </summary>
	public static string GetNaID()
	{
		if(PlayerPrefs.HasKey(NAID))
		{
			return PlayerPrefs.GetString(NAID);	
		}
		else
		{
			return string.Empty;
		}
	}
	
	public static string GetEmail()
	{
		if(PlayerPrefs.HasKey(EMAIL))
		{
			return PlayerPrefs.GetString(EMAIL);	
		}
		else
		{
			return string.Empty;
		}
	}
	
	public static string GetGCID()
	{
		if(PlayerPrefs.HasKey(GCID))
		{
			return PlayerPrefs.GetString(GCID);	
		}
		else
		{
			return string.Empty;
		}
	}

	public static string GetCancelLoginConfirmCount()
	{
		if(PlayerPrefs.HasKey(CANCELLOGINCONFIRMCOUNT))
		{
			return PlayerPrefs.GetString(CANCELLOGINCONFIRMCOUNT);	
		}
		else
		{
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Any non-zero stored value counts as opened, and the default is false.
	/// </summary>
	public static bool GetCampaignDialgOpenned()
	{
		if(PlayerPrefs.HasKey(CAMPAIGNDIALOGOPENNED))
		{
			return (PlayerPrefs.GetInt(CAMPAIGNDIALOGOPENNED) != 0);	
		}
		else
		{
			return false;
		}
	}
	
	public static void SetCampaignDialgOpenned(bool openned)
	{
		PlayerPrefs.SetInt(CAMPAIGNDIALOGOPENNED,openned ? 1 : 0);	
	}
	
	/// <summary>
	/// After DeleteAll every flag reads its default. GetMusic and GetSFX then return true, so
	/// UpdateSound unmutes both channels.
	/// </summary>
	public static void RemoveAllPrefs()
	{
		PlayerPrefs.DeleteAll();
		
		UpdateSound();
	}
	
	/// <summary>
	/// Requires a SoundProxy registered under "sound". Each channel's mute status is the inverse of
	/// its stored on/off flag, and the default main background music is started afterwards.
	/// </summary>
	private static void UpdateSound()
	{
		SoundProxy soundProxy = ApplicationFacade.Instance.RetrieveProxy("sound") as SoundProxy;
		soundProxy.SetChannelMuteStatus(SoundChannel.BGM, !GetMusic());
		soundProxy.SetChannelMuteStatus(SoundChannel.SFX, !GetSFX());
		soundProxy.PlayDefaultMainBGM();
	}
	
	/// <summary>
	/// Cached copies of two stored values, filled by SaveOLKey and written back by ReStoreOLKey.
	/// </summary>
	private static string ol_udid_key="OL_UDID";
	private static string ol_udid_value=string.Empty;
	
	private static string ol_app_key="OL_App_Key";
	private static string ol_app_value=string.Empty;
	
	
	private static void SaveOLKey()
	{
		if(PlayerPrefs.HasKey(ol_udid_key))
		{
			ol_udid_value=PlayerPrefs.GetString(ol_udid_key);	
		}
		
		if(PlayerPrefs.HasKey(ol_app_key))
		{
			ol_app_value=PlayerPrefs.GetString(ol_app_key);	
		}
	}
	
	/// <summary>
	/// Writes back whatever SaveOLKey cached, so SaveOLKey must run first. Without a prior save,
	/// both keys are written as empty strings.
	/// </summary>
	private static void ReStoreOLKey()
	{
		PlayerPrefs.SetString(ol_udid_key,ol_udid_value);	
		PlayerPrefs.SetString(ol_app_key,ol_app_value);	
	}

	/// <summary>
	/// Stored as five comma-separated integers, for example "1,0,2,0,0". The array needs at least
	/// five elements or indexing throws, and any extra elements are ignored.
	/// </summary>
	public static void SetAllianceTags(int[] tags)
	{
		PlayerPrefs.SetString(ALLIANCE_TAGS,tags[0]+","+tags[1]+","+tags[2]+","+tags[3]+","+tags[4]);	
	}
	
	/// <summary>
	/// Uses the same scheme as SetAllianceTags, with four values.
	/// </summary>
	public static void SetAllianceTimes(int[] availablities)
	{
		PlayerPrefs.SetString(ALLIANCE_TIMES,availablities[0]+","+availablities[1]+","+availablities[2]+","+availablities[3]);
	}
	
	/// <summary>
	/// Defaults to {1,0,0,0,0} when nothing is stored. Convert.ToInt32 throws a FormatException on
	/// a non-numeric entry.
	/// </summary>
	public static int[] GetAllianceTags()
	{
		int[] tags=new int[5]{1,0,0,0,0};
		if(PlayerPrefs.HasKey(ALLIANCE_TAGS))
		{
			string allianceTags = PlayerPrefs.GetString(ALLIANCE_TAGS);
			string[] tagStr = allianceTags.Split(',');
			for(int i = 0; i < tagStr.Length; i++)
			{
				tags[i]=Convert.ToInt32(tagStr[i]);
			}
		}
		return tags;
	}
	
	/// <summary>
	/// All four times default to zero when nothing is stored.
	/// </summary>
	public static int[] GetAllianceTimes()
	{
		int[] times = new int[4];
		if(PlayerPrefs.HasKey(ALLIANCE_TIMES))
		{
			string allianceTimes = PlayerPrefs.GetString(ALLIANCE_TIMES);
			string[] timesStr = allianceTimes.Split(',');
			for(int i = 0; i < timesStr.Length; i++)
			{
				times[i]=Convert.ToInt32(timesStr[i]);
			}
		}
		return times;
	}

    public static string GetLoginID()
    {
        if(PlayerPrefs.HasKey(LOGINID))
        {
            return PlayerPrefs.GetString(LOGINID);
        }
        else
        {
            return string.Empty;
        }
    }

    public static string GetLoginProxy()
    {
        if (PlayerPrefs.HasKey(LOGIN_PROXY))
        {
            return PlayerPrefs.GetString(LOGIN_PROXY);
        }
        else
        {
            return string.Empty;
        }
    }

	public static string GetLoginServer()
	{
		if(PlayerPrefs.HasKey(LOGIN_SERVER))
		{
			return PlayerPrefs.GetString(LOGIN_SERVER);
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// tierLevel itself is the PlayerPrefs key, so it must not collide with any other key stored
	/// here.
	/// </summary>
	public static void SetPopBlueLightTimes(string tierLevel, int times)
	{
		PlayerPrefs.SetInt(tierLevel, times);
    }
    
    /// <summary>
    /// Returns 0 for a tier that has never been recorded.
    /// </summary>
    public static int GetPopBlueLightTimes(string tierLevel)
    {
		if(PlayerPrefs.HasKey(tierLevel )) {
			return PlayerPrefs.GetInt(tierLevel);
		}
		return 0;
    }

    /// <summary>
    /// Scopes the rate key to realm and player: realm "r1" and player 42 give "r1_42_app_rate_key".
    /// When no realm is set yet, the unscoped key is used.
    /// </summary>
    public static string GetAppRateKey()
    {
        if (string.IsNullOrEmpty(ApplicationVO.realmId))
            return APP_RATE_KEY;
        return ApplicationVO.realmId + "_" + ApplicationVO.playerId + "_" + APP_RATE_KEY;
    }

    /// <summary>
    /// Joins the current naid and GAME_ID with a hyphen.
    /// </summary>
    public static string GetPUID()
    {
		string puid = string.Format("{0}-{1}",ApplicationVO.naid,GAME_ID);
        return puid;
    }

    public static void SetPopRaterTime()
    {
        PlayerPrefs.SetInt("raterTime", Utils.ToUnixTime(DateTime.Now));
    }

    /// <summary>
    /// When no time was saved, returns the current Unix time, so the elapsed time measured from it
    /// is zero.
    /// </summary>
    public static int GetPopRaterTime()
    {
        if (PlayerPrefs.HasKey("raterTime"))
            return PlayerPrefs.GetInt("raterTime");
        return Utils.ToUnixTime(DateTime.Now);
    }

	public static void SetTroopUpgradeClickStatus(bool haveClick)
	{
		PlayerPrefs.SetInt("troopupgradeclick", haveClick?1:0);
    }

	public static bool GetTroopUpgradeClickStatus()
	{
		if(PlayerPrefs.HasKey("troopupgradeclick")) {
			return PlayerPrefs.GetInt("troopupgradeclick")==1?true:false;
		}
		return false;
    }
    public static void SetRateStatus(string s)
    {
        PlayerPrefs.SetString("rateStatus", s);
    }

    /// <summary>
    /// Returns "0" when no status has been stored.
    /// </summary>
    public static string GetRateStatus()
    {
        if (PlayerPrefs.HasKey("rateStatus"))
        {
            return PlayerPrefs.GetString("rateStatus");
        }
        return "0";
    }
	
	public static void SetHdSetting(int num)
	{
		PlayerPrefs.SetInt("deviceHd",num);
	}
	
	/// <summary>
	/// Reads true unless "deviceHd" is set to 0. Any other stored number also counts as true, as
	/// does a missing key.
	/// </summary>
	public static bool HdSetting
	{
		get
		{
			if(PlayerPrefs.HasKey("deviceHd"))
			{
				if( PlayerPrefs.GetInt("deviceHd") == 0 )
					return false;
				else
					return true;
			}
			return true;
		}
	}
	
	public static void SetMobileId(string id)
	{
		PlayerPrefs.SetString("mobileId",id);
	}
	
	/// <summary>
	/// Defaults to "0" rather than an empty string when no id is stored.
	/// </summary>
	public static string GetMobileId()
	{
		if(PlayerPrefs.HasKey("mobileId"))
		{
			return PlayerPrefs.GetString("mobileId");	
		}
		return "0";
    }

    /// <summary>
    /// Each email and password is encrypted separately, so the JSON keys are encrypted emails. A
    /// null map leaves the stored accounts unchanged. PlayerPrefs.Save writes to disk at once
    /// instead of waiting for the application to exit.
    /// </summary>
    public static void SaveAccounts(Dictionary<string, string> emailPasswords)
    {
        if (emailPasswords == null)
            return;

        Dictionary<string, string> dicAccInfo = new Dictionary<string, string>();
        foreach (string email in emailPasswords.Keys)
        {
            string password = emailPasswords[email];

            string encryptedEmail = WooCode.Security.XXTea.EncryptToString(email);
            string encryptedPassword = WooCode.Security.XXTea.EncryptToString(password);
            dicAccInfo.Add(encryptedEmail, encryptedPassword);
        }

        string strAccountInfo = JsonFx.Json.JsonWriter.Serialize(dicAccInfo);
        PlayerPrefs.SetString("EmailPwd", strAccountInfo);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// When no account list has been saved, falls back to the single email from GetEmail with an
    /// empty password, and returns null when neither exists. Otherwise it decrypts every stored key
    /// and value.
    /// </summary>
    public static Dictionary<string, string> GetAccounts()
    {
		string value = PlayerPrefs.GetString("EmailPwd",string.Empty);
        if (value == string.Empty)
        {
            string email = GetEmail();
            if (!string.IsNullOrEmpty(email))
            {
                return new Dictionary<string, string>()
                {
                    {email, string.Empty}
                };
            }
            return null;
        }

        Dictionary<string, string> dicAccInfo = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, string>>(value);
        Dictionary<string, string> emailPasswords = new Dictionary<string, string>();

        foreach (string encryptedEmail in dicAccInfo.Keys)
        {
            string encryptedPassword = dicAccInfo[encryptedEmail];

            string email = WooCode.Security.XXTea.DecryptFromString(encryptedEmail);
            string password = WooCode.Security.XXTea.DecryptFromString(encryptedPassword);
            emailPasswords.Add(email, password);
        }

        return emailPasswords;
    }
    /// <summary>
    /// Defaults to false, so passwords are not kept until SetSavePassword(true) is called.
    /// </summary>
    public static bool IsSavePassword()
    {
        bool bSaved = !(PlayerPrefs.GetInt("SavePassword", 0) == 0);
        return bSaved;
    }

    public static void SetSavePassword(bool bSaved)
    {
        int save = bSaved ? 1 : 0;
        PlayerPrefs.SetInt("SavePassword", save);
    }

    /// <summary>
    /// Reads, changes and rewrites the whole account list. It loads the list through GetAccounts,
    /// adds or replaces this email's entry, and re-encrypts everything in SaveAccounts. When saving
    /// is off, the password is blanked first, so the entry keeps only the email.
    /// </summary>
    public static void UpdateAccount(string email, string password)
    {
        if (string.IsNullOrEmpty(email))
            return;

        if (!IsSavePassword())
            password = string.Empty;

        Dictionary<string, string> dicAccInfo = GetAccounts();
        if (dicAccInfo == null)
        {
            dicAccInfo = new Dictionary<string, string>();
        }
        if (dicAccInfo.ContainsKey(email))
        {
            dicAccInfo[email] = password;
        }
        else
        {
            dicAccInfo.Add(email, password);
        }

        SaveAccounts(dicAccInfo);
    }
}
