/*
 * Tests log_module writing under a log folder beside the test binary: one file per module per day,
 * extra suffixed files, a global switch that stops all writes, deletion of old files by age and
 * JSON for step results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using dranovex.log;
using Xunit;

public class LogTests
{
    [Fact]
    public void ModuleLogsWriteDatedLinesUnderTheBaseFolder()
    {
        // A unique module name keeps this test's folder apart from the others and lets finally
        // remove it.
        string module = "test-" + Guid.NewGuid().ToString("N");
        // The base folder is joined to "log" as it is; the test host gives it no trailing separator.
        string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory + "log", module);
        string date = DateTime.Now.ToString("yyyy-MM-dd");
        try
        {
            log_module.add_log(module, "first line");
            log_module.add_log(module, "_WARN_", "second line");
            log_module.add_log_file(module, "net", "own file");
            string[] lines = File.ReadAllLines(Path.Combine(folder, date + ".txt"));
            // A new day file starts with a header line, so the level checks read the last two
            // lines.
            Assert.Contains("log module start ver 1.0", lines[0]);
            // add_log without a level writes _INFO_.
            Assert.EndsWith("[_INFO_]  first line", lines[lines.Length - 2]);
            Assert.EndsWith("[_WARN_]  second line", lines[lines.Length - 1]);
            Assert.StartsWith(date + " ", lines[lines.Length - 1]);
            // add_log_file writes to a file named by the date and the given suffix.
            Assert.EndsWith(" own file", File.ReadAllText(Path.Combine(folder, date + "_net.txt")).TrimEnd());

            // While the switch is off, add_log, add_log_file and log_tool.add_log write nothing.
            log_module.enable_log_write(false);
            log_module.add_log(module + "-off", "nothing");
            log_module.add_log_file(module, "off", "nothing");
            log_tool.add_log("nothing");
            log_module.enable_log_write(true);
            Assert.False(Directory.Exists(folder + "-off"));
            Assert.False(File.Exists(Path.Combine(folder, date + "_off.txt")));

            string old = Path.Combine(folder, "2000-01-01.txt");
            File.WriteAllText(old, "old");
            // The write time is set ten days back, past the three-day limit, while today's file is
            // kept.
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-10));
            log_module.del_log_by_day(folder, 3);
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(Path.Combine(folder, date + ".txt")));
        }
        finally
        {
            // The switch is process-wide, so it is turned back on even when an assert has failed.
            log_module.enable_log_write(true);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }

    [Fact]
    public void StepResultsBecomeJson()
    {
        List<log_module.logStepMsg> steps = new List<log_module.logStepMsg>
        {
            log_module.successStep("pack"),
            log_module.failStep("send", "timeout"),
        };
        // A failed step gets a fixed deal text, while a successful one has empty errorMsg and
        // deal.
        Assert.Equal("[{\"result\":true,\"action\":\"pack\",\"errorMsg\":\"\",\"deal\":\"\"},"
            + "{\"result\":false,\"action\":\"send\",\"errorMsg\":\"timeout\",\"deal\":\"请联系技术人员排查问题\"}]",
            log_module.logStepMsgToJson(steps));
    }
}
