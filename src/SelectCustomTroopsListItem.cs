/*
 * Shows one saved troop slot in a list: the troop overload of SetData shows a stored troop with
 * its load capacity and march time, while SetData with just an index shows an empty slot offering
 * a new troop. Each call makes sure a child troop-setting view exists, reparents and scales it
 * under this item and feeds it the slot's troop. Every outward callback reports only the slot
 * index, so owners map it back to their own data.
 */
using UnityEngine;
using System;

public class SelectCustomTroopsListItem : ListItem
{
	public static string TypeName = "SelectCustomTroopsListItem";
    public override string Type
    {
        get
        {
            return TypeName;
        }
    }

    public ArenaFightListTroopSetting		troopSettingPrefab;

	[HideInInspector]
	public ArenaFightListTroopSetting	troopSetting;

	[AutoBind]
	public GameObject	btnSelect;

	[AutoBind]
	public GameObject	btnNew;

	[AutoBind]
	public UITimer		    marchTime;

	[AutoBind]
	public UILabel		lblTime;

	[AutoBind]
	public UILabel		lblLoadCapacity;

	public Action<int>	newTroopHandler;
	public Action<int>	selectTroopHandler;
	public Action<int>	dismissTroopHandler;
	public Action<int>	updateTroopHandler;

	protected int			_troopIdx;
	protected ArenaProxy.ArenaTroopVO	_troop;
    public int TroopIdx
    {
        get
        {
            return _troopIdx;
        }
    }

    public void Reset()
    {
        // Dropping the troop here lets a later index-only SetData show an empty setting view.
        _troop = null;
		if(this.troopSetting != null)
		{
			troopSetting.SetData(_troopIdx, null);
		}
		
		// Moves the march timer down further while the assistant switch is on.
		if(GeneralProxy.Instance.IsAssistantSwitch)
		{
	        marchTime.transform.localPosition = new Vector3(49.09552F, -250F);
		}
		else
		{
	        marchTime.transform.localPosition = new Vector3(49.09552F, -233F);
		}
    }
	protected virtual void InstantTroopSetting()
	{
		if(this.troopSetting == null)
		{
			// Only the first call instantiates; later calls reparent and re-wire the same
			// instance.
			this.troopSetting = Instantiate(troopSettingPrefab) as ArenaFightListTroopSetting;
		}
		
		this.troopSetting.transform.parent = this.transform;
		this.troopSetting.transform.localPosition = new Vector3(7.1F, -12.7F, -20);
        this.troopSetting.transform.localScale = new Vector3(0.95F, 0.95F, 0.95F);

        // Dismiss and set actions in the child view come back here and go out as index callbacks.
        this.troopSetting.dismissTroop = OnDismissTroop;
		this.troopSetting.setTroop = OnUpdateTroop;

		this.troopSetting.bIsTroopSavingMode = true;

		if(this._troop != null)
		{
			this.troopSetting.SetData(this._troopIdx, this._troop);
		}
		else
		{
			this.troopSetting.SetData(this._troopIdx, null);
		}
	}
	/// <summary>
	/// The troop must not be null, since its load capacity is read directly.
	/// </summary>
	public virtual void SetData(int troopIdx, ArenaProxy.ArenaTroopVO troop, bool bUseMarchTime)
	{
		this._troopIdx = troopIdx;
		this._troop = troop;

		this.InstantTroopSetting();

		this.btnSelect.SetActive(true);
		this.btnNew.SetActive(false);

        lblLoadCapacity.gameObject.SetActive(true);
        marchTime.gameObject.SetActive(true);

        lblLoadCapacity.text = PrivetorUtilities.DI18n.T("common.load") + " " + PrivetorUtilities.DI18n.T("common.capacity") + ": "+PrivetorUtilities.Utils.FormattedNumber(troop.LoadCapacity);

        if (bUseMarchTime)
            troop.SetListItemTime(marchTime);
        else
            marchTime.Time = 0;
	}


    /// <summary>
    /// Leaves the stored troop as it was, so a troop from an earlier call still reaches the setting
    /// view unless Reset ran first.
    /// </summary>
    public void SetData(int troopIdx)
    {
        this._troopIdx = troopIdx;

        this.InstantTroopSetting();

        this.btnSelect.SetActive(false);
        this.btnNew.SetActive(true);

        lblLoadCapacity.gameObject.SetActive(false);
        marchTime.gameObject.SetActive(false);
    }

	void OnNewTroop()
	{
		if(newTroopHandler != null)
		{
			newTroopHandler(this._troopIdx);
		}
	}

	void OnSelectTroop()
	{
		if(selectTroopHandler != null)
		{
			selectTroopHandler(this._troopIdx);
		}
	}

	void OnDismissTroop()
	{
		if(dismissTroopHandler != null)
		{
			dismissTroopHandler(this._troopIdx);
		}
	}

	/// <summary>
	/// Setting a troop on an empty slot counts as creating a new one; on a filled slot it is an
	/// update.
	/// </summary>
	void OnUpdateTroop()
	{
		if(_troop == null)
		{
			if(newTroopHandler != null)
			{
				newTroopHandler(this._troopIdx);
			}
		}
		else
		{
			if(updateTroopHandler != null)
			{
				updateTroopHandler(this._troopIdx);
			}
		}
	}
}
