using System;
using System.Globalization;
using System.Runtime.InteropServices;
using dranovex;
using Xunit;

public class TextTests
{
    [DllImport("libc", EntryPoint = "strlen")]
    static extern int strlen([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string s);

    [DllImport("libc", EntryPoint = "strdup")]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]
    static extern string strdup([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string s);

    [Fact]
    public void Utf8MarshalerPassesAndReturnsUtf8()
    {
        Assert.Equal(9, strlen("héllo中"));
        Assert.Equal("héllo中", strdup("héllo中"));
    }

    [Fact]
    public void Base64RoundTripAndBadInput()
    {
        string encoded = base64.EncodeBase64("铁道客车 abc");
        Assert.Equal(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("铁道客车 abc")), encoded);
        Assert.Equal("铁道客车 abc", base64.DecodeBase64(encoded));
        Assert.Equal("", base64.DecodeBase64("%%not base64%%"));
    }

    [Fact]
    public void StringChecks()
    {
        Assert.True(string_tool.IsPhone("010-12345678"));
        Assert.True(string_tool.IsPhone("+86 13912345678"));
        Assert.False(string_tool.IsPhone("12-34"));
        Assert.True(string_tool.IsTelephone("0755-1234567"));
        Assert.True(string_tool.IsMobilePhone("12012345678"));
        Assert.True(string_tool.ValidateMobile("13912345678"));
        Assert.False(string_tool.ValidateMobile("12012345678"));
        Assert.True(string_tool.IsEmail("a.b@mail.example.com"));
        Assert.False(string_tool.IsEmail("a.b@"));
        Assert.True(string_tool.IPCheck("192.168.1.254"));
        Assert.False(string_tool.IPCheck("224.0.0.1"));
        Assert.False(string_tool.IPCheck("10.0.0"));
        Assert.True(string_tool.checkPort(10));
        Assert.False(string_tool.checkPort(65001));
        Assert.True(string_tool.IsUrl("http://127.0.0.1/a?b=1"));
        Assert.False(string_tool.IsUrl("127.0.0.1/a"));
        Assert.True(string_tool.is_all_ascii("abc 123"));
        Assert.False(string_tool.is_all_ascii("ab中"));
    }

    [Fact]
    public void IdCardsAndBirthDates()
    {
        CultureInfo old = CultureInfo.CurrentCulture;
        // The 15-digit form carries a two-digit year, which the Chinese culture reads.
        CultureInfo.CurrentCulture = new CultureInfo("zh-CN");
        try
        {
            Assert.True(string_tool.CheckIDCard("11010519491231002X"));
            Assert.True(string_tool.CheckIDCard("11010519491231002x"));
            Assert.False(string_tool.CheckIDCard("110105194912310021"));
            Assert.False(string_tool.CheckIDCard("99010519491231002X"));
            Assert.True(string_tool.CheckIDCard("110105491231002"));
            Assert.False(string_tool.CheckIDCard("110105491331002"));
            Assert.False(string_tool.CheckIDCard("1101054912310"));
            Assert.Equal("1949-12-31", string_tool.getBirthByIDCard("11010519491231002X"));
            Assert.Equal("", string_tool.getBirthByIDCard("11010519491331002X"));
        }
        finally
        {
            CultureInfo.CurrentCulture = old;
        }
    }

    [Fact]
    public void Surnames()
    {
        Assert.True(string_tool.check_surname("王小"));
        Assert.True(string_tool.check_surname("欧阳修文"));
        Assert.False(string_tool.check_surname("王"));
        Assert.False(string_tool.check_surname("王小明明明"));
        Assert.False(string_tool.check_surname("丁a"));
        Assert.False(string_tool.check_surname("啊小明"));
    }

    [Fact]
    public void FormatsAndCuts()
    {
        Assert.Equal("{\n    \"a\":1,\n    \"c\":\n    {\n        \"d\":\"x\"\n    }\n\n}\n", string_tool.json_format("{\"a\":1,\"c\":{\"d\":\"x\"}}"));
        Assert.Equal("<a>\n<b>1</b>\n</a>", string_tool.xml_format("<a><b>1</b></a>"));
        Assert.Equal("%41%20%e4%b8%ad", string_tool.UrlEncode("A 中"));
        Assert.Equal("ab", string_tool.substr_front("ab,cd;", ",", ";"));
        Assert.Equal("ab", string_tool.substr_front("ab;cd,", ",", ";"));
        Assert.Equal(",ab", string_tool.substr_front(",ab;", ",", ";"));
        Assert.Equal("", string_tool.substr_front("abcd", ",", ";"));
    }
}
