/*
 * Sign-in response data covering session and player identifiers, socket and gate connection
 * settings, feature switches, and the player and capital objects. The boolean fields shown with
 * initializers start false, and gds_group and ab_version_cachebreaker start as empty strings.
 * Fields without initializers keep their defaults until they are filled.
 */
using System;
using System.Collections.Generic;

public class SignInVO : BaseVO
{
	public string _session_id;
    public string gangster;
    public string player_id;
    public string capital_id;
    public string socket_server;
    public string email;
    public string item_group;
    public string gds_group = string.Empty;
    
    public int realm_id;
    public int socket_port;

    public long naid;
    public string access_token;
    public bool need_relogin = false;
    public bool fte_complete = false;
    public bool needMergeServer = false;
    public bool hasMergeServer = false;
    public bool InformationBarPopup = false;
    public List<string> feature_turn_off;
    public bool facebook_connected = false;
    public string ab_version_cachebreaker = String.Empty;
    public int tournament_position;
	public PlayerVO player;
	public CityDetail capital;
    public Dictionary<string, PromotionVO> promotions;
    public LoadingRotator loading_rotator;
    public string[] tos;
    public int client_user_data;
    public int client_bundle_data;
    public string playerCertificate;
    public bool alliance_base_switch;
    public bool guidance_task_switch;
    public PlayerQuestsVO player_quests_on_login;
    public int server_type;

    public int gate_port;
    public int gate_port_new;
    public bool gate_enabled;
    public bool isPrivetorPlatform;
    public bool ruby_warn_off;


	/// <summary>
	/// One loading-screen entry: an icon, a description text and an integer priority.
	/// </summary>
	public class LoadingRotator
	{
		public string icon;
		public string desc;
        public int priority;
	}
}
