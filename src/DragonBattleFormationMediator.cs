/*
 * Runs the battle formation dialog, where the player places up to three eligible dragons into six
 * formation slots. On creation it copies the arena's saved arrangement into _slots, an array of
 * dragon codes in which 0 means empty. It builds a list of eligible dragons (level 8 and up)
 * followed by unlocked ones still below level 8, and wires slot and list events. Dragging a list
 * row creates a cursor copy, and dropping it on a slot edits _slots through ReplaceSlot, which
 * also keeps each list row's in-use flag in step. Saving sends _slots to the proxy, and the
 * formation response closes the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonBattleFormationMediator : DialogMediator<DragonBattleFormationPage>
{
	public new const string NAME = "dragonBattleFormationMediator";
	
	/// <summary>
	/// Six dragon codes, one per formation slot, with 0 for an empty slot.
	/// </summary>
	int[] _slots;
	List<GreatDragon> _dragons;
	/// <summary>
	/// Dragon types that are unlocked (the great dragon always counts) but still below level 8.
	/// They are listed after the eligible dragons.
	/// </summary>
	List<string> _lockedDragons = new List<string>();
	/// <summary>
	/// Dragon type to the list row last built for it, so SetDragonItemInUse can flip that row's
	/// InUse flag.
	/// </summary>
	Dictionary<string, FormationSlotItem> _dragonItems = new Dictionary<string, FormationSlotItem>();
	
	/// <summary>
	/// True from the first DragItem call that creates the cursor copy until the matching DropItem.
	/// </summary>
	bool _bDrag;
	DragonBattleFormationFTEAnim _fteAnim;
	
	public DragonBattleFormationMediator():base(NAME,"DRAGON_BATTLEFOMATION_DIALOG")
	{
		
	}	
	public override void OnRegister ()
	{
		base.OnRegister ();
	}
	
	DragonArenaProxy DragonArenaProxy
	{
		get{ return Facade.RetrieveProxy(DragonArenaProxy.NAME) as DragonArenaProxy; }
	}
	
	
	#region implemented abstract members of Mediator
	
	public override IList<string> ListNotificationInterests ()
	{
		IList<string> notificationInterests = base.ListNotificationInterests ();

		notificationInterests.Add(DragonArenaNotificationConstants.DRAGON_ARENA_FORMATION_RESPONSE);
		notificationInterests.Add(DragonArenaNotificationConstants.DRAGON_ARENA_FTE_STATRT);
		
		return notificationInterests;
	}

	public override void HandleDialogNotification (PureMVC.Interfaces.INotification notification)
	{
		base.HandleDialogNotification (notification);

		switch (notification.Name)
		{
		case DragonArenaNotificationConstants.DRAGON_ARENA_FORMATION_RESPONSE:
			DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy;
			dialogsProxy.CloseDialogByID(DialogIDConstants.DRAGON_BATTLEFOMATION_DIALOG);
			break;
			
		case DragonArenaNotificationConstants.DRAGON_ARENA_FTE_STATRT:
			FteAnimStart();
			break;
		}
	}
	
	#endregion
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		MainDialog dialog = Dialog as MainDialog;
		dialog.HasGoBackButton = true;
		// Old handlers are cleared first so that going back runs only this close.
		dialog.ClearGoBackHandlers();
		dialog.GoBack += (System.Object sender, System.EventArgs e) => {
			CloseCurrentDialog();
		};
		
		// Array.Clone gives a separate array, so edits here leave the proxy's arrangement
		// untouched until saved.
		_slots = DragonArenaProxy.CurrentArenaInfo.arrange.Clone() as int[];
		
		_dragons = DragonProxy.Instance.GetDragonList().FindAll(
			delegate(GreatDragon dragon)
			{
				return dragon.level >= 8;
			}
		);
		
		_lockedDragons.Clear();
		foreach(string type in DragonConstants.DRAGONS)
		{
			if(DragonProxy.Instance.IsDragonUnlocked(type) || type == DragonConstants.GREAT_DRAGON)
			{
				if(DragonProxy.Instance.GetDragonLevel(type) < 8)
				{
					_lockedDragons.Add(type);
				}
			}
		}
		
		for(int i = 0; i < 6; i++)
		{
			FormationSlotItem slot = BattleFormation.GetSlot(i);
			slot.OnClickHandler += delegate (object obj, System.EventArgs args) {
				 ReplaceSlot((obj as FormationSlotItem).ItemIndex,null);
				UpdateSaveButton();
			};
			slot.OnDragHandler += DragItem;
			slot.OnDropHandler += DropItem;
		}
		
		BattleFormation.SaveFormation += SaveFormation;
		
		// Eligible rows come first, then locked rows. With 3 eligible and 2 locked the list has 5
		// rows.
		BattleFormation.dragonList.numOfRows += delegate (TableView tableView) { 
			return _dragons.Count + _lockedDragons.Count;
		};
		BattleFormation.dragonList.itemForRowAtIndexPath += CellOfDragonList;
		
		_bDrag = false;
		GuidanceProxy gp = ApplicationFacade.Instance.RetrieveProxy(GuidanceProxy.NAME) as GuidanceProxy;
		// During a guidance task, only the save button is registered here. The slots are filled
		// later, when FteAnimComplete calls UpdateSlots.
		if (gp.HasTaskRunning) {
			InitGuidance();
		} else {
			UpdateSlots();
		}
	}
	
	void FteAnimStart()
	{
		// Input stays off until FteAnimComplete turns it back on.
		MainContainer.Instance.MouseEnabled = false;
		ClearSlots();
		
		_fteAnim = BattleFormation.GetFTEAnim();
		FormationSlotItem dragonNode = BattleFormation.GetSlot(1);
		LoadTexture tex = BattleFormation.GetSlotTex(1);
		
		// The texture's on-screen scale is its own scale times the scale of its slot's parent.
		Vector3 texScale = new Vector3(
			dragonNode.transform.parent.localScale.x * tex.transform.localScale.x,
			dragonNode.transform.parent.localScale.y * tex.transform.localScale.y, 1f);
		// The texture offset is scaled by the parent's x scale on both axes. A parent at (100,0)
		// with scale 0.5 and a texture at (40,20) gives (120,10).
		Vector3 texPos = dragonNode.transform.parent.localPosition + tex.transform.localPosition * dragonNode.transform.parent.localScale.x;

		// The animation gets its own row, so the map keeps pointing at the visible one.
		Dictionary<string, FormationSlotItem> shownItems = new Dictionary<string, FormationSlotItem>(_dragonItems);
		FormationSlotItem fteRow = BattleFormation.dragonList.itemForRowAtIndexPath(BattleFormation.dragonList, 0) as FormationSlotItem;
		_dragonItems = shownItems;

		_fteAnim.Play(
			tex, 
			texScale,
			texPos,
			BattleFormation.dragonList.transform.localPosition,
			dragonNode.transform.parent.localPosition,
			fteRow,
			dragonNode.transform.parent.localScale,
			FteAnimComplete);
	}
	
	/// <summary>
	/// ClearSlots only hid the slot visuals and left _slots unchanged, so UpdateSlots here restores
	/// the arrangement.
	/// </summary>
	void FteAnimComplete()
	{
		MainContainer.Instance.MouseEnabled = true;
		UpdateSlots();
		
		if(_fteAnim != null)
		{
			GameObject.Destroy(_fteAnim.gameObject);
			_fteAnim = null;
		}
		
		ApplicationFacade.Instance.SendNotification(DragonArenaNotificationConstants.DRAGON_ARENA_BATTLE_FTE_COMPLETE);
	}
	
	/// <summary>
	/// Clears what is shown only. _slots is not modified.
	/// </summary>
	void ClearSlots()
	{
		for(int i = 0; i < 6; i ++)
		{
			FormationSlotItem slot = BattleFormation.GetSlot(i);
			slot.itemBody.gameObject.SetActive(false);
			BattleFormation.ClearSlot(i);
		}
	}
	
	void UpdateSlots()
	{
		for(int i = 0; i < 6; i++)
		{
			FormationSlotItem slot = BattleFormation.GetSlot(i);
			// Code 0 is an empty slot. Any other code is turned back into a dragon type by the
			// proxy.
			if(_slots[i] == 0)
			{
				slot.itemBody.gameObject.SetActive(false);
				BattleFormation.ClearSlot(i);
			}
			else
			{
				string type = DragonArenaProxy.GetDragonType(_slots[i]);
				slot.SetData(type.ToLower(), DragonConstants.DRAGON_PVP_TYPES[type], DragonProxy.Instance.GetDragonLevel(type));
				slot.dragonType = type;
				BattleFormation.AddSlot(i);
			}
		}
	}
	
	void InitGuidance()
	{
		GuidanceProxy guidanceProxy = Facade.RetrieveProxy (GuidanceProxy.NAME) as GuidanceProxy;
		GameObject btnSave = DialogContentComponent.btnSave;
		guidanceProxy.RegisterDisplayObject (btnSave, "dragonPVP_saveFormation");
	}
	
	void SaveFormation(object sender, System.EventArgs e)
	{
		// The dialog closes only when the formation response notification arrives.
		DragonArenaProxy.RequestChangeFormation(_slots);
	}
	
	ListItem CellOfDragonList(TableView tableView, int index)
	{
		// A reused row may still carry data and handlers from an earlier index, so every field set
		// below is overwritten.
		FormationSlotItem item = tableView.DequeueReusableItem(FormationSlotItem.TypeName) as FormationSlotItem;
		if(item == null)
		{
			item = tableView.CreatNewItem(BattleFormation.formationSlotTemplate) as FormationSlotItem;
		}
		
		if(index < _dragons.Count)
		{
			GreatDragon dragon = _dragons[index];
			item.SetData(dragon.type.ToLower(), DragonConstants.DRAGON_PVP_TYPES[dragon.type], dragon.level);
			item.dragonType = dragon.type;
			item.InUse = IsDragonInUse(dragon.type);
			
			// Removing before adding keeps exactly one handler of each kind on a reused row.
			item.OnDragHandler -= DragItem;
			item.OnDropHandler -= DropItem;
			item.OnDragHandler += DragItem;
			item.OnDropHandler += DropItem;
			
			// Removing the old entry before adding avoids a duplicate-key exception and points the
			// type at this newest row.
			if(_dragonItems.ContainsKey(dragon.type))
				_dragonItems.Remove(dragon.type);
			_dragonItems.Add(dragon.type,item);
		}
		else
		{
			// Rows past the eligible dragons index into the locked list. With 3 eligible, index 4
			// gives lockIndex 1.
			int lockIndex = index - _dragons.Count;
			item.SetData(_lockedDragons[lockIndex].ToLower());
			item.dragonType = _lockedDragons[lockIndex];
		}
		
		// -1 marks a list row. DropItem accepts only targets with ItemIndex 0 or more, that is,
		// formation slots.
		item.ItemIndex = -1;
		return item;
	}
	
	void DragItem (object obj, System.EventArgs args)
	{
		// While dragging, each call highlights the formation slot under the touch point. List rows
		// are ignored.
		if(_bDrag)
		{
			RaycastHit hit;
			UICamera.Raycast(WrapInput.GetTouchPosition(0), out hit);
			if(hit.collider != null)
			{
				FormationSlotItem item = hit.collider.GetComponent<FormationSlotItem>();
				if(item != null && !item.isDragonItem)
				{
					BattleFormation.HoverSlot(item.ItemIndex);
				}
			}
		}
		else
		{
			// Rows that are in use, locked, or have no dragon type cannot start a drag.
			if ((obj as FormationSlotItem).InUse || (obj as FormationSlotItem).Locked || string.IsNullOrEmpty((obj as FormationSlotItem).dragonType))
				return;
			
			FormationSlotItem slot = GameObject.Instantiate(obj as FormationSlotItem) as FormationSlotItem;
			slot.ItemIndex = -1;
			slot.SetCursorHighLight();
			slot.AdjustIconForCursor();
			KbUICursor.SetCursor(slot.gameObject);
			slot.OnDropHandler += DropItem;
			// Without its collider, the cursor copy is not hit by the raycasts here and in
			// DropItem, so they find the slot beneath it.
			GameObject.Destroy(slot.GetComponent<BoxCollider>());
			
			_bDrag = true;
			BattleFormation.EnableDragonList(false);
		}
	}
	
	void DropItem (object obj, System.EventArgs args)
	{
		// The hover highlight is cleared even when no drag was in progress.
		BattleFormation.LeaveCurrentSlot();
		if(!_bDrag)
			return;
		
		_bDrag = false;
		BattleFormation.EnableDragonList(true);
		RaycastHit hit;
		UICamera.Raycast(WrapInput.GetTouchPosition(0), out hit);
		if(hit.collider != null)
		{
			FormationSlotItem item = hit.collider.GetComponent<FormationSlotItem>();
			string dragonType = (obj as FormationSlotItem).dragonType;
			if(item != null && !item.isDragonItem && item.ItemIndex >= 0)
			{
				// This holds the target slot's old code (0 if it was empty), which the loop below
				// moves into the dragged dragon's old slot.
				int replaceSlotIndex = 0;
				// An empty target takes a new dragon only while fewer than three slots are filled.
				// Every other drop keeps the count the same, so drops never raise it above three.
				if(_slots[item.ItemIndex] == 0 && DragonInUse < 3)
				{
					ReplaceSlot(item.ItemIndex, dragonType);
				}
				else
				{
					if(IsDragonInUse(dragonType) || _slots[item.ItemIndex] != 0)
					{
						replaceSlotIndex = _slots[item.ItemIndex];
						ReplaceSlot(item.ItemIndex, dragonType);
					}
				}
				
				
				// This completes a swap. With _slots {5,0,7,...}, dropping code 5 on slot 2 sets
				// slot 2 to 5 and slot 0 to 7.
				for(int i = 0; i < _slots.Length; i++)
				{
					if(_slots[i] == DragonArenaProxy.GetDragonConst(dragonType) && i != item.ItemIndex)
					{
						_slots[i] = replaceSlotIndex;
						ReplaceSlot(i,  DragonArenaProxy.GetDragonType(replaceSlotIndex));
						break;
					}
				}
			}
		}
		UpdateSaveButton();
		KbUICursor.ClearCursor();
	}
	
	int DragonInUse
	{
		get
		{
			// Counts slots holding a positive dragon code.
			int size = 0;
			for(int i = 0; i < _slots.Length; i++)
			{
				if(_slots[i] > 0)
				 	size ++;
			}
			return size;
		}
	}
	
	bool IsDragonInUse(string dragonType)
	{
		int dragonCode = DragonArenaProxy.GetDragonConst(dragonType);
		for (int i = 0; i < _slots.Length; i++)
		{
			if(_slots[i] == dragonCode)
			{
				return true;
			}
		}

		return false;
	}
	
	void SetDragonItemInUse(string dragonType, bool inuse)
	{
		// Rows are reused, so the row stored for a type is updated only if it still shows that
		// type.
		if(_dragonItems.ContainsKey(dragonType) && _dragonItems[dragonType].dragonType == dragonType)
		{
			_dragonItems[dragonType].InUse = inuse;
		}
	}
	
	void UpdateSaveButton()
	{
		// Save is enabled as soon as any slot is filled, and disabled when all six are empty.
		foreach(int slot in _slots)
		{
			if (slot != 0)
			{
				BattleFormation.SetSaveButtonEnable(true);
				return;
			}		
		}
		BattleFormation.SetSaveButtonEnable(false);
		return;
	}
	
	/// <summary>
	/// Places a dragon in a slot, or empties it when dragonType is null or empty. It updates the
	/// list rows' in-use flags and then _slots.
	/// </summary>
	void ReplaceSlot(int slot, string dragonType)
	{
		FormationSlotItem item = BattleFormation.GetSlot(slot);

		if (string.IsNullOrEmpty(dragonType))
			BattleFormation.ClearSlot(slot);
		else
			BattleFormation.AddSlot(slot);
		
		// Null becomes empty so the checks below treat both the same way.
		if (dragonType == null)
			dragonType = string.Empty;
		
		// Filling an empty slot marks the new dragon's row as in use.
		if(string.IsNullOrEmpty(item.dragonType) && !string.IsNullOrEmpty(dragonType))
		{
			SetDragonItemInUse(dragonType, true);
		}
		else
		{
			if(string.IsNullOrEmpty(dragonType))
			{
				string origin = item.dragonType;
				item.dragonType = string.Empty;
				item.itemBody.gameObject.SetActive(false);
				_slots[slot] = 0;
				// The removed dragon's row is freed only if no other slot still holds it.
				if(!IsDragonInUse(origin))
					SetDragonItemInUse(origin , false);

				return;
			}
			else
			{

				// This runs before _slots is updated. When the dragon already sits in another slot
				// (a swap), the row flags stay as they are.
				if(!IsDragonInUse(dragonType))
				{
					SetDragonItemInUse(dragonType, true);
					SetDragonItemInUse(item.dragonType , false);
				}
			}
		}
		
		
		_slots[slot] = DragonArenaProxy.GetDragonConst(dragonType);
		
		DragonProxy dp = Facade.RetrieveProxy(DragonProxy.NAME) as DragonProxy;
		
		item.SetData(dragonType.ToLower(),DragonConstants.DRAGON_PVP_TYPES[dragonType],dp.GetDragonLevel(dragonType));
		item.dragonType = dragonType;
	}
	
	public DragonBattleFormationPage BattleFormation
	{
		get { return DialogContentComponent; }
	}
}
