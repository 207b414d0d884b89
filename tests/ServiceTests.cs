/*
 * Runs the service as a separate mono-service process, shared by the whole test class, and drives
 * it through RemotingDelegates. ServiceFixture creates a private temp folder, starts the service,
 * waits for its startup event-log entry and registers the client callback channels once. Each test
 * then reads those results or opens its own proxies to ports 8085 (tcp) and 8086 (http). Dispose
 * stops the process and deletes the folder with its log and lock files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using RemotingClient;
using RemotingService;
using Xunit;

// Starts the service as its README does: mono-service with the shipped wwRemoting.config.
public class ServiceFixture : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "wwRemotingTests" + Guid.NewGuid().ToString("N"));
    public readonly bool EntryWritten, TcpRegistered, HttpRegistered;
    private readonly Process service;

    public ServiceFixture()
    {
        Directory.CreateDirectory(Folder);
        service = Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wwRemoting.config"));
        // Polls every 200 ms, up to 100 times (about 20 seconds), and stops at the first log file
        // holding the registration message. On timeout EntryWritten stays false and the
        // constructor does not throw.
        for (int i = 0; i < 100 && !EntryWritten; i++)
        {
            Thread.Sleep(200);
            EntryWritten = Directory.GetFiles(Folder, "*.log", SearchOption.AllDirectories)
                .Any(f => File.ReadAllText(f).Contains("Application Monitor Proxy have been registered for .Net Remoting"));
        }
        RemotingDelegates client = new RemotingDelegates();
        // The channels are registered once here for the test process, and the results are kept for
        // RegisterCallBackChannel_TakesTcpOrHttpOnly.
        TcpRegistered = client.RegisterCallBackChannel("tcp");
        HttpRegistered = client.RegisterCallBackChannel("http");
    }

    public Process Start(string configFile)
    {
        ProcessStartInfo info = new ProcessStartInfo("mono-service",
            "--no-daemon -l:" + Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".lock") + " wwRemotingService.exe " + configFile);
        info.UseShellExecute = false;
        info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
        // Points Mono's event log at Folder, so the entries land as files that the constructor can
        // search.
        info.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Folder;
        return Process.Start(info);
    }

    public void Dispose()
    {
        service.Kill();
        service.WaitForExit();
        Directory.Delete(Folder, true);
    }
}

public class ServiceTests : IClassFixture<ServiceFixture>
{
    private readonly ServiceFixture fixture;

    public ServiceTests(ServiceFixture fixture)
    {
        this.fixture = fixture;
    }

    [Fact]
    public void Start_LogsAndAnswersOverTcpAndHttp()
    {
        Assert.True(fixture.EntryWritten);
        Assert.True(new RemotingDelegates().GetTransparentProxy("localhost", "tcp", "8085", true));
        Assert.True(new RemotingDelegates().GetTransparentProxy("localhost", "http", "8086", true));
    }

    [Fact]
    public void Start_FailsWithoutItsConfig()
    {
        Process failed = fixture.Start(Path.Combine(fixture.Folder, "missing.config"));
        // With a missing config path, the process must exit on its own within 30 seconds, with
        // code 1.
        Assert.True(failed.WaitForExit(30000));
        Assert.Equal(1, failed.ExitCode);
    }

    [Fact]
    public void RegisterCallBackChannel_TakesTcpOrHttpOnly()
    {
        Assert.True(fixture.TcpRegistered);
        Assert.True(fixture.HttpRegistered);
        Assert.False(new RemotingDelegates().RegisterCallBackChannel("udp"));
    }

    [Fact]
    public void GetTransparentProxy_IsFalseWhereNothingListens()
    {
        // Nothing is assumed to listen on port 1, so the test expects GetTransparentProxy to
        // report the failed connection instead of only building a proxy.
        Assert.False(new RemotingDelegates().GetTransparentProxy("localhost", "tcp", "1", true));
    }

    [Fact]
    public void ExecuteSync_ReturnsTheAgentResult()
    {
        RemotingDelegates client = new RemotingDelegates();
        object data = "hello", expected = "hello";
        string taskID = "T5";
        // The expected value comes from running the same method and task on a local ServiceClass,
        // so the remote call must hand back exactly what invokeAgent produces.
        new ServiceClass().invokeAgent(5, ref taskID, ref expected);

        Assert.True(client.GetTransparentProxy("localhost", "tcp", "8085", true));
        Assert.Equal("S_OK", client.ExecuteSync(5, taskID, ref data));
        Assert.Equal(expected, data);
    }

    [Fact]
    public void ExecuteAsync_RaisesBothEventsWithTheAgentResult()
    {
        RemotingDelegates client = new RemotingDelegates();
        object expected = "hello", comData = null, netData = null;
        string taskID = "T100", comID = null, netID = null;
        new ServiceClass().invokeAgent(100, ref taskID, ref expected);
        client.ComEventHandler += delegate(string id, object data) { comID = id; comData = data; };
        client.NetEventHandler += delegate(object source, CallBackEventArgs arg) { netID = arg.TaskID; netData = arg.Data; };

        // The failed tcp attempt comes first, so the test also covers a client that connects after
        // an earlier failure.
        Assert.False(client.GetTransparentProxy("localhost", "tcp", "1", true));
        Assert.True(client.GetTransparentProxy("localhost", "http", "8086", true));
        Assert.Equal("Agent: Asynch mode", client.ExecuteAsync(100, taskID, "hello"));
        // e is static and shared by every RemotingDelegates instance; once it is signalled, both
        // handlers must have seen the task ID and the method-100 agent result.
        Assert.True(RemotingDelegates.e.WaitOne(20000));
        Assert.Equal(new object[] { taskID, expected, taskID, expected }, new[] { comID, comData, netID, netData });
    }
}
