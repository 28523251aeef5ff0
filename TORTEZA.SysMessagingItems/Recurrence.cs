using System;

namespace TORTEZA.SysMessagingItems
{
    #region Enums
    public enum RecType
    {
        Daily,
        Weekly,
        Monthly,
        Yearly
    }

    /// <summary>Yearly pattern: a day of the month, or the n-th weekday of the month.</summary>
    public enum RecSubType
    {
        MonthDay,
        MonthNth
    }

    public enum WeekDays
    {
        DayEveryDay,
        DayWeekDay,
        DayWeekEnd,
        DaySun,
        DayMon,
        DayTue,
        DayWed,
        DayThu,
        DayFri,
        DaySat
    }

    /// <summary>Month of a yearly pattern; the value is the month number 1..12.</summary>
    public enum MonthOfYear
    {
        January = 1, February, March, April, May, June, July, August, September, October, November, December
    }

    /// <summary>Week of the month of a yearly pattern; Last (5) stands for the last week.</summary>
    public enum WeekOfMonth
    {
        First = 1, Second, Third, Fourth, Last
    }
    #endregion

    #region Patterns
    /// <summary>Settings every pattern shares: ends by a date, or after a number of occurrences.</summary>
    [Serializable]
    public class RecurrencePatternBase
    {
        public bool EndBy;
        public int Interval;
        public int Occurrence;
    }

    [Serializable]
    public class Daily : RecurrencePatternBase
    {
    }

    [Serializable]
    public class Weekly : RecurrencePatternBase
    {
        /// <summary>Days separated by ';', 0 = Sunday .. 6 = Saturday, e.g. "1;3;5".</summary>
        public string WeekDays;
    }

    [Serializable]
    public class Monthly : RecurrencePatternBase
    {
        public int DayOfMonth;
        public int Week;
        /// <summary>"d.…": the weekday (0 = Sunday .. 6) before the '.'; empty for a day of the month.</summary>
        public string Week_Day;
    }

    [Serializable]
    public class Yearly : RecurrencePatternBase
    {
        public int DayOfMonth;
        public MonthOfYear MonthOfYearEnum;
        public RecSubType RecSubType;
        public WeekOfMonth WeekEnum;
        public WeekDays WeekDaysEnum;
    }
    #endregion

    /// <summary>Recurrence of an appointment or task: the pattern kind and its settings.</summary>
    [Serializable]
    public class Recurrence
    {
        public RecType RecurrencePattern;
        public Daily DailyRecurrence;
        public Weekly WeeklyRecurrence;
        public Monthly MonthlyRecurrence;
        public Yearly YearlyRecurrence;
        public DateTime RecurrenceEndDate;
        public int Duration;

        /// <summary>A copy holding the same pattern settings; disposing either leaves the other intact.</summary>
        public Recurrence Copy() { return (Recurrence)MemberwiseClone(); }

        public void Dispose()
        {
            DailyRecurrence = null;
            WeeklyRecurrence = null;
            MonthlyRecurrence = null;
            YearlyRecurrence = null;
        }
    }
}
