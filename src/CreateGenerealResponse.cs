/*
 * Result of appointing a general: the new general, updated office quarter slots, capital resources
 * and completed quests.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class CreateGenerealResponse : BaseVO
{
    public AppointedGeneral result;

    public class AppointedGeneral
    {
        public GeneralVO general;
        public OfficeQuarterSlotsVO office_quarter_slots;
        public Dictionary<string, long> capital_resources;
        public List<string> completed_quests;
    }
}
