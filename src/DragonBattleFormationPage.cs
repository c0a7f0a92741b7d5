/*
 * Builds the screen used to arrange dragons into six formation slots, next to a draggable dragon
 * list. Awake puts a slot item into each slot and gives each slot its empty background. AddSlot,
 * ClearSlot and HoverSlot then swap a slot's background sprite as dragons are placed, removed or
 * dragged over it. HoverSlot remembers the sprite it replaced so that LeaveCurrentSlot can restore
 * it, and only one slot counts as hovered at a time. GetFTEAnim creates the guide animation as a
 * child of this page.
 */
using System;
using UnityEngine;

/**

UI for DragonArena battle formation page

*/

public class DragonBattleFormationPage : DialogContent, IUIPage
{
	#region events
	public event EventHandler SaveFormation;
	#endregion
    public FormationSlotItem formationSlotTemplate;
	public DragonBattleFormationFTEAnim animTemplate;
    public GameObject slotItemPrefab;
    public GameObject[] slots;

	private object data;
 
    [AutoBind]
    public TableView dragonList;
    [AutoBind]
    public KbUICursor cursor;
    [AutoBind] public UILabel lblSave;
    [AutoBind] public UILabel lblTips;
    [AutoBind] public UISprite sprSave;
    [AutoBind] public GameObject btnSave;

	/// <summary>
	/// A value of -1 means no slot is hovered. _currentHoverReplaceBg holds the sprite to put back
	/// when the hover ends.
	/// </summary>
	private int _currentHoverSlot = -1;
	private string _currentHoverReplaceBg = string.Empty;

    #region method

    public void Save()
    {
		SaveFormation(this, null);
    }

	#endregion

    #region override
    public override void Awake()
    {
        // In the editor outside play mode, Awake does nothing, so no slot items are created.
        if (!Application.isPlaying)
            return;

		lblTips.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.fightlist.drag");
		lblSave.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.fightlist.save");

        // Needs slots to hold at least six entries. Each slot item gets its index from 0 to 5; for
        // example, slot 2 starts on the sprite formationslot2empty.
        for (int i = 0; i < 6; i++)
        {
            GameObject pre = Instantiate(slotItemPrefab) as GameObject;
            PrivetorUtilities.Utils.AddChild(slots[i].transform, pre);
            pre.GetComponent<FormationSlotItem>().ItemIndex = i;
            
            LoadTexture tex = slots[i].GetComponentInChildren<LoadTexture>();
    
            tex.spriteName = GetSlotBgEmpty(i);
        }
    }

	private string GetSlotBgEmpty(int i)
	{
		return GetSlotBg(i) + "empty";
	}

	private string GetSlotBgHighlight(int i)
	{
		return GetSlotBg(i) + "highlight";
	}

	private string GetSlotBg(int i)
	{
		return "formationslot" + i.ToString();
	}

	public FormationSlotItem GetSlot(int slot) 
	{
		return slots[slot].GetComponentInChildren<FormationSlotItem>();
	}

	public void EnableDragonList(bool enable)
	{
		dragonList.dragPanel.enabled = enable;
	}

	public LoadTexture GetSlotTex(int slot) 
	{
		return slots[slot].GetComponentInChildren<LoadTexture>();
	}

	public void AddSlot(int slot) 
	{
		LoadTexture tex = slots[slot].GetComponentInChildren<LoadTexture>();
		// Builds the same name as GetSlotBg; for example, slot 3 becomes formationslot3.
		tex.spriteName = "formationslot" + slot.ToString();
    }

    public void ClearSlot(int slot)
    {
        LoadTexture tex = slots[slot].GetComponentInChildren<LoadTexture>();
        tex.spriteName = "formationslot" + slot.ToString() + "empty";
    }

    public void HoverSlot(int slot)
    {
		// Hovering the slot that is already hovered is ignored, so the saved sprite is not
		// overwritten with the highlight name.
		if(slot == _currentHoverSlot)
			return;
		
		// Restores the previously hovered slot first. It then saves this slot's current sprite,
		// empty or filled, so it can be restored later.
		LeaveCurrentSlot();

		LoadTexture tex = slots[slot].GetComponentInChildren<LoadTexture>();
		_currentHoverSlot = slot;
		_currentHoverReplaceBg = tex.spriteName;
        tex.spriteName = "formationslot" + slot.ToString() + "highlight";
    }

	public void LeaveCurrentSlot()
	{
		if(_currentHoverSlot != -1)
		{
			LoadTexture tex = slots[_currentHoverSlot].GetComponentInChildren<LoadTexture>();

			tex.spriteName = _currentHoverReplaceBg;
			_currentHoverSlot = -1;
			_currentHoverReplaceBg = string.Empty; 
		}
	}

	public DragonBattleFormationFTEAnim GetFTEAnim()
	{
		DragonBattleFormationFTEAnim anim = Instantiate(animTemplate) as DragonBattleFormationFTEAnim;
		anim.transform.parent = transform;
		// Placed at z -10, in front of the page; the animation puts its dragon clone a further 20
		// forward inside itself.
		anim.transform.localPosition = new Vector3(0, 0, -10);
		anim.transform.localScale = new Vector3(1, 1, 1);
		
		return anim;
	}

    public void SetSaveButtonEnable(bool enable)
    {
        // The button is changed only if it has a UIImageButton.
        if (btnSave.GetComponent<UIImageButton>() != null)
        {
            btnSave.GetComponent<UIImageButton>().isEnabled = enable;
        }
    }

    #endregion
}
