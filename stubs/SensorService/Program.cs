// Stand-in for the realtime sensor service, a server that can't be had here. Listens on
// 127.0.0.1:27688 and answers a POST to /hd/sensor/realtime.json with a body {"Ids":[...]}: one
// reading per Id asked, its Value read from FILE at each request (a tag and its value a line) and
// Time the current Unix seconds; a tag without a value in FILE comes back without Value and Time.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:27688/");
listener.Start();
Console.WriteLine("sensor service on http://127.0.0.1:27688/hd/sensor/realtime.json, values from " + args[0]);
while (true)
{
    var context = listener.GetContext();
    object answer;
    if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/hd/sensor/realtime.json")
    {
        context.Response.StatusCode = 404;
        context.Response.Close();
        continue;
    }
    try
    {
        var ids = JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd())["Ids"].AsArray().Select(id => (string)id).ToList();
        var values = new Dictionary<string, double?>();
        foreach (var line in File.ReadLines(args[0]).Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).Where(p => p.Length > 0))
        {
            values[line[0]] = line.Length > 1 ? double.Parse(line[1], CultureInfo.InvariantCulture) : null;
        }
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        answer = new
        {
            Code = 0,
            Message = "",
            Response = ids.Select(id => values.GetValueOrDefault(id) is double value ? (object)new { Id = id, Value = value, Time = now } : new { Id = id }),
        };
    }
    catch (Exception e) when (e is JsonException || e is NullReferenceException || e is InvalidOperationException)
    {
        answer = new { Code = 1, Message = "bad request body: " + e.Message, Response = new object[0] };
    }
    byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
    context.Response.ContentType = "application/json";
    context.Response.OutputStream.Write(body);
    context.Response.Close();
}
