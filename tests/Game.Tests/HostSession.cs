using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>Runs the start (host/) as the player does: a fresh process, typed lines on standard input, what it prints.</summary>
public static class HostSession
{
    static readonly string BinDir = Path.GetDirectoryName(typeof(HostSession).Assembly.Location);

    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// A session script from Sessions/, as the player types it. Two shorthands of the scripts are
    /// written out: "include NAME" is that script's lines, and "hit DIR A B C" is one melee attack:
    /// tap btnDIR, wait A, the beast's FrameEventCreateWeapon, wait B, the weapon's
    /// FrameEventEndOfTimeline, wait C (a wait of 0 is left out).
    /// </summary>
    public static string Script(string name)
    {
        var text = new System.Text.StringBuilder();
        foreach (string line in File.ReadAllLines(Path.Combine(BinDir, "Sessions", name + ".txt")))
        {
            string[] parts = line.Split(' ');
            if (parts[0] == "include") text.Append(Script(parts[1]));
            else if (parts[0] == "hit" && parts.Length == 5)
            {
                text.AppendLine("tap btn" + parts[1]);
                Wait(text, parts[2]);
                text.AppendLine("event FrameEventCreateWeapon");
                Wait(text, parts[3]);
                text.AppendLine("event FrameEventEndOfTimeline BeastWeaponInvisible");
                Wait(text, parts[4]);
            }
            else text.AppendLine(line);
        }
        return text.ToString();
    }

    static void Wait(System.Text.StringBuilder text, string seconds)
    {
        if (seconds != "0") text.AppendLine("wait " + seconds);
    }

    public static string Run(string script, string dataDir, string hostMap = null, string timeZone = null)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(BinDir, "Host.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        start.Environment["GAME_DATA_DIR"] = dataDir;
        start.Environment["WWW_HOST_MAP"] = hostMap ?? "";
        if (timeZone != null) start.Environment["TZ"] = timeZone;
        using (Process host = Process.Start(start))
        {
            var error = host.StandardError.ReadToEndAsync();
            var output = host.StandardOutput.ReadToEndAsync();
            try { host.StandardInput.Write(script); host.StandardInput.Close(); }
            catch (IOException) { } // the game quit before reading all the lines
            if (!host.WaitForExit(300000)) host.Kill(true);
            return output.Result + error.Result;
        }
    }
}

/// <summary>The web service stand-in (stubs/Server) on a free local port, with its own data folder.</summary>
public sealed class WebServiceStandIn : IDisposable
{
    readonly Process _server;
    public readonly int port;

    public WebServiceStandIn()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string dir = Path.GetDirectoryName(typeof(WebServiceStandIn).Assembly.Location);
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(dir, "Server.dll") + "\" " + port + " \"" + HostSession.NewDataDir() + "\"")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        _server = Process.Start(start);
        for (int i = 0; i < 100; i++)
        {
            try { using (new TcpClient("127.0.0.1", port)) return; }
            catch (SocketException) { Thread.Sleep(100); }
        }
    }

    public string hostMap { get { return "gameapp.example=http://127.0.0.1:" + port; } }

    public void Dispose()
    {
        if (!_server.HasExited) _server.Kill(true);
        _server.Dispose();
    }
}
