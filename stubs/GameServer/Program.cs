// Stand-in for the game's web server (hosts games.example and ads-manager.example), used
// through the ordinary proxy setting http_proxy=http://127.0.0.1:PORT. Requests arrive in
// absolute form and are routed by path only, so both hosts share the routes.
// Options: --urls http://127.0.0.1:PORT (default 5080), --ads N (ad setting 0, 1 or 2; default 1).
using System.Text.Encodings.Web;
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
if (builder.Configuration["urls"] == null)
{
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
}
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var ads = builder.Configuration["ads"] ?? "1";
if (ads is not ("0" or "1" or "2"))
{
    Console.Error.WriteLine("--ads must be 0, 1 or 2");
    return 1;
}

var app = builder.Build();
var json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
var png = Convert.FromBase64String(
    "iVBORw0KGgoAAAANSUhEUgAAAAQAAAACCAAAAABawyK/AAAADklEQVR42mP4DwQMIAIAJ+IH+czzKkwAAAAASUVORK5CYII=");
// (gameid, modeid) -> device -> best score and latest name
var boards = new Dictionary<(string, string), Dictionary<string, (int Score, string Name)>>();
const string services = "/manager/index.php/services/";

app.Use(async (ctx, next) =>
{
    Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString}");
    await next();
});

// The client reads the character just before the last double quote as the setting.
app.MapGet(services + "getads", () => Results.Text("{\"ads\":\"" + ads + "\"}", "application/json"));

app.MapGet(services + "loadingads", () => Results.Json(new
{
    link = "http://games.example/manager/ad",
    banner = "http://games.example/manager/banner/placeholder.png"
}));

app.MapGet("/manager/banner/{name}", () => Results.Bytes(png, "image/png"));

app.MapGet("/manager/ad", () => Results.Content("<html><body>Ad page</body></html>", "text/html"));

app.MapGet(services + "userscore", (string deviceid, string gameid, int? score, string name, string modeid) =>
{
    lock (boards)
    {
        if (!boards.TryGetValue((gameid, modeid), out var board))
        {
            boards[(gameid, modeid)] = board = new Dictionary<string, (int Score, string Name)>();
        }
        if (deviceid != null && score != null)
        {
            var best = board.TryGetValue(deviceid, out var old) ? Math.Max(old.Score, score.Value) : score.Value;
            board[deviceid] = (best, name ?? old.Name ?? "");
        }
        var rows = board.OrderByDescending(p => p.Value.Score)
            .Select((p, i) => new { stt = i + 1, name = p.Value.Name, score = p.Value.Score, me = p.Key == deviceid })
            .ToList();
        var data = rows.Take(10).Concat(rows.Skip(10).Where(r => r.me));
        // The client drops the first and the second-last character, leaving {"data":[...]}.
        return Results.Text("[" + JsonSerializer.Serialize(new { data }, json) + "]\n", "application/json");
    }
});

app.Run();
return 0;
