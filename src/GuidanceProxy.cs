/*
 * Keeps a registry of guidance tasks and display objects keyed by string ID, and runs at most one
 * task at a time, walking through its steps in order. StartTask checks that the task is
 * registered, that no task is running and that it isn't already saved as complete for the current
 * realm. It may also write the completion flag to PlayerPrefs before sending the start
 * notification and firing the first step. CompleteCurrentStep moves forward through
 * TriggerNextStep until the last step, where StopCurrentTask resets the shared
 * currentTaskID/currentStepIndex pair and a completion notification follows. Completion flags are
 * PlayerPrefs keys built from the realm ID and task ID, and can be copied between realms for a
 * fixed list of tasks.
 */
using PureMVC.Patterns;
using System.Collections.Generic;
using UnityEngine;

public class GuidanceProxy : Proxy {
	public new const string NAME = "guidance";
	private const string PLAYER_PREF_TASK_COMPLETE_PREFIX = "guidanceTaskComplete_";
	
	private Dictionary<string, GuidanceTaskVO> registredTasks = new Dictionary<string, GuidanceTaskVO>();
	
	public GuidanceProxy() : base(NAME) {
	}
	
	public void RegisterTask(GuidanceTaskVO task, string id) {
		// The indexer assignment replaces any task already stored under the same ID instead of
		// throwing.
		registredTasks[id] = task;
	}
	
	public void UnregisterTask(string taskID) {
		if(!IsTaskIDRegistred(taskID))
			return;
		
		this.registredTasks.Remove(taskID);
	}
	
	public GuidanceTaskVO GetTaskByID(string id) {
		if(!IsTaskIDRegistred(id))
			throw new System.ArgumentException("Task ID:" + id + " not found", "id");
		
		return registredTasks[id];
	}
	
	public bool IsTaskIDRegistred(string id) {
		return registredTasks.ContainsKey(id);
	}
	
	private string currentTaskID = null;
	public string CurrentTaskID {
		get {
			return this.currentTaskID;
		}
	}
	
	public bool HasTaskRunning {
		get { return currentTaskID != null; }
	}
	
	/// <summary>
	/// Only valid while a task runs; with currentTaskID null, or with the running task
	/// unregistered, the dictionary lookup throws.
	/// </summary>
	protected GuidanceTaskVO currentTask {
		get {
			return registredTasks[currentTaskID];
		}
	}
	
	public bool StartTask(string taskID, bool saveAsComplete = true) {
		if(!IsTaskIDRegistred(taskID))
			throw new System.ArgumentException("taskID:" + taskID + " not registred", "taskID");
		
		if(HasTaskRunning)
			return false;
		
		// A task flagged complete for this realm is refused, so with saveAsComplete true a task
		// starts at most once per realm.
		if(IsTaskSavedAsComplete(taskID, ApplicationVO.realmId))
			return false;
		
		// The flag is written before any step runs, so a task left unfinished still counts as
		// complete next time.
		if(saveAsComplete) {
			string key = CreatePlayerPrefTaskCompleteKey(ApplicationVO.realmId, taskID);
			PlayerPrefs.SetInt(key, 1);
		}
		
		StopCurrentTask();
		
		// currentTaskID must be set before TriggerNextStep, because currentTask reads it;
		// currentStepIndex is -1 at this point, so the first step fired is index 0.
		currentTaskID = taskID;
		SendNotification("startGuidanceTask", taskID);
		
		TriggerNextStep();
		
		return true;
	}
	
	public void StopCurrentTask() {
		if(currentTaskID == null)
			return;
		
		// The ID is cleared before the notification is sent, so listeners already see
		// HasTaskRunning as false.
		string tempTaskID = currentTaskID;
		currentTaskID = null;
		currentStepIndex = -1;
		SendNotification("stopCurrentGuidanceTask", tempTaskID);
	}
	
	private int currentStepIndex = -1;
	public int CurrentStepIndex {
		get { return currentStepIndex; }
	}
	
	public GuidanceStepVO CurrentStep {
		get {
			// An index of -1 means no step is active, and null is returned without touching
			// currentTask.
			return (currentStepIndex >= 0) ?
				GetCurrentTaskStepByIndex(currentStepIndex) : (null as GuidanceStepVO);
		}
	}
	
	protected GuidanceStepVO GetCurrentTaskStepByIndex(int stepIndex) {
		return currentTask.GetStepAt(stepIndex);
	}
	
	public void CompleteCurrentStep() {
		if(currentTaskID == null)
			return;
		
		string stepBiID = CurrentStep.BiID;
		if(currentTask.SaveBI && !string.IsNullOrEmpty(stepBiID))
			SaveBiID(CurrentTaskID, stepBiID);
		
		string finishNotification = CurrentStep.FinishNotificationName;
		if(finishNotification != null)
			SendNotification(finishNotification);
		
		// With NumSteps 3, completing steps 0 and 1 fires the next step; completing step 2 stops
		// the task and sends guidanceTaskComplete.
		if(currentStepIndex < (currentTask.NumSteps - 1)) {
			TriggerNextStep();
		}else {
			string lastTaskID = currentTaskID;
			StopCurrentTask();
			SendNotification("guidanceTaskComplete", lastTaskID);
		}
	}
	
	/// <summary>
	/// Saves BI and sends the finish notification like CompleteCurrentStep, but then ends the whole
	/// task whatever steps remain.
	/// </summary>
	public void ForceCompleteCurrentStep()
	{
		if(currentTaskID == null)
			return;
		
		string stepBiID = CurrentStep.BiID;
		if(currentTask.SaveBI && !string.IsNullOrEmpty(stepBiID))
			SaveBiID(CurrentTaskID, stepBiID);
		
		string finishNotification = CurrentStep.FinishNotificationName;
		if(finishNotification != null)
			SendNotification(finishNotification);
		
		string lastTaskID = currentTaskID;
		StopCurrentTask();
		SendNotification("guidanceTaskComplete", lastTaskID);
	}
	
	private void TriggerNextStep() {
		// The pre-increment moves to the next index before the lookup; the step's own init
		// notification is sent before the generic triggerGuidanceStep.
		GuidanceStepVO nextStep = GetCurrentTaskStepByIndex(++currentStepIndex);
		
		string initNotification = nextStep.InitNotificationName;
		if(initNotification != null)
			SendNotification(initNotification);
		
		SendNotification("triggerGuidanceStep", nextStep);
	}
	
	private void SaveBiID(string taskID, string biID) {
		IDictionary<string, IDictionary<string, string>> body =
			new Dictionary<string, IDictionary<string, string>>();
		IDictionary<string, string> payload = new Dictionary<string, string> {
			{"type", "guidance-bi_" + taskID},
			{"step-id", biID}
		};
		body.Add("log", payload);
		// Posts {"log": {"type": "guidance-bi_<taskID>", "step-id": biID}} to the "log" endpoint.
		DServerConnection.instance.Post<BaseVO>("log", body);
	}
	
	public bool IsTaskSavedAsComplete(string taskID, string realmId) {
		return PlayerPrefs.HasKey(CreatePlayerPrefTaskCompleteKey(realmId, taskID));
	}
	
	protected string CreatePlayerPrefTaskCompleteKey(string realmId, string taskID) {
		// Realm "r1" and task "dragonFeed" give "guidanceTaskComplete_-realm_r1-task_dragonFeed".
		return PLAYER_PREF_TASK_COMPLETE_PREFIX + "-realm_" + realmId + "-task_" + taskID;
	}
	
	private Dictionary<string, object> registredDisplayObjects = new Dictionary<string, object>();
	
	public object RegisterDisplayObject(GameObject displayObject, string id) {
		// Unity's overloaded null check also treats destroyed objects as null; the cast below
		// sends the call to the object overload.
		if(displayObject == null)
			return null;
		
		return RegisterDisplayObject((object)displayObject, id);
	}
	
	public object RegisterDisplayObject(object displayObject, string id) {
		if(displayObject == null)
			return null;
		
		// Re-registering an ID replaces the old object, since Dictionary.Add would throw on a
		// duplicate key.
		if(IsDisplayObjectIDRegistred(id))
			UnregisterDisplayObject(id);
		
		this.registredDisplayObjects.Add(id, displayObject);
		return displayObject;
	}
	
	public object UnregisterDisplayObject(string id) {
		if(!IsDisplayObjectIDRegistred(id))
			return null;
		
		object result = GetDisplayObjectByID(id);
		this.registredDisplayObjects.Remove(id);
		
		return result;
	}
	
	public object GetDisplayObjectByID(string id) {
		if(!IsDisplayObjectIDRegistred(id))
			throw new System.ArgumentException("id:" + id + " not found", "id");
		
		return registredDisplayObjects[id];
	}
	
	public bool IsDisplayObjectIDRegistred(string id) {
		return registredDisplayObjects.ContainsKey(id);
	}
	
	public void SaveGuidanceToRealm(string fromRealmId, string targetRealmId)
	{
		// Only these three task flags are copied, and only flags set in the source realm; existing
		// flags in the target are never cleared.
		List<string> guidances = new List<string>(){"dragonFeed", "misc_startScienceCenterGuidance", "misc_startDragonQuestsGuidance"};
		foreach(string guidanceKey in guidances){
			if(IsTaskSavedAsComplete(guidanceKey, fromRealmId))
			{
				string key = CreatePlayerPrefTaskCompleteKey(targetRealmId, guidanceKey);
				PlayerPrefs.SetInt(key, 1);
			}
		}
	}
}
