/*
 * Drives one arena fight-list row that shows either the currently active arena team or a saved
 * custom troop slot. The base-info SetData overload styles the row as the active team and shows
 * its power against the power limit. The index/troop SetData overload styles it as a numbered
 * saved slot and shows the troop count against march capacity. Either way the general and dragon
 * icons fall back to an add placeholder, are filled by RefreshTroopUI, and the troop goes to a
 * child detail view made in Awake. A change of active team swaps the icons behind an iTween
 * fade-out and fade-in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class ArenaFightListTroopSetting : MonoBehaviour
{
	/// <summary>
	/// Raised by OnSetTroop, which also handles item clicks on the child detail view.
	/// </summary>
	public Action setTroop;

	/// <summary>
	/// Raised by OnSetTroopIndex, but only while bIsTroopSavingMode is false.
	/// </summary>
	public Action setTroopIndex;

	public Action dismissTroop;

	public UILabel lblCurTeam;

	public UISprite sprCurTeam;

	public LoadTexture texDragon;

	public LoadTexture texGeneral;

	public UILabel lblGeneralLevel;

	public UILabel lblMaxPower;

	public UILabel lblPowerValue;

	public UILabel lblPower;

	public GeneralIcon generalIcon;

	public UISprite sprSetTeam;

	public UILabel lblGeneral;

	public UILabel lblDragon;

	public UILabel lblTroop;

	public UISprite sprDismiss;

	public UISprite sprSetTeamBg;

	public UISprite sprCustomTroopBg;

	public UILabel lblCustomTroopIdx;

	public UISprite sprTroopSettingBg;

	public UISprite sprTroopBg;

	public UISprite sprGeneralBg;

	public UISprite sprDragonBg;

	public GameObject troopDetailPrefab;

	public GameObject troopDetailParent;

	/// <summary>
	/// Created in Awake only when both troopDetailPrefab and troopDetailParent are assigned; both
	/// SetData paths use it without a null check, so both must be set.
	/// </summary>
	private ArenaFightListTroopDetail _troopDetail;

	/// <summary>
	/// Set by the base-info SetData; the argument-free RefreshTroopUI and RefreshTroop read the
	/// active troop from it as troops[troop_index.ToString()].
	/// </summary>
	private ArenaProxy.ArenaBaseInfoVO _baseInfo;

	private string _defaultAddIcon = "pvp_add";

	/// <summary>
	/// Length of each half of the icon cross-fade, so a team swap takes twice this value in total;
	/// it is also passed to the detail view.
	/// </summary>
	private float _halfAnimTime = 0.5f;

	[HideInInspector]
	public bool bIsTroopSavingMode;

	/// <summary>
	/// Scales the displayed maximum in both modes; for example a limit of 5000 with a factor of 1.5
	/// shows "/7500".
	/// </summary>
	public float maxPowerFactor = 1f;

	public void Awake()
	{
		lblPower.text = DI18n.T("dialogs.arena.rank.teampower") + ": ";
		lblGeneral.text = DI18n.T("common.generalshow");
		lblDragon.text = DI18n.T("common.dragon");
		lblTroop.text = DI18n.T("dialogs.tab.troops");
		if (troopDetailPrefab != null && troopDetailParent != null)
		{
			GameObject gameObject = Instantiate(troopDetailPrefab) as GameObject;
			gameObject.transform.localPosition = Vector3.zero;
			Utils.AddChild(troopDetailParent.transform, gameObject);
			_troopDetail = gameObject.GetComponent<ArenaFightListTroopDetail>();
			_troopDetail.onItemClick = OnSetTroop;
		}
	}

	/// <summary>
	/// Pairs widgets and offsets by position, so lblCurTeam gets 117, lblPower gets 5 and the two
	/// value labels get 0; both refresh paths call it after setting texts and visibility.
	/// </summary>
	private void AdjustUIToAnchor()
	{
		List<UIWidget> widgets = new List<UIWidget>();
		List<float> offsets = new List<float>();
		widgets.Add(lblCurTeam);
		widgets.Add(lblPower);
		widgets.Add(lblPowerValue);
		widgets.Add(lblMaxPower);
		offsets.Add(117f);
		offsets.Add(5f);
		offsets.Add(0f);
		offsets.Add(0f);
		UIAnchorAdjustor.AdjustUIToAnchor(false, widgets, offsets);
	}

	private void OnSetTroop()
	{
		if (setTroop != null)
		{
			setTroop();
		}
	}

	private void OnSetTroopIndex()
	{
		if (!bIsTroopSavingMode && setTroopIndex != null)
		{
			setTroopIndex();
		}
	}

	/// <summary>
	/// The index is zero-based and is shown plus one, so slot 0 displays "1". A null troop leaves
	/// the placeholders and the reset detail view, and shows the empty-slot text instead of values.
	/// </summary>
	public void SetData(int troopIdx, ArenaProxy.ArenaTroopVO troop = null)
	{
		Reset();
		_troopDetail.Reset();
		RefreshTroopInfo(troopIdx, troop);
	}

	private void RefreshTroopInfo(int troopIdx, ArenaProxy.ArenaTroopVO troop)
	{
		// Uses the reverse colour scheme of RefreshBaseInfo (blue sections on a dim black panel),
		// which visually separates saved slots from the active team.
		sprTroopBg.spriteName = (sprGeneralBg.spriteName = (sprDragonBg.spriteName = "square_blue"));
		sprTroopBg.alpha = (sprGeneralBg.alpha = (sprDragonBg.alpha = 1f));
		sprTroopSettingBg.spriteName = "square_black";
		sprTroopSettingBg.alpha = 0.27450982f;
		lblCustomTroopIdx.text = (troopIdx + 1).ToString();
		sprSetTeam.gameObject.SetActive(false);
		sprSetTeamBg.gameObject.SetActive(false);
		sprCurTeam.gameObject.SetActive(false);
		lblCurTeam.gameObject.SetActive(false);
		lblCustomTroopIdx.gameObject.SetActive(true);
		sprCustomTroopBg.gameObject.SetActive(true);
		sprDismiss.spriteName = "delete";
		lblPower.gameObject.SetActive(true);
		lblGeneral.gameObject.SetActive(true);
		lblDragon.gameObject.SetActive(true);
		lblTroop.gameObject.SetActive(true);
		lblCurTeam.text = string.Empty;
		if (troop != null)
		{
			lblPowerValue.gameObject.SetActive(true);
			lblMaxPower.gameObject.SetActive(true);
			lblPower.text = DI18n.T("common.troops") + ": ";
			lblPowerValue.text = troop.TroopsTotal.ToString();
			GeneralVO generalById = GeneralProxy.Instance.GetGeneralById(troop.general);
			// When the general can have assistants, the assistant snapshot list is rebuilt from
			// the current assistant list before the march capacity is computed.
			if (generalById != null && !generalById.IsNotCapacitateAssistant)
			{
				generalById.assistantSnap_List.Clear();
				for (int i = 0; i < generalById.assistantGeneralList.Count; i++)
				{
					generalById.assistantSnap_List.Add(generalById.assistantGeneralList[i]);
				}
			}
			// With a capacity of 2000 and a factor of 1 this reads "/2000", so with lblPowerValue
			// the row shows troops total over capacity.
			lblMaxPower.text = "/" + CityProxy.instance.Get_MarchMaxTroops(generalById) * maxPowerFactor;
		}
		else
		{
			lblPowerValue.gameObject.SetActive(false);
			lblMaxPower.gameObject.SetActive(false);
			lblPower.text = DI18n.T("common.troopssavingempty");
		}
		// Saved slots use a fixed 290 height, while the active-team panel uses 164 or 184.
		sprTroopSettingBg.transform.localScale = new Vector3(598f, 290f, 1f);
		AdjustUIToAnchor();
		if (troop != null)
		{
			RefreshTroopUI(troop);
			_troopDetail.SetData(troop, false, _halfAnimTime);
		}
	}

	public void SetData(ArenaProxy.ArenaBaseInfoVO baseInfo, bool teamIndexChanged)
	{
		_baseInfo = baseInfo;
		RefreshBaseInfo(teamIndexChanged);
	}

	/// <summary>
	/// Shows the team badge, rank sprite and power over limit for _baseInfo.troop_index, then hands
	/// the icon update to RefreshTroop.
	/// </summary>
	private void RefreshBaseInfo(bool teamIndexChanged)
	{
		sprTroopBg.spriteName = (sprGeneralBg.spriteName = (sprDragonBg.spriteName = "square_black"));
		sprTroopBg.alpha = (sprGeneralBg.alpha = (sprDragonBg.alpha = 0.27450982f));
		sprTroopSettingBg.spriteName = "square_blue";
		sprTroopSettingBg.alpha = 1f;
		sprSetTeam.gameObject.SetActive(true);
		sprSetTeamBg.gameObject.SetActive(true);
		sprCurTeam.gameObject.SetActive(true);
		lblCurTeam.gameObject.SetActive(true);
		lblCustomTroopIdx.gameObject.SetActive(false);
		sprCustomTroopBg.gameObject.SetActive(false);
		sprDismiss.spriteName = "pvp_cleartroop";
		lblMaxPower.gameObject.SetActive(true);
		lblPower.gameObject.SetActive(true);
		lblPower.text = DI18n.T("dialogs.arena.rank.teampower") + ": ";
		lblPowerValue.gameObject.SetActive(true);
		lblGeneral.gameObject.SetActive(true);
		lblDragon.gameObject.SetActive(true);
		lblTroop.gameObject.SetActive(true);
		// troop_index is zero-based, so index 0 selects sprite "pvp_setteam1" and a label ending
		// in "1".
		sprCurTeam.spriteName = "pvp_setteam" + (_baseInfo.troop_index + 1);
		lblCurTeam.text = DI18n.T("dialogs.arena.fightlist.team") + (_baseInfo.troop_index + 1);
		lblPowerValue.text = _baseInfo.troops[_baseInfo.troop_index.ToString()].power.ToString();
		lblMaxPower.text = "/" + _baseInfo.power_limit * maxPowerFactor;
		// With the assistant switch on, the general background grows from 128 to 152 and the panel
		// from 164 to 184, adding room below the icon.
		if (GeneralProxy.Instance.IsAssistantSwitch)
		{
			sprTroopSettingBg.transform.localScale = new Vector3(598f, 184f, 1f);
			sprGeneralBg.transform.localScale = new Vector3(128f, 152f, 1f);
		}
		else
		{
			sprTroopSettingBg.transform.localScale = new Vector3(598f, 164f, 1f);
			sprGeneralBg.transform.localScale = new Vector3(128f, 128f, 1f);
		}
		AdjustUIToAnchor();
		ArenaConstants.SetRank(sprSetTeam, _baseInfo.arena_title);
		RefreshTroop(teamIndexChanged);
	}

	/// <summary>
	/// Puts both icons back to the add placeholder at the default position and 128 scale, and hides
	/// the level label and assistant circle.
	/// </summary>
	private void Reset()
	{
		texGeneral.spriteName = _defaultAddIcon;
		texGeneral.gameObject.transform.localPosition = new Vector3(83f, -70f, -0.9f);
		texGeneral.gameObject.transform.localScale = new Vector3(128f, 128f, 1f);
		lblGeneralLevel.gameObject.SetActive(false);
		generalIcon.assistantCircle.gameObject.SetActive(false);
		texDragon.spriteName = _defaultAddIcon;
		texDragon.gameObject.transform.localPosition = new Vector3(83f, -70f, -0.9f);
		texDragon.gameObject.transform.localScale = new Vector3(128f, 128f, 1f);
	}

	/// <summary>
	/// A null argument means the active team from _baseInfo. A general id of 0 or an unknown
	/// general keeps the placeholder. A known general shrinks the icon to 95 and lowers it by 5 to
	/// fit the level label.
	/// </summary>
	private void RefreshTroopUI(ArenaProxy.ArenaTroopVO savingTroop = null)
	{
		ArenaProxy.ArenaTroopVO arenaTroopVO;
		if (savingTroop == null)
		{
			arenaTroopVO = _baseInfo.troops[_baseInfo.troop_index.ToString()];
		}
		else
		{
			arenaTroopVO = savingTroop;
		}
		Reset();
		if (arenaTroopVO.general != 0)
		{
			GeneralVO generalById = GeneralProxy.Instance.GetGeneralById(arenaTroopVO.general);
			if (generalById != null)
			{
				texGeneral.gameObject.transform.localPosition = new Vector3(83f, -75f, -0.9f);
				texGeneral.gameObject.transform.localScale = new Vector3(95f, 95f, 1f);
				lblGeneralLevel.gameObject.SetActive(true);
				generalIcon.SetData(generalById, GeneralIcon.Type.Icon, false);
			}
		}
		if (!string.IsNullOrEmpty(arenaTroopVO.dragon))
		{
			// The dragon name is lowercased to form the sprite name.
			texDragon.spriteName = arenaTroopVO.dragon.ToLower();
			texDragon.gameObject.transform.localPosition = new Vector3(83f, -70f, -0.9f);
			texDragon.gameObject.transform.localScale = new Vector3(110f, 110f, 1f);
		}
	}

	/// <summary>
	/// The detail view is updated at once with the change flag. The row icons change immediately
	/// only when the team is unchanged. Otherwise they fade from 1 to 0 and are swapped in
	/// OnItweenComplete.
	/// </summary>
	private void RefreshTroop(bool teamIndexChanged)
	{
		_troopDetail.SetData(_baseInfo.troops[_baseInfo.troop_index.ToString()], teamIndexChanged, _halfAnimTime);
		if (teamIndexChanged)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("from", 1f);
			hashtable.Add("to", 0f);
			hashtable.Add("time", _halfAnimTime);
			// iTween calls these callbacks by method name on this GameObject, so renaming
			// OnItweenUpdate or OnItweenComplete silently stops the fade.
			hashtable.Add("onupdate", "OnItweenUpdate");
			hashtable.Add("oncomplete", "OnItweenComplete");
			iTween.ValueTo(base.gameObject, hashtable);
		}
		else
		{
			RefreshTroopUI();
		}
	}

	private void OnDismissTroop()
	{
		if (dismissTroop != null)
		{
			dismissTroop();
		}
	}

	private void OnItweenUpdate(float v)
	{
		texGeneral.alpha = v;
		texDragon.alpha = v;
		lblGeneralLevel.alpha = v;
	}

	/// <summary>
	/// Runs at full transparency, so the new icons appear unseen. The second tween has no
	/// completion callback and ends with alpha back at 1.
	/// </summary>
	private void OnItweenComplete()
	{
		RefreshTroopUI();
		Hashtable hashtable = new Hashtable();
		hashtable.Add("from", 0f);
		hashtable.Add("to", 1f);
		hashtable.Add("time", _halfAnimTime);
		hashtable.Add("onupdate", "OnItweenUpdate");
		iTween.ValueTo(base.gameObject, hashtable);
	}
}
