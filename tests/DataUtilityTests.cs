/*
 * Checks DataUtility against the TestSensors listener: the body of its first poll, the cached
 * readings and the frame at which they refresh, how an HTTP error, a closed listener and an error
 * code affect the cache, and the rules that turn tag readings into a SensorState. Field
 * initializers run before the constructor body, so the sensors field has already pointed
 * SENSOR_API at its listener when the player starts for each test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static TestSensors;

/// <summary>
/// DataUtility against the tests' own listener: the poll, the cache and the state rules.
/// </summary>
public class DataUtilityTests : System.IDisposable
{
    /// <summary>
    /// LC_PT01 is sent without Value and Time, so it reads back as null.
    /// </summary>
    readonly TestSensors sensors = new TestSensors(("LC_FT01", 1250.5), ("LC_PT01", null), ("LC_P1_MALF", 1.9), ("LC_P2_MALF", 2), ("LC_P2_RUN", 1), ("LC_V1_MALF", 0));
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = System.Console.Out;

    public DataUtilityTests()
    {
        // Console output goes into log so the error test can look for what was written; Dispose
        // puts the previous writer back.
        System.Console.SetOut(log);
        Player.Start();
    }

    public void Dispose()
    {
        System.Console.SetOut(console);
        sensors.Dispose();
    }

    [Fact]
    public void PollsTheTagsEvery300SecondsAndTheTipsShowTheValues()
    {
        var tags = DataUtility.Instance.sensorInfo.list.Select(item => "\"" + item.sensorTag + "\"");
        // The first poll posts every sensorTag of the list, quoted and in list order, as one Ids
        // array.
        Assert.Equal("{\"Ids\":[" + string.Join(",", tags) + "]}", sensors.LastBody);
        Assert.Equal("GetSensorValueByName = 1250.5", Run("call DataUtility GetSensorValueByName LC_FT01"));
        Assert.Equal("GetSensorValueByName = null", Run("call DataUtility GetSensorValueByName LC_PT01"));
        Run("click 滤池");
        Assert.Contains("Text \"压力 0.25MPa\"", Run("show MeterLayouts"));
        Assert.Contains("1#泵\t1.9\t0 | 2#泵\t2\t1", Run("show MeterLayouts"));
        Assert.Contains("进水流量 1250.5m³/h", Run("show ForthTip"));

        sensors.Set(("LC_FT01", 1300));
        // At frame 8999 the cache still holds 1250.5; only the next frame brings the poll that
        // reads 1300.
        Run("frames 8999");
        Assert.Equal("GetSensorValueByName = 1250.5", Run("call DataUtility GetSensorValueByName LC_FT01"));
        Run("frames 1");
        Assert.Equal("GetSensorValueByName = 1300", Run("call DataUtility GetSensorValueByName LC_FT01"));
    }

    [Fact]
    public void ErrorsLogAndEitherEmptyOrKeepTheCache()
    {
        sensors.Status = 500;
        Run("frames 9000");
        Assert.Contains("HTTP/1.1 500", log.ToString());
        Assert.Equal(1250.5, DataUtility.Instance.GetSensorValueByName("LC_FT01"));

        // With the listener closed the poll cannot connect, and the cache again stays as it was.
        sensors.Dispose();
        Run("frames 9000");
        Assert.Equal(1250.5, DataUtility.Instance.GetSensorValueByName("LC_FT01"));

        using (var failing = new TestSensors())
        {
            failing.Answer = "{\"Code\":3,\"Message\":\"no such tag\",\"Response\":null}";
            // The new listener has taken SENSOR_API, so the restart polls it and gets Code 3; its
            // Message is logged in red and its null Response leaves no readings.
            Player.Start();
            Assert.Contains("<color=red>no such tag</color>", log.ToString());
            Assert.Null(DataUtility.Instance.GetSensorValueByName("LC_FT01"));
        }
    }

    [Fact]
    public void SensorStateRules()
    {
        SensorState State(params string[] tags) => DataUtility.Instance.GetSensorStateByList(tags.ToList());
        // Readings are P1_MALF 1.9, P2_MALF 2, P2_RUN 1, V1_MALF 0 and PT01 none. Alone, 1.9 gives
        // MALF while 2 and no value give NORMAL; as a first tag 1.9 beats a running second, 2 with
        // a second of 1 gives RUN, and a first of 0 or of no value gives STOP.
        Assert.Equal(SensorState.MALF, State("LC_P1_MALF"));
        Assert.Equal(SensorState.NORMAL, State("LC_P2_MALF"));
        Assert.Equal(SensorState.NORMAL, State("LC_PT01"));
        Assert.Equal(SensorState.MALF, State("LC_P1_MALF", "LC_P2_RUN"));
        Assert.Equal(SensorState.RUN, State("LC_P2_MALF", "LC_P2_RUN"));
        Assert.Equal(SensorState.STOP, State("LC_V1_MALF", "LC_PT01"));
        Assert.Equal(SensorState.STOP, State("LC_PT01", "LC_P2_RUN"));
    }
}
