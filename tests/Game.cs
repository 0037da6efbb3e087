using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

// Runs the start program as a player does, one game a process, with its own data folder.
static class Game
{
    public static string NewData(Dictionary<string, string> prefs = null)
    {
        var data = Path.Combine(Path.GetTempPath(), "blocks-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        if (prefs != null) File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), JsonSerializer.Serialize(prefs));
        return data;
    }

    public static Dictionary<string, string> Prefs(string data)
    {
        return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
    }

    // A kept game: the board by rows ('.' empty, a digit a colour), the score and the three slots.
    public static Dictionary<string, string> Saved(string rows, int score, string blocks)
    {
        // Each board character becomes one cell followed by ';', with '.' as '0': rows "1.\n2."
        // give "1;0;2;0;", and score 5 with blocks "0;3;1;" gives "True;5;0;3;1;".
        return new Dictionary<string, string>
        {
            ["GuideDone"] = "1",
            ["SaveData_map"] = string.Concat(rows.Replace("\n", "").Select(c => (c == '.' ? '0' : c) + ";")),
            ["SaveData_tempData"] = "True;" + score + ";" + blocks,
        };
    }

    // Standard output and error, each command's screen in turn.
    public static string Play(string data, string commands, string proxy = null)
    {
        var start = new ProcessStartInfo("dotnet", typeof(Scene).Assembly.Location)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
        };
        start.Environment["GAME_DATA"] = data;
        // Both spellings are removed so the test machine's own proxy setting never applies, only
        // the one passed in.
        start.Environment.Remove("HTTP_PROXY");
        start.Environment.Remove("http_proxy");
        if (proxy != null) start.Environment["http_proxy"] = proxy;
        using var process = Process.Start(start);
        // Standard error is read in the background so neither pipe can fill and stall the game
        // while standard output is read to the end.
        var errors = process.StandardError.ReadToEndAsync();
        // Commands split on "; " become one line each, and closing the input then ends them.
        process.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output + errors.Result;
    }

    // The last screen printed.
    public static string Last(string output)
    {
        return output.Substring(output.LastIndexOf("screen 480x800", StringComparison.Ordinal));
    }

    public static string Row(string screen, int row)
    {
        // Finds the line that starts with the row number right-aligned in three places and a space
        // (row 5 needs "  5 "), and keeps what follows its fifth character.
        var line = screen.Split('\n').First(l => (l.TrimEnd() + " ").StartsWith(row.ToString().PadLeft(3) + " ")).TrimEnd();
        return line.Length > 5 ? line.Substring(5) : "";
    }
}

// The stand-in server on a free port of this machine, reached as the http_proxy.
sealed class Server : IDisposable
{
    readonly Process process;
    public readonly string proxy;

    public Server(int ads)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        proxy = "http://127.0.0.1:" + port;
        var bin = new DirectoryInfo(AppContext.BaseDirectory);
        var dll = Path.Combine(bin.Parent.Parent.Parent.Parent.FullName, "stubs/GameServer/bin", bin.Parent.Name, bin.Name, "GameServer.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", dll + " --urls " + proxy + " --ads " + ads) { RedirectStandardOutput = true });
        process.BeginOutputReadLine();
        // Tries a connection every 100 ms, up to about ten seconds, and returns as soon as the
        // server accepts one.
        for (int i = 0; i < 100; i++)
        {
            try { using var client = new TcpClient("127.0.0.1", port); return; }
            catch (SocketException) { Thread.Sleep(100); }
        }
    }

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
    }
}
