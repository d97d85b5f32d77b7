/*
 * Static helpers that read the clock and turn times into text, parse fixed-pattern time strings
 * back into other layouts, and hand out sequence numbers. The now-based helpers read local time
 * through DateTime.Now, while http_date and get_timets use UTC. Most parsing helpers return the
 * input unchanged when it does not match and give "" for null, so bad input comes back as text
 * instead of throwing. get_id joins a timestamp from get_now_time with the counter from
 * get_next_number, the one piece of shared state here.
 */
using System;
using System.Runtime.CompilerServices;

namespace dranovex
{
    public class time_tool
    {
        /// <summary>
        /// Shared counter for get_next_number; it is static and updated by one thread at a time,
        /// so all callers share one sequence.
        /// </summary>
        static int next_num = 0;

        /// <summary>
        /// True gives the dashed, readable form. False gives 14 digits with no separators, the
        /// layout that the parsing helpers below expect and the prefix that get_id uses.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_now_time(bool _format_b = true)
        {
            if (_format_b)
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            else
                return DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// Returns the local date only, dashed when true or as eight digits when false, with no
        /// time part.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_now_time_of_yyyymmss(bool _format_b = true)
        {
            if (_format_b)
                return DateTime.Now.ToString("yyyy-MM-dd");
            else
                return DateTime.Now.ToString("yyyyMMdd");
        }

        /// <summary>
        /// Builds an HTTP date string from the UTC clock; day, hours, minutes and seconds are
        /// zero-padded, so 9:05:03 UTC on the 4th gives "Thu, 04 Jan 2024 09:05:03 GMT".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string http_date()
        {
            DateTime RightNow = DateTime.UtcNow;

            // DayOfWeek numbers Sunday as 0, so the chain maps 0 to Sun through 5 to Fri and any
            // other value to Sat. Writing the names out keeps them English whatever the current
            // culture is.
            int Dn = (int)RightNow.DayOfWeek;
            string DName = "";

            if (Dn == 0)
                DName = "Sun";
            else if (Dn == 1)
                DName = "Mon";
            else if (Dn == 2)
                DName = "Tue";
            else if (Dn == 3)
                DName = "Wed";
            else if (Dn == 4)
                DName = "Thu";
            else if (Dn == 5)
                DName = "Fri";
            else
                DName = "Sat";

            // Month runs from 1 to 12, so the final else covers 12 and gives Dec.
            int Mn = RightNow.Month;
            string MName = "";
            if (Mn == 1)
                MName = "Jan";
            else if (Mn == 2)
                MName = "Feb";
            else if (Mn == 3)
                MName = "Mar";
            else if (Mn == 4)
                MName = "Apr";
            else if (Mn == 5)
                MName = "May";
            else if (Mn == 6)
                MName = "Jun";
            else if (Mn == 7)
                MName = "Jul";
            else if (Mn == 8)
                MName = "Aug";
            else if (Mn == 9)
                MName = "Sep";
            else if (Mn == 10)
                MName = "Oct";
            else if (Mn == 11)
                MName = "Nov";
            else
                MName = "Dec";

            int Dy = RightNow.Day;
            int Yr = RightNow.Year;

            string _out = string.Format("{0}, {1:00} {2} {3} {4:00}:{5:00}:{6:00} GMT", DName, Dy, MName, Yr, RightNow.Hour, RightNow.Minute, RightNow.Second);
            return _out;
        }

        /// <summary>
        /// Reads a 14-digit yyyyMMddHHmmss string and keeps only the time, so a string ending in
        /// 093005 gives "09:30:05". A parse failure returns the input as given, or "" for null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_hh_mm_ss(string _time)
        {
            try
            {
                DateTime date2 = DateTime.ParseExact(_time, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                return date2.ToString("HH:mm:ss");
            }
            catch (Exception)
            {
                return _time == null ? "" : _time;
            }
        }

        /// <summary>
        /// True gives the current local time as HH:mm:ss. False gives the full 14-digit stamp, date
        /// included, not just the time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_hh_mm_ss(bool _format_b = true)
        {
            if (_format_b)
                return DateTime.Now.ToString("HH:mm:ss");
            else
                return DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// Formats an existing DateTime with no parsing step. The catch returns "" if formatting
        /// throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_yyyy_mm_dd_hh_mm_ss(DateTime _time)
        {
            try
            {
                return _time.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Parses the same 14-digit input as get_hh_mm_ss(string) but keeps the date, writing it
        /// dashed with a space before the time. Failure returns the input, or "" for null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_yyyy_mm_dd_hh_mm_ss(string _time)
        {
            try
            {
                DateTime date2 = DateTime.ParseExact(_time, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                return date2.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception)
            {
                return _time == null ? "" : _time;
            }
        }

        /// <summary>
        /// The input must still be 14 digits; _format only shapes the output.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_yyyy_mm_dd_hh_mm_ss_by_str(string _time, string _format = "")
        {
            try
            {
                DateTime date2 = DateTime.ParseExact(_time, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                // A null or empty _format falls back to the dashed pattern. An invalid custom
                // pattern throws FormatException inside the try, so the input is returned instead.
                if (null != _format && _format.Length > 0)
                {
                    return date2.ToString(_format);
                }
                else
                {
                    return date2.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            catch (Exception)
            {
                return _time == null ? "" : _time;
            }
        }

        /// <summary>
        /// Works like get_yyyy_mm_dd_hh_mm_ss_by_str but takes an eight-digit yyyyMMdd input and
        /// defaults to yyyy-MM-dd output.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_yyyyMMdd(string _time, string _format = "")
        {
            try
            {
                DateTime date2 = DateTime.ParseExact(_time, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture);
                if (null != _format && _format.Length > 0)
                {
                    return date2.ToString(_format);
                }
                else
                {
                    return date2.ToString("yyyy-MM-dd");
                }
            }
            catch (Exception)
            {
                return _time == null ? "" : _time;
            }
        }


        /// <summary>
        /// Gives the same result as get_yyyy_mm_dd_hh_mm_ss(string): 14 digits in, dashed date and
        /// time out, and the input or "" on failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_yyyy_mm_dd_hh_mm_ss_by_str2(string _time)
        {
            try
            {
                DateTime date2 = DateTime.ParseExact(_time, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                return date2.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception)
            {
                return _time == null ? "" : _time;
            }
        }

        /// <summary>
        /// Expects the dashed "yyyy-MM-dd HH:mm:ss" form, not the 14-digit one. It returns
        /// get_timess of the parsed time, a count of 100 ns ticks since the 1970 epoch, not seconds
        /// or milliseconds. Input that does not match, or null, gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long str_yyyymmddhhmmss_to_datetime(string _time)
        {
            try
            {
                DateTime date2 = DateTime.ParseExact(_time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);
                return get_timess(date2);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Splits milliseconds into hours, minutes, seconds and a remainder; 3723456 ms gives
        /// "01:02:03,456". The millisecond part is padded to three digits, so 5 ms shows as ",005".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_time_str_by_ms(int _ms)
        {
            // Hours do not wrap at 24, so 90000000 ms is 90000 s, which gives 25 hours and
            // "25:00:00,000".
            int ms = _ms % 1000;
            int total_ss = _ms / 1000;
            int hh = total_ss / 3600;
            total_ss -= hh * 3600;

            int mm = total_ss / 60;
            total_ss -= mm * 60;
            int ss = total_ss;
            string time_str = time_tool.get_time_double_str(hh) + ":" + time_tool.get_time_double_str(mm) + ":" + time_tool.get_time_double_str(ss) + "," + ms.ToString("000");
            return time_str;
        }

        /// <summary>
        /// Minutes are not carried into hours and milliseconds are dropped: 3723456 ms is 3723 s,
        /// which gives 62 minutes and 3 seconds, shown as "62:03".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_mm_ss_time_str_by_ms(int _ms)
        {
            int total_ss = _ms / 1000;

            int mm = total_ss / 60;
            total_ss -= mm * 60;
            int ss = total_ss;
            string time_str = time_tool.get_time_double_str(mm) + ":" + time_tool.get_time_double_str(ss);
            return time_str;
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so no two callers can get the same
        /// value from one increment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        public static int get_next_number()
        {
            ++next_num;
            // Values run from 1 to 99999. The call that reaches 100000 resets the counter and
            // returns 0, and counting then restarts at 1.
            if (next_num > 99999)
                next_num = 0;
            return next_num;
        }

        /// <summary>
        /// The counter is appended without padding, so the id is the 14 timestamp digits plus one
        /// to five more: counter 7 adds "7" and counter 12345 adds "12345".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_id()
        {
            string time_str = get_now_time(false);
            int id = get_next_number();
            time_str += id;
            return time_str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_date_yyyy_mm_dd()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_date_yyyymmdd()
        {
            return DateTime.Now.ToString("yyyyMMdd");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_date_yyyymm()
        {
            return DateTime.Now.ToString("yyyy-MM");
        }

        /// <summary>
        /// ToLongTimeString uses the current culture's long time pattern, so unlike the fixed
        /// patterns above, its layout depends on the machine's settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_date_hh_mm_ss()
        {
            return DateTime.Now.ToLongTimeString();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_date_yyyy_mm_dd_hh_mm_ss()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmss");
        }


        /// <summary>
        /// Parses with the caller's pattern and writes the dashed form. On failure the input is
        /// returned exactly as given, so null comes back as null and not as "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_date_yyyy_mm_dd_hh_mm_ss(string _time, string _format)
        {
            try
            {
                DateTime date2 = DateTime.ParseExact(_time, _format, System.Globalization.CultureInfo.CurrentCulture);
                return date2.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception)
            {
                return _time;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_date_yyyy_mm_dd_hh_mm_ss_fff()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_date_yyyy_mm_dd_hh_mm_ss2()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// The "fff" part adds milliseconds as three digits after a dot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_date_yyyy_mm_dd_hh_mm_ss_ms()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC; one tick is 100 ns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long get_timets()
        {
            // UtcNow keeps the count independent of the local time zone.
            long ticks = DateTime.UtcNow.Ticks;
            DateTime date1 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Dividing the tick difference by TicksPerMillisecond (10000) gives whole
            // milliseconds, truncated.
            long spanTick = (ticks - date1.Ticks) / TimeSpan.TicksPerMillisecond;
            return spanTick;
        }

        /// <summary>
        /// Uses local time, so unlike get_timets the count includes the local offset from UTC and
        /// stays in ticks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long get_timess()
        {
            return get_timess(DateTime.Now);
        }


        /// <summary>
        /// There is no division, so the result is in 100 ns ticks, and one second adds 10000000.
        /// The Kind of _time is ignored, so a local value and a UTC value for the same instant give
        /// different counts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long get_timess(DateTime _time)
        {
            long ticks = _time.Ticks;
            DateTime date1 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return ticks - date1.Ticks;
        }


        /// <summary>
        /// Pads single digits with a leading zero, so 5 gives "05" and 12 gives "12". Numbers with
        /// three or more digits pass through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string get_time_double_str(int _num)
        {
            if (_num < 10)
                return "0" + _num;
            else
                return "" + _num;
        }
    }
}
