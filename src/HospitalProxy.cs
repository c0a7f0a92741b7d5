/*
 * Builds a snapshot of the city's hospital for display and forwards recovery and dismissal
 * requests to the city proxy. HospitalData reads the city's recover_units jobs and its hospital
 * unit counts, pairs each with a troop manifest, orders the rows by the capital troop list and
 * totals the waiting units. It builds a fresh HospitalVO on every access, so HasAvailableTroops
 * and HasTroopsRecovering recompute it each time. The proxies registered as cityProxy and
 * ManifestProxy must be present in the facade, since their results are used without null checks.
 */
using System.Collections.Generic;
using PureMVC.Patterns;

public class HospitalProxy: Proxy {

	public new const string NAME = "hospital";
	
	public HospitalProxy() : base(NAME)
	{
		
	}

    public HospitalVO HospitalData
    {
        get
        {
            CityDetail city = CityProxy.City;
            ManifestVO manifestVo = (Facade.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO;

            List<HospitalVO.HospitalTroopVO> troopList = new List<HospitalVO.HospitalTroopVO>();
            IList<JobVO> currentJobs = city.GetJobs("recover_units");
            Dictionary<string, int> visitedTroops = new Dictionary<string, int>();
            int count = currentJobs.Count;
            for (int i = 0; i < count; i++)
            {
                JobVO job = currentJobs[i];
                // Null entries in the job list are skipped and add no row.
                if(job == null) continue;

                string unit = job.unit_type;
                int amount = 0;
                // With no hospital_units map, or with the unit absent from it, TryGetValue leaves
                // the amount at zero.
                if(city.hospital_units != null)
                    city.hospital_units.TryGetValue(unit, out amount);

                var manifest = manifestVo.GetTroopManifestVO(unit);
                var item = new HospitalVO.HospitalTroopVO
                {
                    Manifest = manifest,
                    NumAvailable = amount,
                    jobId = job.id
                };

                // Every job adds its own row, so two jobs for one unit type give two rows with the
                // same amount, while only the first is recorded in visitedTroops.
                troopList.Add(item);
                
                if (!visitedTroops.ContainsKey(unit))
                    visitedTroops.Add(unit, amount);
            }
            
            //add all the other troops that are not currently recovering
            if(city.hospital_units != null)
            {
                foreach (KeyValuePair<string, int> kvp in city.hospital_units)
                {
                    string unit = kvp.Key;

                    int amount = kvp.Value;
                    // Units already shown with a job are skipped here; for example, with
                    // hospital_units {a: 5, b: 0, c: 3} and one job for a, this loop adds only c,
                    // because b has zero.
                    if (!visitedTroops.ContainsKey(unit))
                    {
                        if (amount == 0) continue;  //don't show the item if no amount

                        var manifest = manifestVo.GetTroopManifestVO(unit);
                        var item = new HospitalVO.HospitalTroopVO
                        {
                            Manifest = manifest,
                            NumAvailable = amount
                        };

                        troopList.Add(item);
                    }
                }
            }
            
            //sort the list based on the troop
            List<TroopManifestVO> cityTroopList = manifestVo.city_troops_list["capital"];
            troopList.Sort(
                delegate(HospitalVO.HospitalTroopVO x, HospitalVO.HospitalTroopVO y)
                {
                    // FindIndex gives -1 for a row with no manifest or a type missing from the
                    // capital list, so such rows sort before all listed ones. Rows with equal
                    // indexes, such as several jobs of one type, can come out in any order because
                    // List.Sort is not stable.
                    int xIndex = cityTroopList.FindIndex(delegate(TroopManifestVO obj)
                    {
                        return x.Manifest != null && obj.type == x.Manifest.type;
                    });
                    int yIndex = cityTroopList.FindIndex(delegate(TroopManifestVO obj)
                    {
                        return y.Manifest != null && obj.type == y.Manifest.type;
                    });
                    return xIndex - yIndex;
                }
            );
            
            int recoverableTroopCount = 0;  // (this should contain only the number of troops that are available to recover, not all the types added together)
            if(city.hospital_units != null)
            {
                foreach (KeyValuePair<string, int> kvp in city.hospital_units)
                {
                    recoverableTroopCount += kvp.Value;
                }
            }

            // CurrentRecoveringJob holds the raw job list, including any null entries skipped
            // above.
            var hospitalInfo = new HospitalVO
            {
                MaxCapacity = city.recover_capacity,
                Troops = troopList,
                CurrentRecoveringJob = currentJobs,
                NumAvailableTroops = recoverableTroopCount,
            };

            return hospitalInfo;
        }
    }

    private CityProxy CityProxy
    {
        get { return Facade.RetrieveProxy("cityProxy") as CityProxy; }
    }

    /// <summary>
    /// isInstant chooses between the city proxy's RecoverTroops and RecoverTroopsByRuby, and
    /// onComplete is passed through unchanged to either one.
    /// </summary>
    public void RecoverTroops(string troopType, int num, System.Action onComplete = null, bool isInstant = false)
    {
        if (!isInstant)
        {
            CityProxy.RecoverTroops(troopType, num, onComplete);
        }
        else
        {
            CityProxy.RecoverTroopsByRuby(troopType, num, onComplete);
        }
    }

    public void DismissTroops(string troopType, int num, System.Action onComplete = null)
    {
        CityProxy.DismissHospitalUnits(troopType, num, onComplete);
    }

    public bool HasAvailableTroops
    {
        get
        {
            return HospitalData.NumAvailableTroops > 0;
        }
    }

    public bool HasTroopsRecovering
    {
        get
        {
            // A null job list counts as nothing recovering; each HospitalData read builds a new
            // snapshot, so this property builds two.
            return HospitalData.CurrentRecoveringJob != null && HospitalData.CurrentRecoveringJob.Count > 0;
        }
    }
}
