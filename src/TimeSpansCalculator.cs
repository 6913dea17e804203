/*
 * Turns a start date, a time of day and a list of day offsets into delays from now until each
 * event that is still in the future.
 */
using System;
using System.Collections.Generic;

public class TimeSpansCalculator
{
    public TimeSpansCalculator()
    { 
                
    }

    public TimeSpan[] Calc(DateTime firstEnterTime, DateTime nowTime, DateTime loopTime, int[] days)
    {
        // Example: first entry 5 Mar 09:30 and a loop time of 18:00 gives 5 Mar 18:00; offsets {0,
        // 2} then give 5 Mar and 7 Mar at 18:00.
        DateTime loopDateTime = new DateTime(firstEnterTime.Year, firstEnterTime.Month, firstEnterTime.Day, loopTime.Hour, loopTime.Minute, loopTime.Second);
        List<TimeSpan> result = new List<TimeSpan>();
        for (int i = 0; i < days.Length; i++)
        {
            DateTime dateTimeEvent = loopDateTime.AddDays(days[i]);
            // Events at or before nowTime are dropped, so the result can be shorter than days or
            // empty.
            if (dateTimeEvent > nowTime)
            {
                result.Add(dateTimeEvent - nowTime);
            }
        }
        return result.ToArray();
    }
}
