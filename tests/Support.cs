using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests' own sensor listener on 127.0.0.1: answers every request with Answer and Status, keeps
/// the last body, and points the player's MainScene at itself through SENSOR_API.
/// </summary>
public sealed class TestSensors : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public string Answer;
    public int Status = 200;
    public string LastBody;

    public TestSensors(params (string id, double? value)[] readings)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Environment.SetEnvironmentVariable("SENSOR_API", "http://127.0.0.1:" + port + "/hd/sensor/realtime.json");
        Set(readings);
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                var context = listener.GetContext();
                LastBody = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.StatusCode = Status;
                using (var writer = new StreamWriter(context.Response.OutputStream))
                {
                    writer.Write(Answer);
                }
            }
        });
    }

    /// <summary>
    /// Answers with Code 0 and these readings; a null value comes without Value and Time.
    /// </summary>
    public void Set(params (string id, double? value)[] readings)
    {
        Answer = "{\"Code\":0,\"Message\":\"\",\"Response\":[" + string.Join(",", readings.Select(r => r.value.HasValue
            ? "{\"Id\":\"" + r.id + "\",\"Value\":" + r.value + ",\"Time\":1797000000}" : "{\"Id\":\"" + r.id + "\"}")) + "]}";
    }

    public void Dispose()
    {
        listener.Close();
        Environment.SetEnvironmentVariable("SENSOR_API", null);
    }

    public static GameObject Obj(string name)
    {
        return EngineHost.All().First(go => go.name == name);
    }

    /// <summary>
    /// Runs a player command, failing on an error.
    /// </summary>
    public static string Run(string command)
    {
        string output = Player.Run(command);
        Assert.False(output.StartsWith("error") || output.StartsWith("no "), output);
        return output;
    }
}
