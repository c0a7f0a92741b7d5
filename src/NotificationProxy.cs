/*
 * Schedules and cancels local notifications through NativeCaller as a PureMVC proxy, keying each
 * one by a tag string plus an integer id. Most scheduling methods cancel the same tag and id
 * first, so calling them again replaces an earlier notification instead of adding another. Update
 * is meant to be polled: it handles pending notifications and keeps reading the stored device
 * token until one is found.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PureMVC;
using UnityEngine;
using System.Runtime.InteropServices;

public class NotificationProxy : Proxy{
	public new const string NAME = "NotificationProxy";
	private const string DEFAULT_SOUND = "noti.caf";
	public const string RETENTION_FLAG = "retention";
	private static DServerConnection serverConnection;
	public bool offer_requested;
	private bool m_deviceTokenGetted = false;
	private static Dictionary<string,int> ark;

	public NotificationProxy():base(NAME){
	}
	public static NotificationProxy Instance{
		get{
			return ApplicationFacade.Instance.RetrieveProxy(NotificationProxy.NAME) as NotificationProxy;
		}
	}
	public void RegisterRemoteNotification () {

	}
	public void ScheduleJobNotification(JobVO job) {
		if(GameSettings.GetCityNotification()) {
			// The long job id is narrowed to int here, and CancelJobNotification narrows it the
			// same way, so the two calls refer to the same notification.
			Notify("job",(int)job.id,job.NotificationBody(),job.NotificationTime());
		}
	}


	public void ScheduleLoginNotification() {
		CancelNofity("login",0);
		// 172800 seconds is 2 × 24 × 3600, so the notification fires 48 hours from now.
		Notify("login",0,PrivetorUtilities.DI18n.T("common.notification.idle-user"),172800);
	}

	public void ScheduleInstallNotification() {
		CancelNofity("install",0);
		// Seven notifications share the "install" tag with ids 1 to 7, and day i fires after i ×
		// 86400 seconds; for example, i = 3 fires at 259200.
		for(int i=1;i<=7;i++) {
			Notify("install",i, PrivetorUtilities.DI18n.T("common.notification.day-"+i),i*24*60*60);
		}
	}

	public void ScheduleProtectionNotification() {
		CancelNofity("protect",0);
		string message = PrivetorUtilities.DI18n.T("common.notification.beginner-protection");
		// 5 × 24 × 60 × 60 is 432000 seconds, which is five days.
		Notify("protect",0,message,5 * 24 * 60 * 60);
	}

	public void ScheduleOfferNotification(int time, int end_at, string message, string subType) {
		string tag = "offer";
		// Only a tagged subtype cancels a previous offer; plain "offer" notifications are keyed by
		// end_at, so several can be pending at once.
		if(!string.IsNullOrEmpty(subType)){
			tag+="_" + subType;
			CancelNofity(tag,0);
		}
		// A negative delay such as -30 is clamped to 0.
		time = Mathf.Max(0,time);
		Notify(tag, end_at ,message, time);
	}

	public void CancelOfferNotification(int end_at) {
		CancelNofity("offer", end_at);
	}

	public void ScheduleDailyTreasureNotification(int time, int id) {
		string tag = "dailytreasure";
		CancelNofity(tag, id);
		Notify(tag, id, PrivetorUtilities.DI18n.T("dialogs.dailyreward.notice"), time);
	}

	public void ScheduleCountdownGiftNotification(int time) {
		string tag = "countdowngift";
		CancelNofity(tag, 0);
		Notify(tag, 0, PrivetorUtilities.DI18n.T("countdown.name.openbi"), time);
	}
	
	public void CancelDailyTreasureNotification(int end_at) {
		CancelNofity("dailytreasure", end_at);
	}
	
	
	public void CancelJobNotification(long jobid) {
		CancelNofity("job", (int)jobid);
	}	
	
	public void UpdateJobNotification(JobVO job) {
		// Cancelling first means a completed job loses its notification and an unfinished one is
		// replaced, not doubled.
		CancelJobNotification(job.id);
		if(!job.IsComplete()) {
			ScheduleJobNotification(job);
		}
	}
	
	public void ClearCityJobNotification() {
		CancelNofity("job",0);
	}
	
	public void ResumeCityJobNotification() {
		// Jobs in queues other than building, research and units are not rescheduled.
		foreach(JobVO job in City.jobs){
			switch(job.queue){
			case "building":
			case "research":
			case "units":
				ScheduleJobNotification(job);
				break;	
			}
		}
	}

	public void Update() {
		string message=null;
		if(!NativeCaller.IsNotificationEmpty()) {
			int[] ids = NativeCaller.GetNotificationIds();
			if (ids!=null)
			{
				// This runs before the retention checks and sends only one promotions request per
				// proxy, because offer_requested latches.
				RequestOffer(false);
				foreach(int notificationId in ids)
				{
					string body = NativeCaller.GetNotification(notificationId);
					// A notification counts as retention only if its body ends with
					// RETENTION_FLAG.
					if (!string.IsNullOrEmpty(body) && body.EndsWith(RETENTION_FLAG))
						ApplicationVO.OnRetentionNotification(notificationId);
				}
			}
		}
       
		if(!m_deviceTokenGetted)
		{
			message = GetDeviceToken();
		}
		if(!m_deviceTokenGetted && !string.IsNullOrEmpty(message))
		{
			m_deviceTokenGetted = true;
		}
	}

	public string GetDeviceToken ()
	{
		return PlayerPrefs.GetString("OL_AndroidToken",string.Empty);
	}


	public static void Notify(string tag,int id,string message,int seconds)
	{
		NativeCaller.Notify(tag, id, message, seconds);
	}
	
	public static void CancelNofity(string tag,int id)
	{
		NativeCaller.CancelNotification(tag, id);
	}

	private CityDetail City{
		get{
			CityProxy cityProxy = Facade.RetrieveProxy("cityProxy") as CityProxy;
			// Takes the city of the capital whose id is ApplicationVO.capitalId converted to int.
			return cityProxy.GetCityById(Convert.ToInt32(ApplicationVO.capitalId)).city;
		}
	}

	private void RequestOffer(bool force=false)
	{
		if (force || !offer_requested)
		{
			PromotionsProxy promoProxy = Facade.RetrieveProxy("PromotionsProxy") as PromotionsProxy;
			promoProxy.RequestPromotions(null, false);
			offer_requested = true;
		}
	}

}
