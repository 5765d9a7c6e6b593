using Xunit;

/// <summary>One session a job, played through the start as the player types it.</summary>
public class JobTests
{
    static string Play(string session, string dataDir = null, string hostMap = null)
    {
        string output = HostSession.Run(HostSession.Script(session), dataDir ?? HostSession.NewDataDir(), hostMap);
        Assert.DoesNotContain("[Exception]", output);
        return output;
    }

    [Fact]
    public void FirstRunBreaksOutOfTheCellAndReachesTheHub()
    {
        string output = Play("first-run-to-hub");
        Assert.Contains("[-] EnemyTutorialDestroyed", output);
        Assert.Contains("[+] EnemyGuard", output);
        Assert.Contains("[open] BeastsUIManager", output);
    }
}
