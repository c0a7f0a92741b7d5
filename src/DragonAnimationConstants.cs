/*
 * Holds static lookup tables of dragon animation names: a rename map from nightshade adult clips
 * to great dragon adult clips, a short list of clip suffixes, and per-dragon lists of clip
 * suffixes keyed by breed and growth stage. The class declares no instance members, so callers
 * read the tables through the type name, and every reader shares the same mutable collections.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragonAnimationConstants : MonoBehaviour {

	/// <summary>
	/// Every key is a nightshadedragon_adult clip name, and its value keeps the same suffix under
	/// the greatdragon_adult prefix; for example, nightshadedragon_adult_roar maps to
	/// greatdragon_adult_roar. Only these 17 names are mapped, so suffixes such as fly_around,
	/// tickle and breathe_fire_copy from the nightshadedragon_adult list below have no entry.
	/// Reading a missing key through the indexer throws KeyNotFoundException, while TryGetValue
	/// does not.
	/// </summary>
	public static  Dictionary<string,string> DragonAnimReplace = new Dictionary<string,string>()
	{
		{"nightshadedragon_adult_bite","greatdragon_adult_bite"},
		{"nightshadedragon_adult_casual_1","greatdragon_adult_casual_1"},
		{"nightshadedragon_adult_casual_2","greatdragon_adult_casual_2"},
		{"nightshadedragon_adult_excited","greatdragon_adult_excited"},
		{"nightshadedragon_adult_flap_wings","greatdragon_adult_flap_wings"},
		{"nightshadedragon_adult_head_pat","greatdragon_adult_head_pat"},
		{"nightshadedragon_adult_idle","greatdragon_adult_idle"},
		{"nightshadedragon_adult_injured","greatdragon_adult_injured"},
		{"nightshadedragon_adult_miracle","greatdragon_adult_miracle"},
		{"nightshadedragon_adult_poke_eye","greatdragon_adult_poke_eye"},
		{"nightshadedragon_adult_poke_eye_l","greatdragon_adult_poke_eye_l"},
		{"nightshadedragon_adult_roar","greatdragon_adult_roar"},
		{"nightshadedragon_adult_shake_hands","greatdragon_adult_shake_hands"},
		{"nightshadedragon_adult_shake_hands_l","greatdragon_adult_shake_hands_l"},
		{"nightshadedragon_adult_turn_left","greatdragon_adult_turn_left"},
		{"nightshadedragon_adult_turn_right","greatdragon_adult_turn_right"},
		{"nightshadedragon_adult_wag_tail","greatdragon_adult_wag_tail"}
	};


	/// <summary>
	/// These entries are bare suffixes with no breed or stage prefix. Each one appears in all three
	/// great dragon lists, but excited is absent from the waterdragon and nightshadedragon lists.
	/// </summary>
	public static List<string> DragonAnimInCity = new List<string>(){"idle","excited","injured","casual_1","casual_2"};

	/// <summary>
	/// Each key joins a breed and a growth stage with an underscore, and the array holds that
	/// model's clip suffixes. Order differs from key to key, so a suffix's position is not shared;
	/// idle is at index 0 for greatdragon_baby but at index 7 for nightshadedragon_baby. Spellings
	/// also vary by breed, such as shake_hand_left in waterdragon lists against shake_hands_l
	/// elsewhere, so lookups must use the exact form for that key. The two nightshadedragon arrays
	/// are identical.
	/// </summary>
	public static Dictionary<string,string[]> DragonAnimIndice = new Dictionary<string, string[]> ()
	{
		{"greatdragon_baby",new string[]{"idle","excited","injured","casual_1","casual_2","roar","breathe_fire_copy","fly_around","turn_right","turn_left","head_pat","miracle","wag_tail","flap_wings","poke_eye","poke_eye_l","shake_hands","bite","tickle","shake_hands_l","fire_burp"}},
		{"greatdragon_adolescent",new string[]{"idle","excited","injured","casual_1","casual_2","breathe_fire_copy","roar","miracle","turn_left","turn_right","fly_start","fly_down","flap_wings","fly_around","shake_hands","shake_hands_l","head_pat","wag_tail","bite","tickle","fire_burp","poke_eye_r","poke_eye"}},
		{"greatdragon_adult",new string[]{"idle","breathe_fire_copy","excited","flap_wings","fly_down","fly_start","fly_around","miracle","casual_1","wag_tail","turn_right","turn_left","head_pat","roar","casual_2","fire_burp","injured","shake_hands_l","shake_hands","tickle","bite","poke_eye","poke_eye_l"}},
		{"waterdragon_baby",new string[]{"injured","idle","breathe_fire_copy","miracle","casual_2","wag_tail","roar","shake_hand_left","turn_left","flap_wings","turn_right","shake_hand_right","casual_1","bite","head_pat"}},
		{"waterdragon_adolescent",new string[]{"breathe_fire_copy","head_pat","casual_1","miracle","turn_left","casual_2","roar","flap_wings","turn_right","wag_tail","bite","injured","shake_hand_left","shake_hand_right","idle"}},
		{"waterdragon_adult",new string[]{"breathe_fire_copy","casual_1","idle","casual_2","roar","turn_right","turn_left","miracle","wag_tail","head_pat","shake_hand_left","shake_hand_right","bite","flap_wings","injured"}},
		{"nightshadedragon_baby",new string[]{"breathe_fire_copy","fly_around","casual_2","miracle","casual_1","flap_wings","roar","idle","wag_tail","tickle","poke_eye","head_pat","bite","shake_hands","poke_eye_l","shake_hands_l","turn_right","turn_left","injured"}},
		{"nightshadedragon_adult",new string[]{"breathe_fire_copy","fly_around","casual_2","miracle","casual_1","flap_wings","roar","idle","wag_tail","tickle","poke_eye","head_pat","bite","shake_hands","poke_eye_l","shake_hands_l","turn_right","turn_left","injured"}},
		{"earthdragon_baby",new string[]{"breathe_fire_copy","miracle","flap_wings","injured","casual_1","casual_2","wag_tail","shake_hand_left","shake_hand_right","head_pat","roar","bite","turn_left","turn_right","idle"}},
		{"earthdragon_adult",new string[]{"excited","breathe_fire_copy","injured","idle","flap_wings","wag_tail","casual_1","miracle","turn_left","roar","casual_2","head_pat","bite","turn_right","shake_hand_right","shake_hand_left"}},
		{"firedragon_baby",new string[]{"idle","fly_around","breathe_fire_copy","casual_2","miracle","roar","casual_1","injured","wag_tail","turn_left","turn_right","flap_wings","poke_eye","poke_eye_l","head_pat","shake_hand_left","bite","tickle","shake_hand_right"}},
		{"firedragon_adult",new string[]{"breathe_fire_copy","roar","wag_tail","idle","miracle","casual_1","casual_2","injured","excited","fly_down","flap_wings","breathe_fire","fire_burp","shake_hands_l","fly_around","turn_right","tickle","shake_hands","head_pat","bite","poke_eye","poke_eye_l","turn_left","fly_start"}}
	};
}
