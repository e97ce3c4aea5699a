using TALTALOR.Common.Base.Messages;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void Json()
    {
        Assert.Equal("{\"PPID\":\"A\",\"ProcessType\":0}", new LoadWaferMessage { PPID = "A" }.ToString());
    }
}
