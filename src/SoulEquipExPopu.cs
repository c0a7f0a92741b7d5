/*
 * Shows a popup for choosing a warehouse soul, either to equip into an empty slot or to swap with
 * the soul already in it. SetEquipData and SetExchangeData fill the header for each mode, and both
 * then start InitializeTables, which spawns one SoulEquipExItem per soul across frames. Each
 * item's selection writes selectedSoul through OnChecked. OnClickOK passes the stored slot and
 * selectedSoul to onExchangedAction, and OnClickCancel fires onCloseAction.
 */
using UnityEngine;
using PrivetorUtilities;

public class SoulEquipExPopu : DialogContent
{
	public UILabel      lblEquipIns;
	public UILabel      lblEquipBtnTxt;
	
	public UILabel      lblSoulName;
	public UILabel      lblSoulDesc;
	
	public LoadTexture  soulTexture;

	public UITable      table;
	
	public Transform    btnListTran;
	public Transform    soulListTran;
	public Transform    selectedSoulTran;

	public System.Action<int, uint> onExchangedAction;
	public System.Action onCloseAction;
	
	public SoulEquipExItem soulEquipExItemPrefab;

	/// <summary>
	/// slot is set by either Set method. selectedSoul stays 0 until an item reports a selection.
	/// </summary>
	private int slot;
	private uint selectedSoul;
	
	public void SetEquipData(int slot, System.Collections.Generic.Dictionary<uint, long> soulList)
	{
		this.slot = slot;
		
		lblEquipIns.text = DI18n.T ("dragonessence.inlaid_choose.description");
		lblEquipBtnTxt.text = DI18n.T ("dragonessence.inlay.button");
		
		// Equip mode hides the current-soul panel and shrinks the popup through Layout. Exchange
		// mode keeps the panel and skips Layout.
		selectedSoulTran.gameObject.SetActive (false);
		StartCoroutine (InitializeTables (soulList));
		Layout ();
	}
	
	public void SetExchangeData(int slot, uint currentSoul, System.Collections.Generic.Dictionary<uint, long> soulList)
	{
		this.slot = slot;
		uint type  = 0;
		uint level = 0;

		SoulProxy.ParseTypeAndLevel (currentSoul, out type, out level);
		
		lblEquipIns.text     = string.Empty;
		lblEquipBtnTxt.text  = DI18n.T ("dragonessence.exchange.button");
		
		string prefix        = SoulProxy.GetSoulTranslationPrefix (currentSoul);
		lblSoulName.text     = DI18n.T (prefix + "name",
		                                new System.Collections.Generic.Dictionary<string, object>{
			                                                    {"level", SoulProxy.GetSoulLevel (currentSoul)}});
		
		// The parsed type indexes SoulType, and the buff for that type and level supplies the
		// {value} placeholder in the description.
		float value          = SoulProxy.GetSoulBuffItem(SoulProxy.SoulType [(int)type], (int)level).value;
		
		lblSoulDesc.text     = DI18n.T (prefix + "description", 
		                                		new System.Collections.Generic.Dictionary<string, object> {
			                                                    {"value", value}});
		
		soulTexture.spriteName = SoulProxy.GetSoulItemIcon ((int)type, (int)level);
		
		StartCoroutine (InitializeTables (soulList));
	}
	
	System.Collections.IEnumerator InitializeTables(System.Collections.Generic.Dictionary<uint, long> soulList)
	{
		// Keys are copied into a list so they can be walked by index. The walk runs from the last
		// key to the first, so the first item spawned is the one for the last key.
		System.Collections.Generic.List<uint> keys = new System.Collections.Generic.List<uint>(soulList.Keys);
		for (int i = keys.Count - 1; i >= 0; i--)
		{
			uint soul                = keys [i];
			
			GameObject itemObj       = Instantiate(soulEquipExItemPrefab.gameObject) as GameObject;
			itemObj.transform.parent = table.transform;
			itemObj.transform.localPosition = Vector3.zero;
			itemObj.transform.localScale    = Vector3.one;
			
			SoulEquipExItem item     = itemObj.GetComponent<SoulEquipExItem>();
			item.SetData(soul, soulList[soul]);
			item.onSelected          = OnChecked;

			UICheckbox uiCheckBox    = item.GetComponent<UICheckbox>();
			// Sharing table.transform as radioButtonRoot makes all items one radio group, so
			// checking one unchecks the others.
			uiCheckBox.radioButtonRoot = table.transform;
			// Only the first item spawned, which holds the last key, starts checked.
			uiCheckBox.startsChecked   = (i == keys.Count - 1);

         	table.repositionNow = true;
			
			// One item is spawned per frame with a reposition request each time, so a list of n
			// souls takes n frames to build.
			yield return new WaitForEndOfFrame();
			
		}
		// After checkbox assigned start checked, the table will jump to scroll the selected item to center,
		// the draggable-panel will set bound for the table. Just set customize bounds false to activete GetDraggablePanel.bound calculation
		table.transform.parent.GetComponent<UIDraggablePanel>().customizeBounds = false;
	}
	
	/// <summary>
	/// Resizes the collider to 480 units high centred at -240 and lifts the button and soul lists
	/// by 60 units, then asks the PopupDialog to recompute its size. Only SetEquipData calls it, so
	/// the offsets apply once per equip-mode setup.
	/// </summary>
	void Layout()
	{
		BoxCollider collider = transform.collider as BoxCollider;
		Vector3 size     = collider.size;
		size.y           = 480f;
		collider.size    = size;
		
		Vector3 center   = collider.center;
		center.y         = -240f;
		collider.center  = center;

		Vector3 merginPos      = btnListTran.localPosition;
		btnListTran.localPosition = new Vector3(merginPos.x, merginPos.y + 60, merginPos.z);

		Vector3 treasPos       = soulListTran.localPosition;
		soulListTran.localPosition = new Vector3(treasPos.x, treasPos.y + 60, treasPos.z);
		
		if (Dialog != null)
		{
			(Dialog as PopupDialog).UpdateSize ();
		}
	}
	
	void OnClickCancel()
	{
		if (onCloseAction != null)
		{
			onCloseAction ();
		}
	}
	
	void OnClickOK()
	{
		if (onExchangedAction != null)
		{
			onExchangedAction(slot, selectedSoul);
		}
	}
	
	void OnChecked(uint soul)
	{
		this.selectedSoul = soul;
		// Records the last checked soul, which OnClickOK sends; with no selection, 0 is sent.
		Debuger.LogWarning ("selected soul : " + soul);
	}
}
