using System;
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
    }
}
