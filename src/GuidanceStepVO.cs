/*
 * Holds one guidance step as an immutable record: its text, an optional highlighted object, four
 * notification names, avatar settings, an id and its index. Each value is set once by the
 * constructor and read through getters. GuidanceTaskVO.AddStep rebuilds every added step with the
 * current step count as its index.
 */
using UnityEngine;

/***
  *This class is for the initialisation of the guidance steps when they are created
  ***/
public class GuidanceStepVO{
	//initialiser
    public GuidanceStepVO(string text, GuidanceHighlightedObjectVO highlightedObject = null, 
    string readyNotificationName = null, string completeNotificationName = null, string initNotificationName = null, 
        GuidanceAvatarSettingsVO avatarSettings = null, string biID = null, string finishNotificationName = null, int index = -1) 
	{
        this.text = text;
        this.highlightedObject = highlightedObject;
        this.readyNotificationName = readyNotificationName;
        this.completeNotificationName = completeNotificationName;
        this.initNotificationName = initNotificationName;
        this.avatarSettings = avatarSettings;
        this.biID = biID;
        this.finishNotificationName = finishNotificationName;
        this.index = index;
    }  

    /// <summary>
    /// -1 means no position has been given. A step returned by GuidanceTaskVO.AddStep carries the
    /// list count at the moment it was added. Removing a step does not renumber the later steps, so
    /// their indexes can leave gaps.
    /// </summary>
    private int index;
    public int Index {
        get {
            return index;
        }   
    }

    private string text;
    public string Text {
        get {
            return text;
        }   
    }

    private GuidanceHighlightedObjectVO highlightedObject;
    /// <summary>
    /// The property name is spelled HighlighteObject. GuidanceTaskVO reads it under that name when
    /// it copies a step.
    /// </summary>
    public GuidanceHighlightedObjectVO HighlighteObject {
        get {
            return highlightedObject;
        }   
    }

    /// <summary>
    /// Each notification name is null unless it is given, and it is stored exactly as passed, with
    /// no checks.
    /// </summary>
    private string readyNotificationName;
    public string ReadyNotificationName {
        get {
            return readyNotificationName;
        }   
    }

    private string completeNotificationName;
    public string CompleteNotificationName{
        get {
            return completeNotificationName;
        }   
    }

    private string initNotificationName;
    public string InitNotificationName{
        get {
            return initNotificationName;
        }   
    }

    private string finishNotificationName;
    public string FinishNotificationName{
        get {
            return finishNotificationName;
        }   
    }

    /// <summary>
    /// Null means the step has no avatar settings of its own.
    /// </summary>
    private GuidanceAvatarSettingsVO avatarSettings;
    public GuidanceAvatarSettingsVO AvatarSettings{
        get {
            return avatarSettings;
        }   
    }

    /// <summary>
    /// GuidanceTaskVO.AddStep carries this value forward unchanged when it rebuilds a step.
    /// </summary>
    private string biID;
    public string BiID{
        get {
            return biID;
        }   
    }
}
