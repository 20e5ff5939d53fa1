// STAND-IN for the cloud API service that the engine posts to
// (https://<host>/ProtectorV4/Protector.php/<route>). It is not that service: it answers every
// route the engine calls, from its input, and keeps what it receives under one data folder.
// Verdicts come from knownbad.csv beside it; any other hash is clean.
// Start: dotnet run --project stubs/cloud -- <port> <datadir> <certdir>
// (certdir holds localhost.pem and localhost.key, made by stubs/cloud/make-cert.sh).
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using Reason;

int port = int.Parse(args[0]);
string dataDir = Path.GetFullPath(args[1]);
string certDir = args[2];
Directory.CreateDirectory(dataDir);

var knownBad = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "knownbad.csv"))
    .Where(line => line.Length > 0 && !line.StartsWith("#"))
    .Select(line => line.Split(','))
    .ToDictionary(fields => fields[0].ToLower());

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(options => options.ListenLocalhost(port, listen =>
    listen.UseHttps(X509Certificate2.CreateFromPemFile(Path.Combine(certDir, "localhost.pem"), Path.Combine(certDir, "localhost.key")))));
var app = builder.Build();

string store(string kind, string name, byte[] content)
{
    string folder = Path.Combine(dataDir, kind);
    Directory.CreateDirectory(folder);
    string path = Path.Combine(folder, string.Concat(name.Split(Path.GetInvalidFileNameChars())));
    File.WriteAllBytes(path, content);
    return path;
}

string uniqueName() => DateTime.Now.Ticks + "-" + Guid.NewGuid().ToString("N") + ".xml";

async Task<string> readBody(HttpRequest request)
{
    using var reader = new StreamReader(request.Body, Encoding.UTF8);
    return await reader.ReadToEndAsync();
}

string scanResults(string body)
{
    var response = new XElement("response", new XAttribute("jStatusCode", "200"));
    foreach (string sha1 in body.Split('|').Select(h => h.Trim().ToLower()).Where(h => h.Length > 0).Distinct())
    {
        var node = new XElement("object", new XAttribute("jSHA1", sha1), new XAttribute("jSendRequest", "0"));
        if (knownBad.TryGetValue(sha1, out string[] bad))
        {
            node.Add(new XElement("scanResult", "1"), new XElement("jDetermination", bad[1]),
                new XElement("detections", new XElement("detection", new XAttribute("jEngine", bad[2]), new XAttribute("jEngineName", bad[3]),
                    new XAttribute("jDetectionName", bad[4]), new XAttribute("jDetermination", bad[5]))));
        }
        else
        {
            node.Add(new XElement("scanResult", "2"));
        }
        response.Add(node);
    }
    return StringCrypt.encryptData(response.ToString(SaveOptions.DisableFormatting), true);
}

app.MapMethods("/ProtectorV4/Protector.php", new[] { "GET", "HEAD" }, () => "OK");
app.MapPost("/ProtectorV4/Protector.php/{**route}", async (HttpRequest request, string route) =>
{
    // A checksum may be glued onto the path as "&s=<checksum>".
    int checksum = route.IndexOf("&s=");
    route = checksum >= 0 ? route.Substring(0, checksum) : route;
    string[] parts = route.Split('/');

    if (route == "v2/scanresults")
    {
        return Results.Text(scanResults(await readBody(request)));
    }
    if (route == "log")
    {
        store("log", uniqueName(), Encoding.UTF8.GetBytes(StringCrypt.decryptData(await readBody(request), true)));
        return Results.Text("2");
    }
    string encryptedKind = route switch { "v2/sendurls" => "urls", "sendaseps/v3" => "aseps", "send/connections" => "connections", "user/device" => "device", _ => null };
    if (encryptedKind != null)
    {
        store(encryptedKind, uniqueName(), Encoding.UTF8.GetBytes(StringCrypt.decryptData(await readBody(request), true)));
        return Results.Text("OK");
    }
    if (parts.Length == 3 && parts[0] == "submit" && parts[1] == "v5")
    {
        using var body = new MemoryStream();
        await request.Body.CopyToAsync(body);
        store("submit", parts[2].ToLower(), body.ToArray());
        return Results.Text("OK");
    }
    if (parts.Length == 2 && parts[0] == "icon")
    {
        IFormFile file = (await request.ReadFormAsync()).Files["file"];
        using var content = new MemoryStream();
        await file.CopyToAsync(content);
        store("icon", parts[1].ToLower() + ".png", content.ToArray());
        return Results.Text("OK");
    }
    if (parts.Length == 4 && parts[0] == "v2" && parts[1] == "report")
    {
        store("report", parts[2].ToLower() + "-" + parts[3] + ".txt", Encoding.UTF8.GetBytes(await readBody(request)));
        return Results.Text("OK");
    }
    if (route == "get/token")
    {
        return Results.Text(Guid.NewGuid().ToString("N"));
    }
    // Any other route (an upload to a URL given on a command line) is kept as it came.
    store("received", route.Replace('/', '_') + "-" + uniqueName(), Encoding.UTF8.GetBytes(await readBody(request)));
    return Results.Text("OK");
});

app.Run();
