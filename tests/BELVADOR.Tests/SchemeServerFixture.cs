/*
 * Runs a separate dotnet process that serves HTTP on a loopback port chosen once in the
 * constructor, and gives its base URL and a query of what it has recorded. The constructor walks
 * up from the test binaries to the solution root, picks a free port by binding a listener to port
 * 0, then calls Start. Start blocks until GET uploads?kind=none succeeds. Stop kills the process,
 * waits for it and disposes it, so Start can be called again on the same port. Dispose kills the
 * process without waiting.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;

namespace BELVADOR.Tests;

/// <summary>
/// The scheme server stand-in (stubs/SchemeServer with its seed file) on a free port, which the app reaches through
/// Settings.ServerIP; the sync tests stop and start it again on the same port to play a server outage.
/// </summary>
public sealed class SchemeServerFixture : IDisposable
{
    private readonly string folder;
    private readonly int port;
    private Process process;

    public string Url => $"http://127.0.0.1:{port}/";

    public SchemeServerFixture()
    {
        var root = AppContext.BaseDirectory;
        // Each pass drops one folder level; at the filesystem root GetDirectoryName returns null
        // and the throw ends the search.
        while (!File.Exists(Path.Combine(root, "BELVADOR.sln")))
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar)) ?? throw new InvalidOperationException("BELVADOR.sln not found");
        folder = Path.Combine(root, "stubs", "SchemeServer");
        // Port 0 makes the OS assign a free port, which is read and released before the server
        // process binds it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Start();
    }

    public void Start()
    {
        // --no-build needs the project already built; the arguments after "--" reach the server as
        // the port and the seed file path.
        process = Process.Start(new ProcessStartInfo("dotnet")
        {
            ArgumentList = { "run", "--no-build", "--project", Path.Combine(folder, "SchemeServer.csproj"), "--no-launch-profile", "--", port.ToString(), Path.Combine(folder, "seed.json") },
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        })!;
        // Reading both redirected streams asynchronously, with handlers that discard the lines,
        // keeps the child from blocking on full pipes.
        process.OutputDataReceived += (_, _) => { };
        process.ErrorDataReceived += (_, _) => { };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
        var until = DateTime.Now.AddMinutes(3);
        while (true)
        {
            try
            {
                // Exceptions are swallowed only while the three-minute deadline holds and the
                // process is alive; otherwise they propagate out of Start.
                if (http.GetAsync(Url + "uploads?kind=none").Result.IsSuccessStatusCode) break;
            }
            catch (Exception) when (DateTime.Now < until && !process.HasExited)
            {
                Thread.Sleep(250);
            }
        }
    }

    public void Stop()
    {
        if (!process.HasExited) process.Kill(entireProcessTree: true);
        // Waiting makes sure the process has ended before a later Start reuses the port.
        process.WaitForExit();
        process.Dispose();
    }

    /// <summary>What the stand-in was sent of one kind (GET /uploads).</summary>
    public JsonArray Uploads(string kind)
    {
        using var http = new HttpClient();
        // The response body must be a JSON array; any other shape throws.
        return JsonNode.Parse(http.GetStringAsync(Url + "uploads?kind=" + kind).Result)!.AsArray();
    }

    public void Dispose()
    {
        if (!process.HasExited) process.Kill(entireProcessTree: true);
        process.Dispose();
    }
}

