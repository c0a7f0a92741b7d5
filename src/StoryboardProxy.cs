/*
 * Stores storyboards by id and shows or hides one at a time through showStoryboard and
 * hideStoryboard notifications, remembering the id being shown. Showing or fetching an unknown id
 * throws ArgumentException. Registering an existing id replaces it, and unregistering an unknown
 * id does nothing.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;

public class StoryboardProxy: PureMVC.Patterns.Proxy
{
    new public const string NAME = "storyboard";

    private string currentStoryboardID;

    private Dictionary<string, StoryboardVO> registredStoryboards = new Dictionary<string,StoryboardVO>();
    
    public StoryboardProxy() : base(NAME) {}

    public void ShowStoryboard(string storyboardID)
    {
        if (!IsStoryboardIDRegistred(storyboardID)) throw new ArgumentException("ID not registred", "storyboardID");
        currentStoryboardID = storyboardID;
        SendNotification("showStoryboard", GetStoryboardByID(storyboardID));
    }

    public void HideStoryboard()
    {
        // The notification goes out before the id is cleared, so listeners can still read
        // CurrentStoryboardID.
        SendNotification("hideStoryboard");
        currentStoryboardID = null;
    }

    public string CurrentStoryboardID
    {
        get { return currentStoryboardID; }
    }

    public void RegisterStoryboard(string id, string text, string backgroundImageName, bool hasOpaqueBackground = true)
    {
        registredStoryboards[id] = new StoryboardVO(text, backgroundImageName, hasOpaqueBackground);
    }

    public void UnregisterStoryboard(string id)
    {
        if (IsStoryboardIDRegistred(id)) registredStoryboards.Remove(id);
    }

    public StoryboardVO GetStoryboardByID(string id)
    {
        if (!IsStoryboardIDRegistred(id)) throw new ArgumentException("ID not registred", "id");
        // Hands out a new StoryboardVO built from the stored one rather than the stored instance.
        return new StoryboardVO(registredStoryboards[id]);
    }

    public bool IsStoryboardIDRegistred(string id)
    {
        return registredStoryboards.ContainsKey(id);
    }


}
