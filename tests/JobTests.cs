/*
 * Drives the main scene's remaining jobs through the player's call command: the camera's recorded
 * views, flights, pan, zoom and override, the cars generated on each path, the equipment panel,
 * the door, the counter, the roofs, and the GB2312 lookup. Each test starts the player with a
 * listener that answers Code 0 and an empty list of readings.
 */
using System.Linq;
using SWS;
using UnityEngine;
using Xunit;
using static TestSensors;

/// <summary>
/// The remaining jobs of the main scene, run through the player's `call` as an inspector button or
/// an event wired in the scene calls them.
/// </summary>
public class JobTests : System.IDisposable
{
    readonly TestSensors sensors = new TestSensors();

    public JobTests()
    {
        Player.Start();
    }

    public void Dispose()
    {
        sensors.Dispose();
    }

    /// <summary>
    /// The call answers "RecordData = " followed by JSON; the prefix is cut off so the view can be
    /// fed back to MoveByData or parsed.
    /// </summary>
    static string RecordView()
    {
        return Run("call MainCamera RecordData").Substring("RecordData = ".Length);
    }

    /// <summary>
    /// CameraData holds its fields as strings, which is why the distances below are compared as
    /// text.
    /// </summary>
    static CameraData Record()
    {
        return LitJson.JsonMapper.ToObject<CameraData>(RecordView());
    }

    [Fact]
    public void CameraViewsFlyBackAndKeepTheirLimits()
    {
        var camera = Obj("MainCamera").GetComponent<SceneCamera>();
        Run("frames 40");
        string view = RecordView();
        Run("call MainCamera FoucsMeter 0");
        Run("frames 2");
        Run("call MainCamera MoveByData " + view);
        // While the flight back runs, user control stays off; after 40 frames it is on again and
        // the view matches the recorded one.
        Assert.False(camera.allowCtrl);
        Run("frames 40");
        Assert.True(camera.allowCtrl);
        CameraData back = Record();
        Assert.Equal(("90", "0", "0", "0"), (back.distance, back.mPositionX, back.TPositionZ, back.mX));
        Assert.True(Vector3.Distance(new Vector3(0, 51.62f, -73.72f), camera.transform.position) < 0.01f);
        // A pan, recorded and then restored, comes back to the panned spot.
        EngineHost.Mouse(3, 0, 0);
        // Runs the private MouseDragMove once through reflection, with the mouse input just set.
        typeof(CameraBase).GetMethod("MouseDragMove", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(camera, null);
        Vector3 panned = camera.transform.position;
        Run("call MainCamera MoveByData " + RecordView());
        Run("frames 40");
        Assert.True(Vector3.Distance(panned, camera.transform.position) < 0.01f, camera.transform.position.ToString());

        Run("call MainCamera FoucsMeter 1");
        Run("frames 40");
        // Focusing meter 1 leaves control off after its flight, unlike the flight back to a
        // recorded view.
        Assert.False(camera.allowCtrl);
        Assert.Equal("20", Record().distance);

        Run("call MainCamera RefreshDistance 0.5");
        // RefreshDistance 0.5 gives a distance of 307.5; a zoom with the input set by Mouse(0, 0,
        // 100) then gives 15.
        Assert.Equal("307.5", Record().distance);
        EngineHost.Mouse(0, 0, 100);
        camera.MouseZoom();
        Assert.Equal("15", Record().distance);

        camera.transform.position = new Vector3(0, 0, -700);
        camera.transform.rotation = Quaternion.identity;
        // The camera at z -700 faces +z under the identity rotation; OverrideData places the
        // target at z -100, so the distance is -100 - (-700) = 600.
        Run("call MainCamera OverrideData");
        Assert.Equal(new Vector3(0, 0, -100), camera.targetPoint.position);
        Assert.Equal("600", Record().distance);
    }

    [Fact]
    public void TrafficIsGeneratedAnewOnEachPath()
    {
        Run("call Traffic GenerateCarAni");
        Run("call Traffic GenerateCarAni");
        Transform cars = Obj("Traffic").transform;
        // After two calls there are still six children, one named Car and five cars named by path
        // and index, so the second call does not add to the first.
        Assert.Equal(6, cars.childCount);
        Assert.Equal("Car", cars.GetChild(0).name);
        Assert.Equal(new[] { "Path0_0", "Path0_1", "Path0_2", "Path1_0", "Path1_1" }, Enumerable.Range(1, 5).Select(i => cars.GetChild(i).name));
        // The last car, Path1_1, is active with exactly one body shown, runs Path1 in reverse at
        // speed 20, and starts at a point from 0 to 3.
        var car = cars.GetChild(5).GetComponent<CarItem>();
        Assert.True(car.gameObject.activeSelf);
        Assert.Single(car.carTypeArr, body => body.activeSelf);
        Assert.Equal((Obj("Path1").GetComponent<PathManager>(), true, 20f), (car.spline.pathContainer, car.spline.reverse, car.spline.speed));
        Assert.InRange(car.spline.startPoint, 0, 3);
    }

    [Fact]
    public void PanelDoorCounterAndRoofs()
    {
        Run("call EquipmentPanel SwitchEquipmentInfo 1 1#泵 true");
        // The show output nests children by two spaces and quotes a Text's content.
        Assert.Equal("EquipmentPanel\n  EquipmentInfo\n    Title \"1#泵\"\n    InfoPanel1", Run("show EquipmentPanel"));
        Run("call EquipmentPanel ResetPanel");
        Assert.Equal("EquipmentPanel", Run("show EquipmentPanel"));
        Run("call EquipmentPanel SwitchFoucsBuilding true");
        Assert.Equal("EquipmentPanel\n  BackMain", Run("show EquipmentPanel"));

        Run("call Door SwitchDoorAni true");
        Run("frames 30");
        // After 30 frames the door stands turned 225 degrees about z; closing brings it back to no
        // rotation, which show leaves out.
        Assert.Equal("Door turned (0.0, 0.0, 225.0)", Run("show Door"));
        Run("call Door SwitchDoorAni false");
        Run("frames 30");
        Assert.Equal("Door", Run("show Door"));

        Assert.Equal("Counter \"12580.0\"", Run("show Counter"));
        Run("frames 105");
        // From 12580.0 the counter rises within 105 frames to between 12581.5 and 12585.5.
        float number = float.Parse(Obj("Counter").GetComponent<TextMesh>().text);
        Assert.InRange(number, 12581.5f, 12585.5f);

        Run("call Model SwichBuildingsRoof false");
        Assert.DoesNotContain(EngineHost.All(), go => go.name == "Roof" && go.activeSelf);
        Run("call Model SwichBuildingsRoof true");
        Assert.All(EngineHost.All().Where(go => go.name == "Roof"), roof => Assert.True(roof.activeSelf));
    }

    [Fact]
    public void Gb2312CodesGiveTheirCharacters()
    {
        // A mapped two-byte code yields its character, an unmapped one returns false, and a
        // three-byte array throws rather than returning false.
        Assert.True(Gb2312toUnicodeDictinary.TryGetChar(new byte[] { 0xB0, 0xA1 }, out char c));
        Assert.Equal('啊', c);
        Assert.False(Gb2312toUnicodeDictinary.TryGetChar(new byte[] { 0xD7, 0xFA }, out c));
        Assert.Throws<System.ArgumentOutOfRangeException>(() => Gb2312toUnicodeDictinary.TryGetChar(new byte[3], out c));
    }
}
