// Stand-in for the scheme's server (the back end the POS syncs with). A small working replacement, not the real
// service: it serves the reference data seeded from seed.json, registers devices, issues bearer tokens, keeps every
// upload it is sent (GET /uploads lists them) and answers from what it holds. It listens on 127.0.0.1 only.
// Usage: SchemeServer [port] [seed file] [devices file]   (port 8420 and seed.json beside the program by default; the
// devices it registers are kept in the devices file, scheme-server-<port>-devices.json in the temp folder by default,
// so a restarted server still knows them)
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

var port = args.Length > 0 ? int.Parse(args[0]) : 8420;
var seedPath = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "seed.json");
var devicesPath = args.Length > 2 ? args[2] : Path.Combine(Path.GetTempPath(), $"scheme-server-{port}-devices.json");
var store = new Store(JsonNode.Parse(File.ReadAllText(seedPath)).AsObject(), devicesPath);

var builder = WebApplication.CreateSlimBuilder();
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

// The client joins "ServerIP/" with paths that start with "/" (bin activate), so repeated slashes are folded first.
app.Use((ctx, next) =>
{
    ctx.Request.Path = new PathString(Regex.Replace(ctx.Request.Path.Value ?? "/", "/{2,}", "/"));
    return next();
});
app.UseRouting();

static IResult Json(JsonNode node, int status = 200) =>
    Results.Content(node?.ToJsonString() ?? "null", "application/json", null, status);
static IResult Empty() => Results.Content("[]", "application/json");
static string BaseUrl(HttpRequest r) => $"{r.Scheme}://{r.Host}/";

async Task<JsonNode> ReadBody(HttpRequest r)
{
    var text = await new StreamReader(r.Body).ReadToEndAsync();
    try { return JsonNode.Parse(text); } catch (JsonException) { return JsonValue.Create(text); }
}

// The caller's principal from "Authorization: Bearer x" (or ?accesstoken= for the enrolment pages); null if none valid.
string Caller(HttpContext ctx, bool userOnly = false)
{
    string h = ctx.Request.Headers.Authorization;
    var token = h != null && h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? h[7..].Trim() : ctx.Request.Query["accesstoken"].ToString();
    var who = store.Principal(token);
    return who == null || (userOnly && !who.StartsWith("user:")) ? null : who;
}
IResult Refused(HttpContext ctx) =>
    string.IsNullOrEmpty(ctx.Request.Headers.Authorization) ? Results.Unauthorized() : Results.StatusCode(403);

// ---- login and device registration ----
app.MapPost("/auth/token", async (HttpContext ctx) =>
{
    string id, secret;
    if (ctx.Request.HasFormContentType)
    {
        var f = await ctx.Request.ReadFormAsync();
        id = f["client_id"].FirstOrDefault() ?? f["username"].FirstOrDefault();
        secret = f["client_secret"].FirstOrDefault() ?? f["password"].FirstOrDefault();
    }
    else
    {
        var b = await ReadBody(ctx.Request) as JsonObject;
        id = (string)(b?["id"] ?? b?["email"] ?? b?["username"]);
        secret = (string)(b?["secret"] ?? b?["password"]);
    }
    var token = store.Login(id, secret);
    return token == null
        ? Json(new JsonObject { ["error"] = "invalid_client", ["error_description"] = "Invalid credentials" }, 401)
        : Json(new JsonObject { ["access_token"] = token, ["token_type"] = "Bearer", ["expires_in"] = Store.TokenMinutes * 60 });
});

app.MapPost("/devices/registration", async (HttpContext ctx) =>
{
    var user = Caller(ctx, userOnly: true);
    if (user == null) return Refused(ctx);
    var b = await ReadBody(ctx.Request) as JsonObject;
    var device = store.Register(user, (string)b?["crp"], (string)b?["type"], BaseUrl(ctx.Request));
    return device == null ? Results.BadRequest() : Json(device);
});

// ---- enrolment calls of the registration page (base: ServerIP + "enrolment") ----
var enrol = app.MapGroup("/enrolment");
IResult Crps(HttpContext ctx)
{
    var user = Caller(ctx, userOnly: true);
    if (user == null) return Json(new JsonObject { ["IsSuccessful"] = false, ["Message"] = "Invalid access token" });
    var list = new JsonArray();
    foreach (var crp in store.UserCrps(user))
        list.Add(new JsonObject
        {
            ["ExternalReference"] = (string)crp["id"], ["ScreenNumber"] = (string)crp["ccspSiteNumber"],
            ["ParticipantId"] = (string)crp["id"], ["ScreenId"] = (string)crp["ccspSiteNumber"],
            ["DisplayName"] = $"{crp["name"]} - {crp["suburb"]}", ["CollectionId"] = (string)crp["ccspSiteNumber"]
        });
    return Json(list);
}
enrol.MapGet("/API/registration/GetCrps", Crps);
enrol.MapGet("/registration/GetCrps", Crps);
enrol.MapGet("/POS/registration/GetPartners", (HttpContext ctx) =>
{
    var user = Caller(ctx, userOnly: true);
    if (user == null) return Json(new JsonObject { ["IsSuccessful"] = false, ["Message"] = "Invalid access token" });
    var partners = new JsonArray();
    foreach (var crp in store.UserCrps(user))
        partners.Add(new JsonObject { ["Id"] = (string)crp["id"], ["CollectionId"] = (string)crp["ccspSiteNumber"] });
    return Json(new JsonObject { ["Partners"] = partners });
});
enrol.MapPost("/RegisterLucidPOSDevice", async (HttpContext ctx) =>
{
    var user = Caller(ctx, userOnly: true);
    if (user == null) return Refused(ctx);
    var b = await ReadBody(ctx.Request) as JsonObject;
    var device = store.Register(user, (string)b?["ScreenCollectionNumber"], (string)b?["Type"], BaseUrl(ctx.Request));
    if (device == null) return Json(new JsonObject { ["DeviceId"] = "", ["Message"] = "Unknown return point" });
    device["DeviceId"] = (string)device["Id"];
    return Json(device);
});
IResult SystemParams(string deviceId)
{
    if (store.Device(deviceId) == null) return Json(new JsonObject { ["ErrMsg"] = -1 });
    var r = new JsonObject { ["ErrMsg"] = 1 };
    foreach (var name in new[] { "Languages", "ImageProperties", "Banners", "Countries", "HtmlPages", "SurveyAnswers", "ScreenSurveyCriteria",
                                 "StandardTranslations", "SurveyTranslations", "SurveyQuestions", "ThemeColors", "ThemeFiles" })
        r[name] = new JsonArray();
    r["SystemParams"] = store.Seed["systemParams"]?.DeepClone() ?? new JsonArray();
    return Json(r);
}
enrol.MapGet("/API/Params/GetAllSystemParams", (string deviceId) => SystemParams(deviceId));
enrol.MapGet("/Params/GetAllSystemParams", (string deviceId) => SystemParams(deviceId));
enrol.MapGet("/IsTokenExpired", (string jwt) => Json(new JsonObject { ["Code"] = store.Principal(jwt) == null ? "0" : "1" }));
enrol.MapGet("/GetExistingScreenCollectionNumber/{deviceRegId}/{accessToken}", (string deviceRegId, string accessToken) =>
    store.Principal(accessToken) == null ? Results.Unauthorized() : Json(JsonValue.Create((string)store.Device(deviceRegId)?["crp"] ?? "")));

// ---- reference data downloads: one table per path, "?since=yyyy-MM-ddTHH:mm:ss" gives the delta ----
app.MapGet("/reference/customers/{memberId}", (HttpContext ctx, string memberId) =>
{
    if (Caller(ctx) == null) return Refused(ctx);
    var c = store.Find("customers", "memberId", memberId);
    return c == null ? Results.NotFound() : Json(c.DeepClone());
});
app.MapGet("/reference/{table}", (HttpContext ctx, string table, DateTime? since) =>
{
    if (Caller(ctx) == null) return Refused(ctx);
    var data = store.Table(table, since);
    return data == null ? Results.NotFound() : Json(data);
});

// ---- uploads ----
app.MapPost("/refund-transactions", async (HttpContext ctx) =>
{
    var who = Caller(ctx);
    if (who == null) return Refused(ctx);
    return Json(store.Accept("refund-transactions", ctx.Request.Path, who, await ReadBody(ctx.Request), "transactionId", "Transaction"));
});
app.MapPost("/shipping/{crp}/manifests", async (HttpContext ctx, string crp) =>
{
    var who = Caller(ctx);
    if (who == null) return Refused(ctx);
    return Json(store.Accept("manifests", ctx.Request.Path, who, await ReadBody(ctx.Request), "externalId", "Manifest"));
});
app.MapPost("/bags/{crp}/drop-labels", async (HttpContext ctx, string crp) =>
{
    var who = Caller(ctx);
    if (who == null) return Refused(ctx);
    return Json(store.Accept("drop-labels", ctx.Request.Path, who, await ReadBody(ctx.Request), "labelId", "Bag drop label"));
});
app.MapPost("/devices/{crp}/heartbeat/{posId}", async (HttpContext ctx, string crp, string posId) =>
{
    var who = Caller(ctx);
    if (who == null) return Refused(ctx);
    store.Keep("heartbeat", ctx.Request.Path, who, await ReadBody(ctx.Request));
    return Empty();
});
app.MapPost("/devices/{crp}/logs/{posId}", async (HttpContext ctx, string crp, string posId, string name) =>
{
    var who = Caller(ctx);
    if (who == null) return Refused(ctx);
    var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
    store.Keep("log", ctx.Request.Path, who, new JsonObject { ["name"] = name, ["length"] = text.Length, ["text"] = text });
    return Empty();
});

// ---- online coordination of bins (base: OcsServerUrl, e.g. ServerIP + "ocs/") ----
app.MapGet("/ocs/{crp}/bins", (HttpContext ctx, string crp, DateTime? since) =>
    Caller(ctx) == null ? Refused(ctx) : Json(store.Bins(crp, since)));
app.MapGet("/ocs/{crp}/bays", (HttpContext ctx, string crp) =>
    Caller(ctx) == null ? Refused(ctx) : Json(new JsonObject { ["crp"] = crp, ["totalNumberOfBays"] = (int?)store.Seed["bays"]?[crp] ?? 0 }));
app.MapPost("/ocs/{crp}/bins", async (HttpContext ctx, string crp) =>
{
    var who = Caller(ctx);
    if (who == null) return Refused(ctx);
    var bin = await ReadBody(ctx.Request) as JsonObject;
    if (bin == null) return Results.BadRequest();
    store.Keep("ocs-bin", ctx.Request.Path, who, bin.DeepClone());
    var error = store.CreateBin(crp, bin);
    return error == null ? Json(bin.DeepClone(), 201) : Json(new JsonObject { ["message"] = error }, 409);
});
app.MapPost("/ocs/{crp}/bins/{coordinationId}/{action}", async (HttpContext ctx, string crp, string coordinationId, string action, int? quantity) =>
{
    var who = Caller(ctx);
    if (who == null) return Refused(ctx);
    var body = await ReadBody(ctx.Request) as JsonObject;
    store.Keep("ocs-bin", ctx.Request.Path, who, body?.DeepClone());
    var bin = store.UpdateBin(crp, coordinationId, action, body, quantity);
    return bin == null ? Results.NotFound() : Json(bin);
});
app.MapMethods("/pos/v2/{crp}/bins/{binId}/activate", new[] { "PATCH" }, async (HttpContext ctx, string crp, string binId) =>
{
    var who = Caller(ctx);
    if (who == null) return Refused(ctx);
    store.Keep("bin-activate", ctx.Request.Path, who, await ReadBody(ctx.Request));
    return store.UpdateBin(crp, binId, "activate", null, null) != null
        ? Empty() : Json(new JsonArray(new JsonObject { ["binId"] = binId, ["cause"] = $"Bin {binId} is not known at {crp}" }));
});

// ---- what was posted, for a run to check ----
app.MapGet("/uploads", (string kind) => Json(store.Uploads(kind)));

Console.WriteLine($"Scheme server stand-in listening on http://127.0.0.1:{port}/ (seed {seedPath})");
app.Run();

/// <summary>Everything the stand-in holds: the seed, tokens, registered devices, uploads and bins. One lock guards it.</summary>
class Store
{
    public const int TokenMinutes = 60;
    public JsonObject Seed { get; }
    readonly string devicesPath;

    public Store(JsonObject seed, string devicesPath)
    {
        Seed = seed;
        this.devicesPath = devicesPath;
        if (File.Exists(devicesPath))
            foreach (var device in JsonNode.Parse(File.ReadAllText(devicesPath)).AsArray())
                ((JsonArray)Seed["devices"]).Add(device.DeepClone());
    }

    readonly Dictionary<string, (string Who, DateTime Until)> tokens = new();
    readonly JsonArray uploads = new();
    readonly Dictionary<string, HashSet<string>> seen = new();
    readonly Dictionary<string, JsonArray> bins = new();
    readonly object gate = new();

    JsonArray Array(string name) => Seed[name] as JsonArray ?? new JsonArray();
    static bool Same(JsonNode n, string value) => string.Equals((string)n, value, StringComparison.OrdinalIgnoreCase);

    public string Login(string id, string secret)
    {
        lock (gate)
        {
            var device = Array("devices").FirstOrDefault(d => Same(d["id"], id) && (string)d["secret"] == secret);
            var user = Array("users").FirstOrDefault(u => Same(u["email"], id) && (string)u["password"] == secret);
            if (device == null && user == null) return null;
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            tokens[token] = (device != null ? $"device:{device["id"]}" : $"user:{user["email"]}", DateTime.UtcNow.AddMinutes(TokenMinutes));
            return token;
        }
    }

    public string Principal(string token)
    {
        lock (gate)
            return !string.IsNullOrEmpty(token) && tokens.TryGetValue(token, out var t) && t.Until > DateTime.UtcNow ? t.Who : null;
    }

    public JsonObject Device(string id)
    {
        lock (gate) return Array("devices").FirstOrDefault(d => Same(d["id"], id)) as JsonObject;
    }

    public IEnumerable<JsonNode> UserCrps(string user)
    {
        lock (gate)
        {
            var u = Array("users").FirstOrDefault(x => "user:" + (string)x["email"] == user);
            var ids = (u?["crps"] as JsonArray ?? new JsonArray()).Select(x => (string)x).ToList();
            return ((JsonArray)Seed["reference"]["participants"]).Where(p => ids.Contains((string)p["id"])).ToList();
        }
    }

    /// <summary>Registers a new device for one of the user's return points (the first when none is named).</summary>
    public JsonObject Register(string user, string crp, string type, string serverUrl)
    {
        var crps = UserCrps(user).Select(c => (string)c["id"]).ToList();
        crp ??= crps.FirstOrDefault();
        if (crp == null || !crps.Contains(crp)) return null;
        lock (gate)
        {
            var devices = (JsonArray)Seed["devices"];
            var n = devices.Count(d => (string)d["crp"] == crp) + 1;
            var name = (string)((JsonArray)Seed["reference"]["participants"]).First(p => (string)p["id"] == crp)["name"];
            var device = new JsonObject
            {
                ["id"] = $"POS-{crp.Replace("CRP-", "")}-{n:00}", ["name"] = $"{name} Counter {n}",
                ["secret"] = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(),
                ["type"] = type ?? "PC", ["crp"] = crp, ["status"] = "NEW", ["registeredBy"] = user
            };
            devices.Add(device);
            File.WriteAllText(devicesPath, new JsonArray(devices.Where(d => d["registeredBy"] != null).Select(d => d.DeepClone()).ToArray()).ToJsonString());
            return new JsonObject
            {
                ["Id"] = (string)device["id"], ["Name"] = (string)device["name"], ["Secret"] = (string)device["secret"],
                ["Type"] = (string)device["type"], ["ContainerReturnPoint"] = crp, ["ServerUrl"] = serverUrl
            };
        }
    }

    static string DateField(string table) => table switch
    {
        "customers" => "lastModifiedOrCreatedDate",
        "relationships" => "lastModifiedOn",
        _ => "modifiedOn"
    };

    /// <summary>A reference table (a copy), or only the rows changed at or after "since"; null for an unknown table.</summary>
    public JsonNode Table(string table, DateTime? since)
    {
        lock (gate)
        {
            var data = Seed["reference"][table];
            if (data is not JsonArray rows || since == null) return data?.DeepClone();
            return new JsonArray(rows.Where(r => DateTime.TryParse((string)r[DateField(table)], out var d) && d >= since)
                                     .Select(r => r.DeepClone()).ToArray());
        }
    }

    public JsonNode Find(string table, string field, string value)
    {
        lock (gate) return (Seed["reference"][table] as JsonArray)?.FirstOrDefault(r => Same(r[field], value));
    }

    public void Keep(string kind, string path, string who, JsonNode body)
    {
        lock (gate)
            uploads.Add(new JsonObject
            {
                ["seq"] = uploads.Count + 1, ["kind"] = kind, ["path"] = path, ["by"] = who,
                ["receivedOn"] = DateTime.UtcNow.ToString("s"), ["body"] = body
            });
    }

    /// <summary>Keeps each item of a posted array whose key is new; answers with one cause per refused item ([] when all were kept).</summary>
    public JsonArray Accept(string kind, string path, string who, JsonNode body, string key, string noun)
    {
        var items = body as JsonArray ?? new JsonArray(body?.DeepClone());
        var refused = new JsonArray();
        lock (gate)
        {
            if (!seen.TryGetValue(kind, out var ids)) seen[kind] = ids = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in items)
            {
                var id = (string)item?[key];
                if (string.IsNullOrEmpty(id))
                    refused.Add(new JsonObject { [key] = id, ["cause"] = $"{key} is required" });
                else if (!ids.Add(id))
                    refused.Add(new JsonObject { [key] = id, ["cause"] = $"{noun} {id} is already registered and can not be duplicated" });
                else
                    Keep(kind, path, who, item.DeepClone());
            }
        }
        return refused;
    }

    public JsonArray Uploads(string kind)
    {
        lock (gate) return new JsonArray(uploads.Where(u => kind == null || (string)u["kind"] == kind).Select(u => u.DeepClone()).ToArray());
    }

    JsonArray BinsOf(string crp) => bins.TryGetValue(crp, out var b) ? b : bins[crp] = new JsonArray();
    // ShipperUnitState: Ready 0, Active 1, Full 2, Closed 3, Deleted 5, Replaced 13 (numbers, as Newtonsoft writes enums).
    static bool Open(JsonNode bin) => bin["State"] is JsonValue v && (v.TryGetValue<int>(out var s) ? s <= 2 : (string)v is "Ready" or "Active" or "Full");

    public JsonArray Bins(string crp, DateTime? since)
    {
        lock (gate)
            return new JsonArray(BinsOf(crp).Where(b => since == null || DateTime.Parse((string)b["LastUpdatedOn"]) >= since).Select(b => b.DeepClone()).ToArray());
    }

    /// <summary>Adds a bin; refuses an asset id that an open bin at the return point already has.</summary>
    public string CreateBin(string crp, JsonObject bin)
    {
        lock (gate)
        {
            var list = BinsOf(crp);
            if (list.Any(b => Open(b) && Same(b["AssetId"], (string)bin["AssetId"])))
                return $"AssetId is already taken: {bin["AssetId"]}";
            if (string.IsNullOrEmpty((string)bin["CoordinationId"])) bin["CoordinationId"] = Guid.NewGuid().ToString();
            bin["LastUpdatedOn"] = DateTime.UtcNow.ToString("s");
            list.Add(bin.DeepClone());
            return null;
        }
    }

    /// <summary>Applies an action to a bin found by coordination id or asset id; returns the bin as it now is, or null.</summary>
    public JsonNode UpdateBin(string crp, string id, string action, JsonObject body, int? quantity)
    {
        lock (gate)
        {
            var bin = BinsOf(crp).FirstOrDefault(b => Same(b["CoordinationId"], id) || (Open(b) && Same(b["AssetId"], id))) as JsonObject;
            if (bin == null) return null;
            foreach (var (k, v) in body ?? new JsonObject())
                if (k != "CoordinationId") bin[k] = v?.DeepClone();
            if (quantity != null) bin["Quantity"] = action == "close" ? quantity : ((int?)bin["Quantity"] ?? 0) + quantity;
            switch (action)
            {
                case "activate": bin["State"] = 1; break;
                case "close": bin["State"] = 3; break;
                case "delete": bin["State"] = 5; break;
                case "replace": bin["State"] = 2; break;
            }
            bin["LastUpdatedOn"] = DateTime.UtcNow.ToString("s");
            return bin.DeepClone();
        }
    }
}
