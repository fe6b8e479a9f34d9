// Stand-in for the local coordination service (CS) that the POS devices of one return point share on their network.
// A small working replacement, not the real service: it keeps every shipper unit, manifest, quantity and setting the
// devices post, numbers each with the next Id, and serves them back from an Id on, so each device sees what the others
// did. Lists are answered as the real service does, as a JSON string holding the JSON list. It listens on 127.0.0.1 only.
// Usage: CoordinationService [port] [address]   (8525 and 127.0.0.1 by default). The app always adds :8525 to
// Settings.CoordinationServicesIPAddress unless the address holds ":8525", so a second service on one machine takes
// another loopback address (e.g. 127.0.0.2) on port 8525 rather than another port.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

var port = args.Length > 0 ? int.Parse(args[0]) : 8525;
var address = args.Length > 1 ? System.Net.IPAddress.Parse(args[1]) : System.Net.IPAddress.Loopback;
var store = new Store();

var builder = WebApplication.CreateSlimBuilder();
builder.WebHost.UseUrls($"http://{address}:{port}");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

const string Api = "/api/ZALROVIO.POS.CoordinationService";
const string Done = "Action has completed successfully";

async Task<JsonObject> ReadBody(HttpRequest r)
{
    try { return JsonNode.Parse(await new StreamReader(r.Body).ReadToEndAsync()) as JsonObject; }
    catch (JsonException) { return null; }
}

// A list as the client reads it: a JSON string holding the JSON list; nothing at all when there is nothing from that Id on
// (the client then asks again from 0, as after a restart of the service).
IResult Feed(List<JsonObject> items) =>
    items.Count == 0 ? Results.Content("", "application/json") : Results.Content(Store.Quote(new JsonArray(items.ToArray<JsonNode>())), "application/json");

async Task<IResult> Keep(HttpRequest request, List<JsonObject> log)
{
    var body = await ReadBody(request);
    if (body == null) return Results.BadRequest("\"The body is not a JSON object\"");
    store.Add(log, body);
    return Results.Content($"\"{Done}\"", "application/json");
}

app.MapGet("/api/test_connection", () => Results.Content($"\"Coordination service is running ({store.Count} records)\"", "application/json"));

app.MapGet(Api + "/GetShipperUnitsbyId/{fromId:long}", (long fromId) => Feed(store.From(store.ShipperUnits, fromId)));
app.MapGet(Api + "/GetShipperUnits/{from}", (DateTime from) => Feed(store.Since(store.ShipperUnits, from)));
app.MapGet(Api + "/GetManifestsById/{fromId:long}", (long fromId) => Feed(store.From(store.Manifests, fromId)));
app.MapGet(Api + "/GetSettingsById/{fromId:long}", (long fromId) => Feed(store.From(store.Settings, fromId)));

app.MapPost(Api + "/PostShipperUnit", (HttpRequest request) => Keep(request, store.ShipperUnits));
app.MapPost(Api + "/PostManifest", (HttpRequest request) => Keep(request, store.Manifests));
app.MapPost(Api + "/ShippingUnitQuantity", (HttpRequest request) => Keep(request, store.Quantities));
// Settings for every device ({Name, Type, Value} with Value "value|POS name|CS code"), as an administrator sets them.
app.MapPost(Api + "/PostSetting", (HttpRequest request) => Keep(request, store.Settings));

Console.WriteLine($"Coordination service stand-in listening on http://{address}:{port}/");
app.Run();

/// <summary>What the devices posted, in the order received; each record gets the next Id of its list. One lock guards it.</summary>
class Store
{
    public readonly List<JsonObject> ShipperUnits = new(), Manifests = new(), Settings = new(), Quantities = new();
    readonly object gate = new();
    static readonly JsonSerializerOptions Plain = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public int Count { get { lock (gate) return ShipperUnits.Count + Manifests.Count + Settings.Count + Quantities.Count; } }

    public void Add(List<JsonObject> log, JsonObject record)
    {
        lock (gate)
        {
            record["Id"] = (long)log.Count + 1;
            record["LastUpdatedOn"] = DateTime.Now.ToString("s");
            log.Add(record);
        }
    }

    /// <summary>The records from the given Id on (that one included: the client skips the one it has already applied).</summary>
    public List<JsonObject> From(List<JsonObject> log, long fromId)
    {
        lock (gate) return log.Where(r => (long)r["Id"] >= fromId).Select(r => (JsonObject)r.DeepClone()).ToList();
    }

    public List<JsonObject> Since(List<JsonObject> log, DateTime from)
    {
        lock (gate) return log.Where(r => DateTime.Parse((string)r["LastUpdatedOn"]) >= from).Select(r => (JsonObject)r.DeepClone()).ToList();
    }

    /// <summary>The JSON text of a node, as a JSON string (the client strips the quotes and decodes the escapes).</summary>
    public static string Quote(JsonNode node) => JsonSerializer.Serialize(node.ToJsonString(Plain), Plain);
}
