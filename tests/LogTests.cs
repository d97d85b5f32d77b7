using System;
using System.Collections.Generic;
using System.IO;
using dranovex.log;
using Xunit;

public class LogTests
{
    [Fact]
    public void StepResultsBecomeJson()
    {
        List<log_module.logStepMsg> steps = new List<log_module.logStepMsg>
        {
            log_module.successStep("pack"),
            log_module.failStep("send", "timeout"),
        };
        Assert.Equal("[{\"result\":true,\"action\":\"pack\",\"errorMsg\":\"\",\"deal\":\"\"},"
            + "{\"result\":false,\"action\":\"send\",\"errorMsg\":\"timeout\",\"deal\":\"请联系技术人员排查问题\"}]",
            log_module.logStepMsgToJson(steps));
    }
}
