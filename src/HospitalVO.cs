using System.Collections.Generic;

/// <summary>
/// What the hospital shows: its capacity, the wounded troops by type (a type being recovered
/// carries the id of its recovery job), the recovery jobs, and how many wounded wait in all.
/// HospitalProxy.HospitalData builds it from the city.
/// </summary>
public class HospitalVO
{
	/// <summary>
	/// One row of the hospital: a troop type and a count (the wounded waiting, or the count chosen
	/// to recover or dismiss), with what recovering that count asks.
	/// </summary>
	public class HospitalTroopVO
	{
		public TroopManifestVO Manifest;
		public int NumAvailable;
		public RequirementsVO Requirements;
		/// <summary>
		/// The recovery job of this row; 0 when none runs.
		/// </summary>
		public long jobId;
	}

	public int MaxCapacity;
	public List<HospitalTroopVO> Troops = new List<HospitalTroopVO>();
	public IList<JobVO> CurrentRecoveringJob;
	public int NumAvailableTroops;
}
