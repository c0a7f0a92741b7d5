/*
 * Builds the troop evolution help page from eight attribute rows, a tier section of nine localized
 * lines, and an introduction section. Init is a coroutine: after filling the attribute table it
 * waits a frame, then fills the other texts, sizes each section background to its text, and stacks
 * the sections and the OK button downward by measured bounds before resetting the scroll view.
 */
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;
using System.Text;

public class NewTroopHelpDetailsPanel : MonoBehaviour
{
	public ScrollView scrollView;

	public UILabel totalTitle;	//help

	public UILabel attrTitle;
	public UITable attrTable;

	public UISprite levelBg;
	public UILabel levelTitle;
	public UILabel levelIns;
	
	public UISprite funBg;
	public UILabel funTitle;
	public UILabel funIns;
	
	public GameObject okBtn;

	public IEnumerator Init()
	{
        totalTitle.text = DI18n.T("common.description");		
		//troop properties
        attrTitle.text = DI18n.T("troopevolution.profile.title");

        // Expects at least eight NewTroopHelpDetailsAttrItem children in the table; each index
        // gets a fixed icon and fixed localization keys.
        var attrItems = attrTable.GetComponentsInChildren<NewTroopHelpDetailsAttrItem>();
        attrItems[0].Init("troop_attr_life", "common.life", "troopevolution.element_life.description");
        attrItems[1].Init("troop_attr_attack", "troopevolution.element.attack", "troopevolution.element_attack.description");
        attrItems[2].Init("troop_attr_penetrate", "troopevolution.element.through", "troopevolution.element_through.description");
        attrItems[3].Init("troop_attr_defense", "troopevolution.element.defense", "troopevolution.element_defense.description");
        attrItems[4].Init("troop_attr_critical", "troopevolution.element.blast", "troopevolution.element_blast.description");
        attrItems[5].Init("troop_attr_neutral", "troopevolution.element.clean", "troopevolution.element_clean.description");
        attrItems[6].Init("troop_attr_parry", "troopevolution.element.block", "troopevolution.element_block.description");
        attrItems[7].Init("troop_attr_delparry", "troopevolution.element.break", "troopevolution.element_break.description");

		attrTable.Reposition();

        // Waits one frame so the repositioned table has settled before its bounds are measured
        // below.
        yield return null;
		//tier
        levelTitle.text = DI18n.T("troopevolution.tier.title"); 
        var sb = new StringBuilder();
        // Appends tier description keys 2 through 10, one per line, nine lines in all.
        for (var i = 2; i <= 10; i++)
        {
            sb.Append(DI18n.T("troopevolution.tier.description" + i));
            sb.Append("\n");
        }
        levelIns.text = sb.ToString();

        var levelBgScale = levelBg.transform.localScale;
        // Background height is the text height plus 15.
        levelBgScale.y = levelIns.Size().y + 15;
        levelBg.transform.localScale = levelBgScale;

		//intro
		funTitle.text = DI18n.T("troopevolution.introduction.title");        
		funIns.text = DI18n.T("troopevolution.introduction.description");
        var funBgScale = funBg.transform.localScale;
        funBgScale.y = funIns.Size().y + 15;
        funBg.transform.localScale = funBgScale;

		//re layout
		Vector3 levelObjPos = levelTitle.transform.parent.localPosition;

		Bounds attrBound = NGUIMath.CalculateRelativeWidgetBounds (attrTable.transform.parent, attrTable.transform,false);
		// The tier section starts 25 units below the bottom of the attribute table, the
		// introduction 35 below the tier section, and the OK button at the introduction's bottom
		// edge.
		levelObjPos.y = attrTable.transform.localPosition.y - attrBound.size.y - 25;
		
		levelTitle.transform.parent.localPosition = levelObjPos;

		Vector3 funObjPos = funTitle.transform.parent.localPosition;
		
		Bounds levelBound = NGUIMath.CalculateRelativeWidgetBounds (levelTitle.transform.parent, levelTitle.transform.parent,false);
		funObjPos.y = levelTitle.transform.parent.localPosition.y - levelBound.size.y - 35;
		
		funTitle.transform.parent.localPosition = funObjPos;
		
		Vector3 okBtnPos = okBtn.transform.localPosition;
		Bounds funBound = NGUIMath.CalculateRelativeWidgetBounds (funTitle.transform.parent, funTitle.transform.parent,false);
		okBtnPos.y = funTitle.transform.parent.localPosition.y - funBound.size.y;
		okBtn.transform.localPosition = okBtnPos;

        // Scroll position and bounds are refreshed last, once every section is in place.
        scrollView.ResetPosition();
        scrollView.UpdateBounds();
	}
	
	public void Close()
	{
		gameObject.SetActive(false);
	}
}
