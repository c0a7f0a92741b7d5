/*
 * Describes a daily login calendar: login count, calendar length, month and rewards keyed by int,
 * with unlock state computed for each reward.
 */
using System.Collections.Generic;


public struct DailyLoginVO
{
    public int NumPlayerLoginDays;
    public int NumEventCalendarDays;
    public int CurrentMonth;

    public IDictionary<int, Reward> DayRewards;

    public bool HasDailyLogin
    {
        get { return NumEventCalendarDays > 0; }
    }

    public struct Reward
    {
        public int Day;
        public ItemManifestVO Item;
        public int Quantity;
        public bool Claimed;
        public bool SpecialReward;
        public int NumPlayerLoginDays;

        public int NumRemainingDaysBeforeUnlock
        {
            // Day 3 with 2 login days gives 3 + 1 - 2 = 2 days left; the reward unlocks once this
            // value reaches zero or below.
            get { return Day + 1 - NumPlayerLoginDays; }
        }

        public bool Unlocked
        {
            get { return NumRemainingDaysBeforeUnlock <= 0; }
        }
    }
}
