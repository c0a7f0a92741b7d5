/*
 * Starts and ends a Surveit survey session. StartSurveit assigns the callbacks before StartSession
 * so they are in place when the session begins. Pause, Resume and RewardCurrency do nothing, and
 * IsFilterSatisfied reports false for any filter. OnServerResponse and OnSomeGameEvent pass a
 * filter result or an event string on to Surveit.
 */
using UnityEngine;

public class SurveitUtils
{

    public static void StartSurveit(string appIdentifier, string secretToken, bool debugMode, string playerIdentifier)
    {
        Surveit.OnSurveyStart = Pause;
        Surveit.OnSurveyDismissed = Resume;
        Surveit.OnSurveyComplete = RewardCurrency;
        Surveit.IsFilterRequirementSatisfied = IsFilterSatisfied;

        Surveit.StartSession(appIdentifier, secretToken, debugMode, playerIdentifier);
    }
    
    static void Pause()
    {
    }
    
    static void Resume()
    {
            
    }
    
    static void RewardCurrency(string type, int amount)
    {
    }
    
    static bool IsFilterSatisfied(string filterId)
    {
        bool isSatisfied = false;
        
        return isSatisfied;
    }
    
    static void OnServerResponse(string filterId, bool result)
    {
        // The result goes first and the filter id second, the reverse of this method's own
        // parameter order.
        Surveit.SetStateForFilter(result, filterId);
    }

    static void OnSomeGameEvent(string e)
    {
        Surveit.HandleEvent(e);
    }
    
    public static void EndSurveit()
    {
        Surveit.EndSession();
    }
}
