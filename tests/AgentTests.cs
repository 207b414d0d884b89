/*
 * Checks that invokeAgent answers S_OK for methods 100 and 5 and that both results keep the input
 * data, yet differ, so method 100 is routed differently.
 */
using RemotingService;
using Xunit;

public class AgentTests
{
    [Fact]
    public void InvokeAgent_TakesTheUiPathForMethod100Only()
    {
        ServiceClass service = new ServiceClass();
        string taskID = "T1";
        object ui = "data", sync = "data";

        Assert.Equal("S_OK", service.invokeAgent(100, ref taskID, ref ui));
        Assert.Equal("S_OK", service.invokeAgent(5, ref taskID, ref sync));
        Assert.Contains("data", (string)ui);
        Assert.Contains("data", (string)sync);
        Assert.NotEqual(ui, sync);
    }
}
