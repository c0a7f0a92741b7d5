using UnityEngine;
using System.Collections.Generic;
using Debug = System.Diagnostics.Debug;

/***
 *A class for initialising all the data needed to start a guidance except what is in TextTrigger
 ***/
public class GuidanceTaskVO
{
	//initialiser
    public GuidanceTaskVO()
    {

    }   

    List<GuidanceStepVO> steps = new List<GuidanceStepVO>();

    public bool SaveBI = true;

    public int NumSteps { 
        get {
            return this.steps.Count;
        }   
    } 

	/***
	  *Method for adding a step
	  ***/
    public GuidanceStepVO AddStep(GuidanceStepVO step) 
    {
        // Adds a copy that carries the next index, not the caller's object. Callers must keep the
        // returned step, because ContainsStep and RemoveStep compare by reference.
        step = new GuidanceStepVO (step.Text, step.HighlighteObject, step.ReadyNotificationName,
                                    step.CompleteNotificationName, step.InitNotificationName, step.AvatarSettings, step.BiID, step.FinishNotificationName, NumSteps);
        this.steps.Add (step);
        return step;
    }   

	/***
	  *Method for adding steps with the given variable requirements
	  ***/
    public GuidanceStepVO AddStep(string text = null, GuidanceHighlightedObjectVO highlightedObject = null, 
    string readyNotificationName = null, string completeNotificationName = null, string initNotificationName = null, 
        GuidanceAvatarSettingsVO avatarSettings = null, string biID = null, string finishNotificationName = null)
    {
        GuidanceStepVO step = new GuidanceStepVO (text, highlightedObject, readyNotificationName, completeNotificationName, 
            initNotificationName, avatarSettings, biID, finishNotificationName, -1);
        // The returned step is the copy stored in the list, carrying its index.
        return AddStep (step);
    }

	/***
	  *Method for removing a step
	  ***/
    public GuidanceStepVO RemoveStep (GuidanceStepVO step) 
    {
        // Because of the copy in AddStep, a step that was passed in is never found here; only the
        // instances returned by AddStep are.
        if (!this.ContainsStep (step)) {
            throw new System.ArgumentException ("Step not found", "step");
        }

        // Removal does not renumber later steps, so their Index values can stop matching their
        // list positions.
        this.steps.Remove (step);
        return step;
    }   

	/***
	  *Method to get the step at the index inside the array
	  ***/
    public GuidanceStepVO GetStepAt (int index)
    {
		// Valid indices are 0 to NumSteps-1; an empty task rejects every index.
		if (index < 0 || index > NumSteps - 1) {
			throw new System.ArgumentOutOfRangeException ("NumSteps = " + NumSteps + " index = " + index);
		}

		return steps [index];
    }   

	/***
	  *Method to check the array if it contains the given step
	  ***/
    public bool ContainsStep (GuidanceStepVO step) {
        return this.steps.Contains(step);
    }
}
