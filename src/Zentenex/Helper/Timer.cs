/*
 * Keeps a millisecond clock measured from the Unix epoch in UTC, corrected by an offset, and turns
 * durations into padded text. SetServerTime derives the offset from server time, or TestStart sets
 * it to simulate a chosen time. GetTimeOut adds the offset and GetTimeOutWith does not. The
 * formatting methods share one breakdown of milliseconds into days, hours, minutes and seconds,
 * each padded by AddTime, and the mask-based one needs SetMask to have been called first.
 */
using System;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Server;
using UnityEngine;

namespace Zentenex.Helper
{
    public static class Timer
    {
        private static string TimeMask_D_H_M;

        private static string TimeMask_H_M_S;

        private static readonly DateTime StartTime;
        private static double _serverTimeOffset;

        public static event Action<double> OnChangedOffsetError;

        /// <summary>
        /// Not assigned within Timer; SetServerTime measures the incoming time against it.
        /// </summary>
        public static double startTimeUpdate;

        private static double _minoffsetTime = 10000;

        static Timer()
        {
            StartTime = new DateTime(1970, 1, 1);
            _serverTimeOffset = 0;
        }

        private static bool _testStart = false;
        public static double TestTime = -100;
        /// <summary>
        /// Changes take effect only when the value flips. Turning it on with TestTime at or above 0
        /// sets the offset so that GetTimeOut reads TestTime at that instant and then advances with
        /// the real clock. Turning it off, or keeping the default TestTime of -100, leaves the
        /// offset at 0.
        /// </summary>
        public static bool TestStart
        {
            get { return _testStart; } set
            {
                if (_testStart != value)
                {
                    _testStart = value;
                    if (TestTime >= 0 && _testStart)
                    {
                        _serverTimeOffset = TestTime - (DateTime.UtcNow - StartTime).TotalMilliseconds;
                    }
                    else
                    {
                        _serverTimeOffset = 0;
                    }
                }
            }
        }

        public static double GetOffset()
        {
            return _serverTimeOffset;
        }

        public static void StartUp()
        {
            if (InternetControler.IsInitialized)
            {
                InternetControler.Instance.PingAyncForce(null, "Timer:: StartUp");
            }
        }

        /// <summary>
        /// A difference of at most _minoffsetTime (10000) clears the offset, and a larger one may
        /// become the offset. A difference beyond 10000 × 6000 = 60,000,000 also raises
        /// OnChangedOffsetError with the new offset.
        /// </summary>
        public static void SetServerTime(double time)
        {
            double deltaTimeOffset = time - startTimeUpdate;
            double absDelta = Math.Abs(deltaTimeOffset);
            if (absDelta > _minoffsetTime)
            {
                if (absDelta > -_serverTimeOffset + _minoffsetTime / 2 || absDelta < -_serverTimeOffset - _minoffsetTime / 2)
                {
                    _serverTimeOffset = deltaTimeOffset;
                    if (Math.Abs(deltaTimeOffset) > _minoffsetTime * 6000)
                    {
                        if (OnChangedOffsetError != null)
                        {
                            OnChangedOffsetError(_serverTimeOffset);
                        }
                    }
                }
            }
            else
            {
                _serverTimeOffset = 0;
            }
        }

        public static void SetMask(string dhm, string hms)
        {
            TimeMask_D_H_M = dhm;
            TimeMask_H_M_S = hms;
        }

        public static double GetTimeOutWith()
        {
            return (DateTime.UtcNow - StartTime).TotalMilliseconds;
        }

        public static double GetTimeOut()
        {
            return (DateTime.UtcNow - StartTime).TotalMilliseconds + _serverTimeOffset;
        }

        public static string MilisecondToString(double millisecond)
        {
            return MilisecondToString((long)millisecond);
        }

        /// <summary>
        /// 3,725,000 ms gives 3725 s, then 62 min and 1 h, so the result is 01:02:05. Hours are not
        /// wrapped into days, so 100 hours prints as 100.
        /// </summary>
        public static string MilisecondToString(long millisecond)
        {
            long second = millisecond / 1000;
            long minute = second / 60;

            second = second % 60;

            long hour = minute / 60;
            minute = minute % 60;

            return AddTime(hour) + ":" + AddTime(minute) + ":" + AddTime(second);
        }

        public static string MilisecondToStringWithDay(long millisecond)
        {
            long second = millisecond / 1000;
            long minute = second / 60;

            second = second % 60;

            long hour = minute / 60;
            minute = minute % 60;

            long day = hour / 24;
            hour = hour % 24;

            return AddTime(day) + ":" + AddTime(hour) + ":" + AddTime(minute);
        }

        public static string MilisecondToStringWithDayAndSecond(long millisecond)
        {
            long second = millisecond / 1000;
            long minute = second / 60;

            second = second % 60;

            long hour = minute / 60;
            minute = minute % 60;

            long day = hour / 24;
            hour = hour % 24;

            return AddTime(day) + ":" + AddTime(hour) + ":" + AddTime(minute) + ":" + AddTime(second);
        }

        /// <summary>
        /// Under one day it uses the hours-minutes-seconds mask, and otherwise the
        /// days-hours-minutes mask. Each mask is a format string taking three arguments, and both
        /// are null until SetMask runs, which string.Format rejects.
        /// </summary>
        public static string MilisecondToStringByMaskThreeSeparator(long millisecond)
        {
            long second = millisecond / 1000;
            long minute = second / 60;

            second = second % 60;

            long hour = minute / 60;
            minute = minute % 60;

            long day = hour / 24;
            hour = hour % 24;

            if (day <= 0)
            {
                return string.Format(TimeMask_H_M_S, AddTime(hour), AddTime(minute), AddTime(second));
            }

            return string.Format(TimeMask_D_H_M, AddTime(day), AddTime(hour), AddTime(minute));
        }

        /// <summary>
        /// Returns only day, hour and minute; for example, 90,000,000 ms gives {1, 1, 0}.
        /// </summary>
        public static int[] MilisecondToArrayWithDay(long millisecond)
        {
            long second = millisecond / 1000;
            long minute = second / 60;

            second = second % 60;

            long hour = minute / 60;
            minute = minute % 60;

            long day = hour / 24;
            hour = hour % 24;

            return new[] { (int)day, (int)hour, (int)minute };
        }

        /// <summary>
        /// Pads to two digits. Zero and negative values both give 00, and values of 10 or more
        /// print in full.
        /// </summary>
        static string AddTime(long time)
        {
            string result;
            if (time >= 10)
            {
                result = time.ToString();
            }
            else if (time <= 0)
            {
                result = "00";
            }
            else
            {
                result = "0" + time;
            }
            return result;
        }
    }
}
