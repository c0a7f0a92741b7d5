/// <summary>
/// Itemized reference of battle round.
/// </summary>
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;

public class ReportRound : ListItem
{
/// <summary>
/// Units whose battle_type equals this are named with the dragon-name key and use the dragon
/// variants of the damage and cure lines.
/// </summary>
private const string BATTLE_TYPE_DRAGON = "dragon";
private const string TAB_SPACE = "    ";

/// <summary>
/// Bracketed hex codes are label color tags; colored values are followed by COMMON_COLOR_CODE so
/// the text after them returns to the base color.
/// </summary>
private const string TITLE_COLOR_CODE = "[000000]";
private const string COMMON_COLOR_CODE = "[6a4b2c]";
private const string CHILD_COLOR_CODE = "[6a4b2c]";
private const string MY_UNIT_COLOR_CODE = "[003600]";
private const string ENEMY_UNIT_COLOR_CODE = "[9b0c0e]";
private const string DAMAGE_COLOR_CODE = "[ab3100]";
private const string HEAL_COLOR_CODE = "[006b6d]";

/// <summary>
/// Side markers written by _log_unit_with_level and replaced in _log_actions with MY_ or
/// ENEMY_UNIT_COLOR_CODE for the viewer's role, so unit text can be built before the role is
/// applied.
/// </summary>
private const string ATTACKER_COLOR_CODE = "[??]";
private const string DEFENDER_COLOR_CODE = "[&&]";

public static string TypeName = "ReportRound";
	
//display
public UISlicedSprite backgnd;
	
//1. round title
public UILabel round_title;
	
//2. settle up info
private SettleUp _settle_up;

//3. troop detail
public GameObject troop_detail;
public UISlicedSprite troop_bg;
private SettleUpDetail my_troop_detail;
private SettleUpDetail enemy_troop_detail;
	
//4. fold button	
public UIImageButton fold;
public UISprite fold_img;

//5. split line
public UISlicedSprite line;

//6. action detail
public GameObject action_detail;
public UISlicedSprite action_bg;
public UILabel detailed_actions;

//layout constant
private float margin_of_settleup = 125f;
private float margin_of_troop_detail = 70f;
private float size_of_fold = 27f;
private float margin_of_line = 2f;
private float padding_of_action_detail = 12f;

/// <summary>
/// Height of the troop panel when shown: margin_of_troop_detail plus the taller of the two name
/// columns. Set only by init_ui when there are troop lines, and read by Fold to choose the tween
/// range.
/// </summary>
private float expand_size_of_troop_detail;
	
//Data
[Serializable]
public class Context {
	public MoreDetailReportVO report;
	public MoreDetailReportVO.RoundVO round;
	
	public string role;
	
	public DragonSkillProxy skill_proxy;
	
	public Single size;
	public bool folded;
	}
	
public Context context;

//common field
public override string Type {
	get { return ReportRound.TypeName; }
	}

/// <summary>
/// Raised by onfolded after the layout has been rebuilt for the new fold state.
/// </summary>
public event EventHandler FoldHandler;

/// <summary>
/// Pairs a caption label and a value label found under a named child; the caption is localized once
/// from that child's name.
/// </summary>
private class KeyQty {
	public UILabel key;
	public UILabel qty;
	
	/// <summary>
	/// Expects p to have a child named child with "key" and "qty" children carrying UILabel
	/// components.
	/// </summary>
	public KeyQty(Transform p, string child) {
		var _t = p.FindChild(child);
		key = _t.FindChild("key").GetComponent(typeof(UILabel)) as UILabel;
		qty = _t.FindChild("qty").GetComponent(typeof(UILabel)) as UILabel;
				
		key.text = DI18n.T("dialog.battlereport." + child);
		}
	}

private class SettleUp {
	public KeyQty troop_killed;
	public KeyQty dragon_killed;
	public KeyQty survived_fought;
	public KeyQty skill_cast;
	}
	
/// <summary>
/// One side's casualty table: two parallel columns where line n of name_detail matches line n of
/// dead_detail.
/// </summary>
private class SettleUpDetail {
	public Transform root;
	
	public UILabel title;
	public UILabel name_column;
	public UILabel dead_column;
	public UILabel name_detail;
	public UILabel dead_detail;
	
	/// <summary>
	/// Column texts start empty; _log_troop_detail fills them, and init_ui hides the whole panel
	/// while both sides' name columns are empty.
	/// </summary>
	public SettleUpDetail(Transform p, string key) {
		root = p.FindChild(key);
		title = root.FindChild("title").GetComponent(typeof(UILabel)) as UILabel;
		name_column = root.FindChild("name").GetComponent(typeof(UILabel)) as UILabel;
		dead_column = root.FindChild("dead").GetComponent(typeof(UILabel)) as UILabel;
		name_detail = root.FindChild("troop_detailed").GetComponent(typeof(UILabel)) as UILabel;
		dead_detail = root.FindChild("dead_detailed").GetComponent(typeof(UILabel)) as UILabel;
		
		title.text = DI18n.T("battlereport.settleup.title." + key);
		name_column.text = DI18n.T("battlereport.settleup.name");
		dead_column.text = DI18n.T("battlereport.settleup.dead");
		name_detail.text = string.Empty;
		dead_detail.text = string.Empty;
	}
}

/// <summary>
/// Builds the label wrappers from the prefab hierarchy before SetRound uses them; needs a
/// "settleup" child and troop_detail assigned with "self" and "enemy" children.
/// </summary>
private void Awake() {
	var _t = gameObject.transform.FindChild("settleup");
	_settle_up = new SettleUp() {
		troop_killed  = new KeyQty(_t, "troopkill"),
		dragon_killed = new KeyQty(_t, "dragonkill"),
		survived_fought = new KeyQty(_t, "survived"),
		skill_cast = new KeyQty(_t, "skillcast"),
		};
	
	my_troop_detail = new SettleUpDetail(troop_detail.transform, "self");
	enemy_troop_detail = new SettleUpDetail(troop_detail.transform, "enemy");
	}

void Update () {
	}

/// <summary>
/// True while a fold tween runs; Fold ignores calls until onfolded clears it.
/// </summary>
bool _moving;
	
/// <summary>
/// Fills every label from vo and then lays out the item. Round 0 is titled as the pre-round. The
/// settle-up totals show the viewer's own side, and the "self" table always gets the viewer's side
/// in the friendly color while "enemy" gets the other side.
/// </summary>
public void SetRound(Context vo) {
	context = vo;
	
	if(vo.round.round == 0)
		round_title.text = DI18n.T("battlereport.preround");
	else
		round_title.text = DI18n.T("battlereport.round") + " " + vo.round.round.ToString();
	
	if(vo.role == "attacker") {
		_log_settle_up(vo.round.settle_up.attacker);
		
		_log_troop_detail(vo.round.settle_up.attacker, my_troop_detail, MY_UNIT_COLOR_CODE);
		_log_troop_detail(vo.round.settle_up.defender, enemy_troop_detail, ENEMY_UNIT_COLOR_CODE);
		}
	else {
		_log_settle_up(vo.round.settle_up.defender);
		
		_log_troop_detail(vo.round.settle_up.attacker, enemy_troop_detail, ENEMY_UNIT_COLOR_CODE);
		_log_troop_detail(vo.round.settle_up.defender, my_troop_detail, MY_UNIT_COLOR_CODE);
		}
	
	detailed_actions.text = string.Empty;
	detailed_actions.text += _log_actions(vo.round.actions);
	
	//update ui
	init_ui();
	}

private void _log_settle_up(MoreDetailReportVO.SettleUpVO settle_up) {
	_settle_up.troop_killed.qty.text = settle_up.troop_killed.ToString();
	_settle_up.dragon_killed.qty.text = settle_up.dragon_killed.ToString();
	
	_settle_up.survived_fought.qty.text = settle_up.survived.ToString() + "/" + settle_up.fought.ToString();
	_settle_up.skill_cast.qty.text = settle_up.dragon_skills.ToString();
	}

/// <summary>
/// Lists only troops with dead_quantity above zero, one line per troop in both columns, names cut
/// at 12 characters. The color tag is prefixed once and only when a line was written, so a side
/// with no losses stays empty.
/// </summary>
private void _log_troop_detail(MoreDetailReportVO.SettleUpVO settle_up, SettleUpDetail settle_up_detail, string code) {
	settle_up_detail.name_detail.text = string.Empty;
	settle_up_detail.dead_detail.text = string.Empty;
	
	foreach(var t in settle_up.troops) {
		if(t.dead_quantity > 0) {
			var pair = _find_unit(t.unit_uid);
			settle_up_detail.name_detail.text += _log_unit_by_fixed_length(pair.Key, pair.Value, 12) + "\n";
			settle_up_detail.dead_detail.text += t.dead_quantity.ToString() + "\n";
			}
		}
	
	if(string.IsNullOrEmpty(settle_up_detail.name_detail.text) == false) {
		settle_up_detail.name_detail.text = code + settle_up_detail.name_detail.text;
		settle_up_detail.dead_detail.text = code + settle_up_detail.dead_detail.text;
		}
	}
	
/// <summary>
/// Builds the action log in list order. Dragon skills are credited to the dragon owning the skill,
/// other actions to the attacking unit. Side markers are then replaced for the viewer's role, and
/// each line goes into one of two groups by the acting unit's side.
/// </summary>
private string _log_actions(List<MoreDetailReportVO.ActionVO> actions) {
	var result = string.Empty;
	var my_actions = string.Empty;
	var enemy_actions = string.Empty;
	
	MoreDetailReportVO.ActionVO action;

	var actions_e = actions.GetEnumerator();
	while(actions_e.MoveNext()) {
		action = actions_e.Current;
		
		KeyValuePair<int, MoreDetailReportVO.UnitVO> pair;
		if(action.type == "dragon_skill") {
			pair = _find_unit(context.report.dragon_skills[action.dragon_skill.dragon_skill_uid].dragon_uid);
			result = _log_skill(action.dragon_skill);
			}
		else {
			pair = _find_unit(action.attack.unit_uid);
			
			var attack = _log_attack(action.attack);
			if(string.IsNullOrEmpty(attack) == false) 
				result = attack + "\n";
			else
				result = string.Empty;
			}
		//end if
		
		if(context.role == "attacker") {
			result = result.Replace(ATTACKER_COLOR_CODE, MY_UNIT_COLOR_CODE);
			result = result.Replace(DEFENDER_COLOR_CODE, ENEMY_UNIT_COLOR_CODE);
			}
		else {
			result = result.Replace(DEFENDER_COLOR_CODE, MY_UNIT_COLOR_CODE);
			result = result.Replace(ATTACKER_COLOR_CODE, ENEMY_UNIT_COLOR_CODE);
			}
		
		// my_actions always collects lines from attacker-side units and enemy_actions all others,
		// including units _find_unit cannot place.
		if(string.IsNullOrEmpty(result) == false) {
			if(pair.Key == 1)  //attacker
				my_actions += COMMON_COLOR_CODE + result;
			else
				enemy_actions += COMMON_COLOR_CODE + result;
			}
		}
	
	string tile_my_action = DI18n.T("battlereport.ouraction");
	string tile_enemy_action = DI18n.T("battlereport.enemyaction");
	
	// Because the groups follow sides rather than the viewer, a defender sees the attacker group
	// under the enemy title first, then the defender group under our title; an empty group adds
	// neither title nor text.
	if(context.role == "attacker") {
		result = my_actions.Length == 0 ? 
				string.Empty : TITLE_COLOR_CODE + tile_my_action + "\n" + my_actions;
		result += enemy_actions.Length == 0 ? 
				string.Empty : "\n" + TITLE_COLOR_CODE + tile_enemy_action + "\n" + enemy_actions;
		}
	else {
		result = my_actions.Length == 0 ? 
				string.Empty : TITLE_COLOR_CODE + tile_enemy_action + "\n" + my_actions;
		result += enemy_actions.Length == 0 ? 
				string.Empty : "\n" + TITLE_COLOR_CODE + tile_my_action + "\n" + enemy_actions;
		}
	
	return result;
	}

/// <summary>
/// Turns one dragon skill into text lines by its type, with rate fields shown as percentages, so a
/// percent of 0.25 shows as 25%. Other types give an empty string, and any non-empty result gets
/// one extra newline.
/// </summary>
private string _log_skill(MoreDetailReportVO.DragonSkillVO dragon_skill) {
	string result = string.Empty;

	Dictionary<string, object> args = new Dictionary<string, object>();
	
	switch(dragon_skill.type) {
	case "passive":
		args["percent"] = HEAL_COLOR_CODE + (dragon_skill.percent * 100f).ToString() + "%" + COMMON_COLOR_CODE;
		args["value"] = HEAL_COLOR_CODE + dragon_skill.value.ToString() + COMMON_COLOR_CODE;
		args["prop"] = HEAL_COLOR_CODE + (dragon_skill.prop * 100f).ToString() + "%" + COMMON_COLOR_CODE;
		// Passive skills use the ".effect" key in normal rounds and the ".use" key in the
		// pre-round.
		result += _log_fx(dragon_skill.dragon_skill_uid, context.round.round == 0 ? false : true, args);
		break;
	case "buff":
		args["percent"] = HEAL_COLOR_CODE + (dragon_skill.percent * 100f).ToString() + "%" + COMMON_COLOR_CODE;
		args["value"] = HEAL_COLOR_CODE + dragon_skill.value.ToString() + COMMON_COLOR_CODE;
		args["prop"] = HEAL_COLOR_CODE + (dragon_skill.prop * 100f).ToString() + "%" + COMMON_COLOR_CODE;
		args["rounds"] = HEAL_COLOR_CODE + dragon_skill.rounds.ToString() + COMMON_COLOR_CODE;
		result += _log_fx(dragon_skill.dragon_skill_uid, false, args);
		break;
	// The skill line is written only when the attack has damages, and is followed by the attack's
	// own lines.
	case "attack":
		//attack details
		string _alter_str = _log_attack(dragon_skill.attack);
		if(string.IsNullOrEmpty(_alter_str) == false) {
			args["value"] = DAMAGE_COLOR_CODE + dragon_skill.value.ToString() + COMMON_COLOR_CODE;
			result += _log_fx(dragon_skill.dragon_skill_uid, false, args);
			result += _alter_str;
			}
			
		break;
	case "sleep":
		args["value"] = HEAL_COLOR_CODE + dragon_skill.value.ToString() + COMMON_COLOR_CODE;
		var sleep_pair = _find_unit(dragon_skill.target_unit_uid);
		
		args["target"] = _log_unit_with_level(sleep_pair.Key, sleep_pair.Value);
		
		result += _log_fx(dragon_skill.dragon_skill_uid, true, args);
		break;
	// Nothing is logged without targets. Each target then gets its own line, with the dragon or
	// troop variant chosen by its battle_type; args is shared, so target and value are overwritten
	// per target.
	case "cure":
		if(dragon_skill.targets != null && dragon_skill.targets.Count > 0) {
			result += _log_fx(dragon_skill.dragon_skill_uid, false, args);
			
			args["value"] = HEAL_COLOR_CODE + dragon_skill.value.ToString() + COMMON_COLOR_CODE;
			result += DI18n.T("battlereport.dragon_make_cure", args) + "\n";
			var e = dragon_skill.targets.GetEnumerator();
			while(e.MoveNext()) {
				var cure = e.Current;
				var cure_pair = _find_unit(cure.unit_uid);
				
				args["target"] = _log_unit_with_level(cure_pair.Key, cure_pair.Value);
				args["value"] = HEAL_COLOR_CODE + cure.value.ToString() + COMMON_COLOR_CODE;
				if(cure_pair.Value.battle_type == BATTLE_TYPE_DRAGON) {
					result += DI18n.T("battlereport.dragon_get_cure", args) + "\n";
					}
				else {
					result += DI18n.T("battlereport.get_cure", args) + "\n";			
					}
				}
			}
		break;
		}
	
	return (result.Length == 0) ? result : result + "\n";
	}

/// <summary>
/// Looks up the skill's metadata by uid and its level entry by id in skill_proxy, then localizes
/// "battlereport.&lt;skill name&gt;.effect" when delayed, else ".use". It writes actor into the
/// caller's args, so callers add only the other placeholders.
/// </summary>
private string _log_fx(int dragon_skill_uid, bool delayed, Dictionary<string, object> args) {
	var dragon_skill_meta = context.report.dragon_skills[dragon_skill_uid];
	
	MoreDetailReportVO.UnitVO unit = null;
	if(!context.report.attacker.units.TryGetValue(dragon_skill_meta.dragon_uid, out unit) 
		&& context.report.defender.units.TryGetValue(dragon_skill_meta.dragon_uid, out unit)
		) {
		//silent
		}
	
	var skill = context.skill_proxy.DragonSkillLevelList.Find(
		delegate(DragonSkillLevelsVO item) {
			return item.id == dragon_skill_meta.dragon_skill_id;
			}
		);

	var pair = _find_unit(dragon_skill_meta.dragon_uid);
	args["actor"] = _log_unit_with_level(pair.Key, pair.Value);
	return DI18n.T("battlereport." + skill.name + (delayed ? ".effect" : ".use"), args) + "\n";
	}

/// <summary>
/// Returns empty when there are no damages; otherwise a make_damage header line followed by one
/// line per damage from _log_dmg.
/// </summary>
private string _log_attack(MoreDetailReportVO.AttackVO attack) {
	string result = string.Empty;

	//Sanity Check
	if(attack.damages == null || attack.damages.Count == 0) {
		return result;
		}
	
	Dictionary<string, object> args = new Dictionary<string, object>();
	var pair = _find_unit(attack.unit_uid);
	
	args["actor"] = _log_unit_with_level(pair.Key, pair.Value);
	args["value"] = DAMAGE_COLOR_CODE + attack.attack.ToString() + COMMON_COLOR_CODE;
	
	result += DI18n.T("battlereport.make_damage", args) + "\n";
	
	var e = attack.damages.GetEnumerator();
	while(e.MoveNext()) {
		result += _log_dmg(e.Current);
		}
	return result;
	}

/// <summary>
/// An "absorb" entry, and any inner damage whose type is not "damage", is shown as a skill effect;
/// a "damage" entry names the target and picks the dragon or troop text by its battle_type.
/// </summary>
private string _log_dmg(MoreDetailReportVO.DamageVO damage) {
	string result = string.Empty;
	
	Dictionary<string, object> args = new Dictionary<string, object>();

	//Absorb damage from skill
	if(damage.type == "absorb") {
		args["value"] = DAMAGE_COLOR_CODE + damage.value.ToString() + COMMON_COLOR_CODE;
		result += _log_fx(damage.dragon_skill_uid, true, args);
		}
	else {
		var dmg = damage.damage;
		
		if(dmg.type == "damage") {
			var pair = _find_unit(dmg.unit_uid);
			
			args["target"] = _log_unit_with_level(pair.Key, pair.Value);
			args["value"] = DAMAGE_COLOR_CODE + dmg.damage.ToString() + COMMON_COLOR_CODE;
			if(pair.Value.battle_type == BATTLE_TYPE_DRAGON) {
				result += DI18n.T("battlereport.dragon_get_damage", args) + "\n";
				}
			else {
				result += DI18n.T("battlereport.get_damage", args) + "\n";
				}
			}
		else { //skill damage
			args["value"] = DAMAGE_COLOR_CODE + dmg.damage.ToString() + COMMON_COLOR_CODE;
			result += _log_fx(dmg.dragon_skill_uid, true, args);		
			}
		}
	
	return result;
	}

/// <summary>
/// x is the side from _find_unit: 1 gets the attacker marker, anything else the defender marker.
/// The level suffix is added only when level is above zero, and the color returns to COMMON
/// afterwards.
/// </summary>
private string _log_unit_with_level(int x, MoreDetailReportVO.UnitVO unit) {
	string result = string.Empty;
	if(x == 1)
		result += ATTACKER_COLOR_CODE;
	else
		result += DEFENDER_COLOR_CODE;

	if(unit.battle_type == BATTLE_TYPE_DRAGON) 
		result += DI18n.T("common.dragon-name." + unit.unit_type);
	else
		result += DI18n.T("troops." + unit.unit_type + ".name");
	
	if(unit.level > 0) {
		result += "(" + DI18n.T("common.level-abbreviation") + unit.level.ToString() + ")";
		}
	
	result += COMMON_COLOR_CODE;
	
	return result;
	}

/// <summary>
/// Same name and level text without color, cut to len characters plus "..." when longer; with len
/// 12, a 15-character name keeps its first 12 characters followed by the dots.
/// </summary>
public string _log_unit_by_fixed_length(int x, MoreDetailReportVO.UnitVO unit, int len) {
	string result = string.Empty;
	
	if(unit.battle_type == BATTLE_TYPE_DRAGON) 
		result = DI18n.T("common.dragon-name." + unit.unit_type);
	else
		result = DI18n.T("troops." + unit.unit_type + ".name");
	
	if(unit.level > 0) {
		result += "(" + DI18n.T("common.level-abbreviation") + unit.level.ToString() + ")";
		}
	
	if(result.Length > len) {
		result = string.Format("{0}...", result.Substring(0, len));
		}
	
	return result;
	}

/// <summary>
/// Returns side 1 with the unit when the uid is in the attacker's units, else side 2 from the
/// defender's units, else side 0 with a null unit. The attacker dictionary is checked first.
/// </summary>
private KeyValuePair<int, MoreDetailReportVO.UnitVO> _find_unit(int unit_id) {
	MoreDetailReportVO.UnitVO unit = null;
	int role = 0;	//Unknown
	
	if(context.report.attacker.units.TryGetValue(unit_id, out unit)) {
		role = 1;	//Attacker
		}
	else if(context.report.defender.units.TryGetValue(unit_id, out unit)) {
		role = 2;	//Defender
		}
		
	return new KeyValuePair<int, MoreDetailReportVO.UnitVO>(role, unit);
	}	


/// <summary>
/// Stacks the parts downward from the top. Example: with an open troop panel whose taller column is
/// 60 high, expand is 130 and vstack 255; the fold button goes to -282, the line and action panel
/// to -257, and the background height is 257 plus the action label height plus 12. That total is
/// stored in context.size.
/// </summary>
public void init_ui() {
	float vstack = 0f;
	Vector3 scale;
	
	// With no casualty lines on either side, the troop panel and fold button are hidden and
	// expand_size_of_troop_detail is left unchanged.
	if(string.IsNullOrEmpty(my_troop_detail.name_detail.text) && string.IsNullOrEmpty(enemy_troop_detail.name_detail.text)) {
		//display
		troop_detail.SetActive(false);
		fold.gameObject.SetActive(false);
		
		vstack = margin_of_settleup;
		}
	else {
		troop_detail.SetActive(true);
		fold.gameObject.SetActive(true);
		
		vstack = margin_of_settleup;
		
		expand_size_of_troop_detail = margin_of_troop_detail;
		expand_size_of_troop_detail += Math.Max(this.my_troop_detail.name_detail.Size().y, this.enemy_troop_detail.name_detail.Size().y);
		
		//scale
		scale = troop_bg.transform.localScale;
		scale.y = expand_size_of_troop_detail;
		troop_bg.transform.localScale = scale;
		
		// The arrow is turned 90 degrees when folded and -90 when open; only the open state adds
		// the panel height to the stack.
		if(context.folded) {
			scale = fold_img.transform.localEulerAngles;
			scale.z = 90f;
			fold_img.transform.localEulerAngles = scale;
			}
		else {
			vstack += expand_size_of_troop_detail;
			
			scale = fold_img.transform.localEulerAngles;
			scale.z = -90f;
			fold_img.transform.localEulerAngles = scale;
			}
		//endif
		}
	//position
	scale = fold.transform.localPosition;
	scale.y = -vstack - size_of_fold;
	fold.transform.localPosition = scale;
	
	vstack += margin_of_line;
	
	//position
	scale = line.transform.localPosition;
	scale.y = -vstack;
	line.transform.localPosition = scale;
	
	scale = action_detail.transform.localPosition;
	scale.y = -vstack;
	action_detail.transform.localPosition = scale;


	float action_size = detailed_actions.Size().y;
	action_size += padding_of_action_detail;
	
	//scale
	scale = action_bg.transform.localScale;
	scale.y = action_size;
	action_bg.transform.localScale = scale;
	
	//scale
	scale = backgnd.transform.localScale;
	scale.y = vstack + action_size;
	backgnd.transform.localScale = scale;
	
	context.size = scale.y;

	}	

/// <summary>
/// Tweens a height value between the folded and open stacks over 0.15 seconds; iTween calls
/// onfolding by name on each step and onfolded at the end. The direction comes from the current
/// folded flag, which is flipped only on completion. Needs init_ui to have set
/// expand_size_of_troop_detail first.
/// </summary>
public void Fold() {
	if(_moving == true)
		return;
		
	float start;
	float end;
	Hashtable args = new Hashtable();
	
	if(context.folded) {
		start = margin_of_settleup;
		end = margin_of_settleup + expand_size_of_troop_detail;
		}
	else {
		start = margin_of_settleup + expand_size_of_troop_detail;
		end = margin_of_settleup;
		}
	
	args.Add("from", start);
	args.Add("to", end);
	args.Add("time", 0.15f);
	args.Add("onupdate", "onfolding");
	args.Add("oncomplete", "onfolded");
		
	iTween.ValueTo(base.gameObject, args);
	
	_moving = true;
	}
	
/// <summary>
/// Moves the line, action panel and fold button to follow the tweened height h during the
/// animation.
/// </summary>
void onfolding(float h) {
	Vector3 pos;

	pos = line.transform.localPosition;
	pos.y = -h;
	line.transform.localPosition = pos;
		
	pos = action_detail.transform.localPosition;
	pos.y = -h;
	action_detail.transform.localPosition = pos;
	
	pos = fold.transform.localPosition;
	pos.y = -h - size_of_fold;
	fold.transform.localPosition = pos;
	}
	
/// <summary>
/// Flips the fold state and rebuilds the whole layout with it, which also resizes the background
/// and updates context.size before FoldHandler is raised.
/// </summary>
void onfolded() {
	context.folded = !context.folded;
	_moving = false;

	init_ui();
	
	FoldHandler(this, EventArgs.Empty);
	}
}
