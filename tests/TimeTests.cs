using System;
using System.Linq;
using System.Threading;
using dranovex;
using Xunit;

public class TimeTests
{
    [Fact]
    public void FixedTimesConvert()
    {
        Assert.Equal("09:05:03", time_tool.get_hh_mm_ss("20240104090503"));
        Assert.Equal("2024-01-04 09:05:03", time_tool.get_yyyy_mm_dd_hh_mm_ss("20240104090503"));
        Assert.Equal("2024-01-04 09:05:03", time_tool.get_yyyy_mm_dd_hh_mm_ss(new DateTime(2024, 1, 4, 9, 5, 3)));
        Assert.Equal("2024-01-04 09:05:03", time_tool.get_yyyy_mm_dd_hh_mm_ss_by_str("20240104090503"));
        Assert.Equal("2024年01月04日", time_tool.get_yyyy_mm_dd_hh_mm_ss_by_str("20240104090503", "yyyy年MM月dd日"));
        Assert.Equal("2024-01-04 09:05:03", time_tool.get_yyyy_mm_dd_hh_mm_ss_by_str2("20240104090503"));
        Assert.Equal("2024-01-04", time_tool.get_yyyyMMdd("20240104"));
        Assert.Equal("01/04", time_tool.get_yyyyMMdd("20240104", "MM/dd"));
        Assert.Equal("2024-01-04 09:05:03", time_tool.get_date_yyyy_mm_dd_hh_mm_ss("04.01.2024 09:05:03", "dd.MM.yyyy HH:mm:ss"));

        Assert.Equal("not a time", time_tool.get_hh_mm_ss("not a time"));
        Assert.Equal("", time_tool.get_yyyy_mm_dd_hh_mm_ss((string)null));
        Assert.Equal("2024-13-01", time_tool.get_yyyyMMdd("2024-13-01"));

        Assert.Equal(10000000L, time_tool.str_yyyymmddhhmmss_to_datetime("1970-01-01 00:00:01"));
        Assert.Equal(0, time_tool.str_yyyymmddhhmmss_to_datetime("19700101000001"));
        Assert.Equal("01:02:03,456", time_tool.get_time_str_by_ms(3723456));
        Assert.Equal("00:00:01,005", time_tool.get_time_str_by_ms(1005));
        Assert.Equal("62:03", time_tool.get_mm_ss_time_str_by_ms(3723456));
        Assert.Equal("07", time_tool.get_time_double_str(7));
        Assert.Matches("^(Sun|Mon|Tue|Wed|Thu|Fri|Sat), \\d{1,2} [A-Z][a-z]{2} \\d{4} \\d{1,2}:\\d{1,2}:\\d{1,2} GMT$", time_tool.http_date());
    }

    [Fact]
    public void NumbersAndIdsCountUp()
    {
        int first = time_tool.get_next_number();
        Assert.Equal(first % 99999 + 1, time_tool.get_next_number());
        string id = time_tool.get_id();
        Assert.Matches("^\\d{14}" + (first + 2) + "$", id);
        Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), id.Substring(0, 8));

        // Threads that count at the same time never get the same number.
        for (int round = 0; round < 20; round++)
        {
            int[][] seen = { new int[45000], new int[45000] };
            Barrier go = new Barrier(seen.Length);
            Thread[] threads = seen.Select(numbers => new Thread(() =>
            {
                go.SignalAndWait();
                for (int i = 0; i < numbers.Length; i++)
                {
                    numbers[i] = time_tool.get_next_number();
                }
            })).ToArray();
            Array.ForEach(threads, t => t.Start());
            Array.ForEach(threads, t => t.Join());
            Assert.Equal(90000, seen.SelectMany(n => n).Distinct().Count());
        }
    }

    [Fact]
    public void UtcClockValuesDoNotFollowTheTimeZone()
    {
        string zone = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", "Asia/Shanghai");
        TimeZoneInfo.ClearCachedData();
        try
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            Assert.InRange(tools.get_timets() - now, 0, 5000);
            Assert.InRange(time_tool.get_timets() - now, 0, 5000);
            string before = DateTime.UtcNow.ToString("r");
            string date = time_tool.http_date();
            Assert.Contains(date, new[] { before, DateTime.UtcNow.ToString("r") });
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }
}
