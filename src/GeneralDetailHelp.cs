/*
 * Fills a help panel for a general and lays it out top-down. Awake creates the preview slot and
 * lifts the root, so it must run before UpdateData. UpdateData sets the localized texts, then
 * stacks description rows through SetInfo. It sizes each background from the summed row heights
 * and places the upgrade panel below the attribute panel.
 */
using UnityEngine;

public class GeneralDetailHelp : MonoBehaviour
{
	private const float ITEM_SPACE				= 12f;
	/// <summary>
	/// Layout distances in local units. BG_TOP is the offset from a panel's top to its first row,
	/// BG_BOTTOM is the padding after the last row, and BG_SPACE is the gap between the two panels.
	/// </summary>
	private const float BG_TOP					= 65f;
	private const float BG_BOTTOM				= 29f;
	private const float BG_SPACE				= 15f;
	
	public Transform root;
	public UILabel title;
	public UILabel lblOK;
	
	MergeGeneralSlot slot;
	public GameObject slotRoot;
	public GameObject slotTemplate;
	
	public UILabel nameDesc;
	public UILabel levelDesc;
	public UILabel raceDesc;
	public UILabel mergeTimeDesc;
	public UILabel rarityDesc;
	public UILabel attributeTitle;
	public Transform attributeBG;
	public Transform life;
	public Transform attack;
	public Transform defense;
	public Transform leadership;
	
	public Transform upgradeRoot;
	public Transform upgradeBG;
	public UILabel upgradeAndMergeTitle;
	public Transform upgrade;
	public Transform merge;
	
	void Awake()
	{
		// slot
		slot = NGUITools.AddChild(slotRoot, slotTemplate).GetComponent<MergeGeneralSlot>();
		slot.transform.localPosition = Vector3.zero;
		
		// position		
		Vector3 pos = root.localPosition;
		// Raises the root by half of the footer offset that ScreenAdapter reports.
		pos.y += ScreenAdapter.GetFooterOffset(1.0f) / 2;
		root.localPosition = pos;
	}
	
	public void UpdateData(GeneralVO general)
	{
		// Works on the result of Clone, then forces merged times to 5 and level to 100 for the
		// preview slot.
		general = general.Clone();
		general.merged_times = 5;
		general.level        = 100;
		
		title.text = PrivetorUtilities.DI18n.T("dialogs.general.detailhelp.title");
		lblOK.text = PrivetorUtilities.DI18n.T("common.ok");
		
		slot.UpdateData(general, 4);
		
		nameDesc.text     = PrivetorUtilities.DI18n.T("dialogs.general.detailhelp.name-desc");
		levelDesc.text    = PrivetorUtilities.DI18n.T("dialogs.general.detailhelp.level-desc");
		raceDesc.text     = PrivetorUtilities.DI18n.T("dialogs.general.detailhelp.race-desc");
		mergeTimeDesc.text= PrivetorUtilities.DI18n.T("dialogs.general.detail.merge-time");
		rarityDesc.text   = PrivetorUtilities.DI18n.T("dialogs.general.detail.rarity-desc");
		
		attributeTitle.text = PrivetorUtilities.DI18n.T("dialogs.general.detailhelp.attribute-title");
		
		// attribute
		float posy			= BG_TOP;
		posy += SetInfo(true,  10f, posy, life, PrivetorUtilities.DI18n.T("dialogs.general.com.life") + ": " + PrivetorUtilities.DI18n.T("dialogs.general.detailhelp.life-desc"));	
		posy += ITEM_SPACE;
		posy += SetInfo(true,  10f, posy, attack, PrivetorUtilities.DI18n.T("common.attack") + ": " + PrivetorUtilities.DI18n.T("dialogs.general.detailhelp.attack-desc"));	
		posy += ITEM_SPACE;
		posy += SetInfo(true,  10f, posy, defense, PrivetorUtilities.DI18n.T("dialogs.general.com.defense") + ": " + PrivetorUtilities.DI18n.T("dialogs.general.detailhelp.defense-desc"));	
		posy += ITEM_SPACE;
		posy += SetInfo(true,  10f, posy, leadership, PrivetorUtilities.DI18n.T("dialogs.general.com.leadership") + ": " + PrivetorUtilities.DI18n.T("dialogs.general.detailhelp.leadership-desc"));		
		posy			    += BG_BOTTOM;		
		Vector3 scale   = attributeBG.localScale;
		// The background's y scale becomes the total panel height: top offset, rows, gaps and
		// bottom padding.
		scale.y			= posy;	
		attributeBG.localScale = scale;
		
		// upgrade
		upgradeAndMergeTitle.text = PrivetorUtilities.DI18n.T("dialogs.general.detailhelp.upgrade-merge-title");
		Vector3 pos				= upgradeRoot.localPosition;
		// Puts the upgrade panel BG_SPACE below the attribute background, taking that background's
		// y minus its height as its bottom.
		pos.y					= attributeBG.localPosition.y - posy - BG_SPACE;
		upgradeRoot.localPosition = pos;
		// Rows under upgradeRoot are measured from its own top, so the distance restarts at
		// BG_TOP.
		posy					= BG_TOP;
		posy += SetInfo(true, 10f, posy, upgrade, PrivetorUtilities.DI18n.T("dialogs.general.detailhelp.upgrade-desc"));			
		posy += ITEM_SPACE;
		posy += SetInfo(true, 10f, posy, merge, PrivetorUtilities.DI18n.T("dialogs.general.detailhelp.merge-desc"));		
		posy			       += BG_BOTTOM;		
		scale   = upgradeBG.localScale;
		scale.y					= posy;	
		upgradeBG.localScale = scale;
	}
	
	private float SetInfo(bool left, float pitch, float posy, Transform root, string desc)
	{
		Transform descTr = root.FindChild("Desc");
		UILabel   label  = descTr.GetComponent<UILabel>();
		label.text       = desc;
		// Rendered height is the label's relative size times its scale.
		float height   	 = label.relativeSize.y * label.transform.localScale.y;
		
		Vector3 pos    	 = root.localPosition;
		// Moves the row down so its centre sits half its height below posy.
		pos.y	   	     = -(posy + height / 2);
		root.localPosition = pos;
		
		return height;
	}
	
	void OnClickHelpOK()
	{
		// Hides the help panel.
		gameObject.SetActive(false);
	}
}
