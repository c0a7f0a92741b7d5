/*
 * Fills one row of a general-selection list from a UI_GeneralVO: icon, quality-coloured name,
 * level, merge-count star, unlocked skill icons and a selection badge. updateContent stores the
 * vo, and both click methods later pass that stored vo to whichever delegates the owner assigned,
 * so it must run first.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class SelectGeneralListItem : ListItem
{
	public delegate void OnClickHandler (UI_GeneralVO vo);

	public UISprite ui_selected;
	public LoadTexture image;
	public UILabel title;
	public UILabel level;
	public GameObject ui_star;
	public UILabel ui_level;
	public UI_GeneralVO vo;
	public UISprite[] ui_skills;
	public OnClickHandler onClickHandler;
	public OnClickHandler onClickIcon;
	public static string TypeName = "SelectGeneralListItem";
	private bool isAssistant;
	public override string Type {
		get { return TypeName; }
	}

	private void Start ()
	{
	}

	public void updateContent (UI_GeneralVO general, GeneralVO mainGeneral = null)
	{
		vo = general;
		image.spriteName = vo.vo.icon;
		title.text = vo.vo.name;
		title.color = NGUITools.ParseColor (GeneralConsts.GetQualityColorString (vo.vo.quality), 0);
		// Level zero shows nothing; level 5 yields a space, the localized abbreviation, then 5.
		level.text = vo.vo.level == 0 ? string.Empty : " " + PrivetorUtilities.DI18n.T ("common.level-abbreviation") + vo.vo.level;

		ui_level.text = general.vo.level.ToString ();
		if (general.vo.merged_times == 0) {
			ui_star.SetActive (false);
		} else {
			ui_star.SetActive (true);
			ui_star.transform.FindChild ("label").GetComponent<UILabel> ().text = general.vo.merged_times.ToString ();
		}
		int index = 0;
		// Stops at the first skill whose unlockLevel exceeds the general's level, or when slots
		// run out, so any later skills stay hidden even if their own unlock level is met.
		for (int i = 0; i < general.vo.skills.Count && (general.vo.level >= general.vo.skills [i].unlockLevel && i < ui_skills.Length); i++) {
			ui_skills [i].spriteName = general.vo.skills [i].icon;
			ui_skills [i].gameObject.SetActive (true);
			index++;
		}
		// Hides every slot the loop did not fill, clearing icons left active by an earlier call.
		for (; index < ui_skills.Length; index++) {
			ui_skills [index].gameObject.SetActive (false);
		}
		isAssistant = false;
		if (GeneralProxy.Instance.IsAssistantSwitch && mainGeneral != null && !mainGeneral.IsNotCapacitateAssistant) {
			for (int i = 0; i < mainGeneral.assistantSnap_List.Count; i++) {
				if (vo.vo.id == mainGeneral.assistantSnap_List [i]) {
					// The sprite name carries the slot's position in assistantSnap_List; the
					// second entry gives "general_assistant_1".
					ui_selected.spriteName = "general_assistant_" + i;
					ui_selected.gameObject.SetActive (true);
					isAssistant = true;
					break;
				}
			}
		}
		// A selected general shows the selection sprite, replacing any assistant badge set above.
		if (vo.selected) {
			ui_selected.gameObject.SetActive (true);
			ui_selected.spriteName = "icon_satisfactory";
		}

		// The badge is hidden only when the general is neither selected nor an assistant.
		if (!vo.selected && !isAssistant) {
			ui_selected.gameObject.SetActive (false);
		}
	}

	void OnClick ()
	{
		onClickHandler (vo);
	}

	void OnCLickIcon ()
	{
		onClickIcon (vo);
	}
}
