/*
 * Holds the string identifiers of guidance tasks as compile-time constants.
 */
using UnityEngine;

public class FTEGuidanceTaskID
{
    public const string TASK_A = "taskA";
    public const string TASK_B = "taskB";
    public const string ALLIANCE_BUILDING = "allianceBuilding";
}
