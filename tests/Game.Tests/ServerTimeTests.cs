using System;
using System.Net;
using System.Net.Sockets;
using Xunit;

[Collection(World.Collection)]
public class ServerTimeTests
{
    public ServerTimeTests() { World.Start(); }

    /// <summary>The game waits 10 seconds for the server's answer.</summary>
    const float Answer_Wait_Seconds = 10.1f;

    /// <summary>Asks the server time, which must be settled within the wait; how often the game called back.</summary>
    static int AskServerTime()
    {
        int calls = 0;
        Assert.True(World.Run(GameManager.instance.GetServerTimeRoutine(time => calls++), Answer_Wait_Seconds));
        return calls;
    }

    [Fact]
    public void ALateAnswerTimesOutWithItsNoticeAndDoesNotCallBack()
    {
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        try
        {
            Environment.SetEnvironmentVariable("WWW_HOST_MAP", "gameapp.example=http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
            Assert.Equal(0, AskServerTime());
        }
        finally { silent.Stop(); }
        Assert.Contains("Server response timed out. Please check your connection or try again later.", World.shownTexts);
        Assert.False(DisablerGlobalUIManager.instance.gameObject.activeInHierarchy);
    }
}
