/*
 * Tab entry for one march. It holds the march with its JobVO and job.Job, raises a speedup event
 * carrying one of them when a button handler runs, and recalls the march through either AvA or the
 * city proxy.
 */
using System;

using UnityEngine;
using PrivetorUtilities;

public class MarchTab : MonoBehaviour
{
    public JobVO job;
    public job.Job rustJob;
	public March march;

    public event EventHandler<SpeedupJobEventArgs> MarchJobSpeedupButtonClicked;
    public event EventHandler<RustSpeedupJobEventArgs> MarchWorldBossJobInstantButtonClicked;
    public event EventHandler<RustSpeedupJobEventArgs> AltarReviveJobSpeedupButtonClicked;

    public class SpeedupJobEventArgs : EventArgs
    {
        JobVO jobVo;
        
        public SpeedupJobEventArgs(JobVO jobVo){
            this.jobVo = jobVo;
        }
        public JobVO SpeedupJobVo {get {return this.jobVo;}}
    }

    public class RustSpeedupJobEventArgs : EventArgs
    {
        job.Job jobVO;

        public RustSpeedupJobEventArgs(job.Job jobVO)
        {
            this.jobVO = jobVO;
        }
        public job.Job SpeedupJobVo { get { return this.jobVO; } }
    }

    /// <summary>
    /// Each handler fires only when the event has subscribers and passes the job field's current
    /// value.
    /// </summary>
    void HandleJobSpeedupButtonClicked(){
        if (MarchJobSpeedupButtonClicked != null) {
            MarchJobSpeedupButtonClicked(this,new SpeedupJobEventArgs(this.job));
        }
    }
    void HandleWorldJobInstantFinishButtonClicked()
    {
        if (MarchWorldBossJobInstantButtonClicked != null){
            MarchWorldBossJobInstantButtonClicked(this, new RustSpeedupJobEventArgs(this.rustJob));
        }
    }
    void HandleAltarReviveJobSpeedupButtonClicked()
    {
        if (AltarReviveJobSpeedupButtonClicked != null)
        {
            AltarReviveJobSpeedupButtonClicked(this, new RustSpeedupJobEventArgs(this.rustJob));
        }

    }
    void HandleRecall(){
		// Jobs on the "avamarch" queue are recalled through the AvA battle delegate, with the
		// march id cast to int. Any other march, including one with no job, goes through
		// CityProxy.
		if(job != null && job.queue == "avamarch") {
			(ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy).BattleDelegate.Recall((int)march.id);
			return;
		}
		
		CityProxy.GetInstance().RecallMarch(march);
    }
}
