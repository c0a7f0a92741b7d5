using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// The troops tab of the hospital: the list of wounded troops ("troopsList") and the detail page
/// of one type ("troopDetails"). A tap on a type being recovered asks to speed its job up; a tap
/// on another type opens its details, whose recover, instant recover and dismiss buttons raise
/// the requests below with the chosen count.
/// </summary>
public class HospitalTroopsPage : SliderSwapPanel
{
	public class TroopEventArgs : EventArgs
	{
		public HospitalVO.HospitalTroopVO TroopData;

		public TroopEventArgs(HospitalVO.HospitalTroopVO troopData)
		{
			TroopData = troopData;
		}
	}

	public class JobEventArgs : EventArgs
	{
		public JobVO job;

		public JobEventArgs(JobVO job)
		{
			this.job = job;
		}
	}

	public TableView troopsTable;
	public DListItem troopItemTemplate;
	public GameObject noTroopsTip;
	public HospitalTroopDetails troopDetailsTemplate;

	public event EventHandler<TroopEventArgs> RecoverTroopsRequested;
	public event EventHandler<TroopEventArgs> InstantRecoverTroopsRequested;
	public event EventHandler<TroopEventArgs> DismissTroopsRequested;
	public event EventHandler<JobEventArgs> RecoverJobSpeedupRequested;

	private HospitalVO hospitalData;
	private HospitalTroopDetails troopDetails;
	private CityDetail city;
	private PlayerVO player;

	public override void Awake()
	{
		base.Awake();
		if (!Application.isPlaying)
		{
			return;
		}
		troopsTable.itemForRowAtIndexPath = CellOfList;
		troopsTable.numOfRows = delegate { return hospitalData == null ? 0 : hospitalData.Troops.Count; };
		AddPage("troopsList", troopsTable.gameObject);

		troopDetails = Instantiate(troopDetailsTemplate) as HospitalTroopDetails;
		AddPage("troopDetails", troopDetails.gameObject);
	}

	/// <summary>
	/// The hospital as it stands; the list is redrawn from it.
	/// </summary>
	public HospitalVO HospitalData
	{
		get { return hospitalData; }
		set
		{
			hospitalData = value;
			if (noTroopsTip != null)
			{
				noTroopsTip.SetActive(hospitalData.Troops.Count == 0);
			}
			troopsTable.ReloadData();
		}
	}

	public void OpenTroopsList()
	{
		OpenPage("troopsList");
	}

	/// <summary>
	/// The city and player the details weigh the recovery costs against.
	/// </summary>
	public void UpdateData(CityDetail city, PlayerVO player)
	{
		this.city = city;
		this.player = player;
		if (troopDetails.TroopData != null)
		{
			troopDetails.UpdatePlayerInfo(city, player);
		}
	}

	private ListItem CellOfList(TableView tableView, int index)
	{
		DListItem item = tableView.DequeueReusableItem(troopItemTemplate.Type) as DListItem;
		if (item == null)
		{
			item = tableView.CreatNewItem(troopItemTemplate) as DListItem;
			item.clickHandler += OnTroopClicked;
		}
		HospitalVO.HospitalTroopVO troop = hospitalData.Troops[index];
		item.Data = troop;
		string type = troop.Manifest.type;
		string description = troop.jobId != 0
			? DI18n.T("hospital.dialog.recovering")
			: DI18n.T("hospital.dialog.wounded") + ": " + Utils.FormattedNumber(troop.NumAvailable);
		item.UpdateContent(type, item.image.atlas, DI18n.T("troops." + type.ToLower() + ".name"), description, troop.jobId == 0);
		return item;
	}

	private void OnTroopClicked(object sender, ListItem.ItemEventArgs e)
	{
		HospitalVO.HospitalTroopVO troop = e.body as HospitalVO.HospitalTroopVO;
		if (troop.jobId != 0)
		{
			JobVO job = FindJob(troop.jobId);
			if (job != null && RecoverJobSpeedupRequested != null)
			{
				RecoverJobSpeedupRequested(this, new JobEventArgs(job));
			}
			return;
		}
		bool recovering = hospitalData.CurrentRecoveringJob != null && hospitalData.CurrentRecoveringJob.Count > 0;
		// The details weigh the troops' costs against the city as soon as they have them.
		if (city != null)
		{
			troopDetails.UpdatePlayerInfo(city, player);
		}
		troopDetails.SetData(troop, recovering);
		OpenPage("troopDetails");
	}

	private JobVO FindJob(long jobId)
	{
		if (hospitalData.CurrentRecoveringJob != null)
		{
			foreach (JobVO job in hospitalData.CurrentRecoveringJob)
			{
				if (job != null && job.id == jobId)
				{
					return job;
				}
			}
		}
		return null;
	}

	// Sent up by the details' buttons with the chosen troops.

	void HospitalTroopDetailsRecoverButtonClicked(HospitalVO.HospitalTroopVO selection)
	{
		Raise(RecoverTroopsRequested, selection);
	}

	void HospitalTroopDetailsInstantRecoverButtonClicked(HospitalVO.HospitalTroopVO selection)
	{
		Raise(InstantRecoverTroopsRequested, selection);
	}

	void HospitalTroopDetailsDismissButtonClicked(HospitalVO.HospitalTroopVO selection)
	{
		Raise(DismissTroopsRequested, selection);
	}

	private void Raise(EventHandler<TroopEventArgs> handler, HospitalVO.HospitalTroopVO selection)
	{
		if (handler != null)
		{
			handler(this, new TroopEventArgs(selection));
		}
	}
}
