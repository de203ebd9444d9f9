/*
 * Runs the main scene as a user would, through the player's click, toggle, drag, frames and show
 * commands: its state after start, focusing a building from its label, the back and reset buttons,
 * roaming and flying, the pipe and monitor views, day, night and the other scene, and music and
 * quit. Each test starts afresh with three readings from the listener. Flights get 40 frames
 * before the camera is checked against a recorded view.
 */
using System.Linq;
using U3dVideo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestSensors;

/// <summary>
/// The main scene's jobs, run through the player's commands as a user runs them.
/// </summary>
public class MainSceneTests : System.IDisposable
{
    readonly TestSensors sensors = new TestSensors(("LC_FT01", 1250.5), ("LC_PH01", 7.12), ("CDC_FT01", 1180));
    static UIMgr ui => UIMgr.Instance;
    static ModelMgr model => ModelMgr.Instance;
    static SceneCamera sceneCamera => ui.cameraObj.GetComponent<SceneCamera>();

    public MainSceneTests()
    {
        // IndexScene is static and outlives a test, so it is set before every start.
        UIMgrKeHuan.IndexScene = 0;
        Player.Start();
    }

    public void Dispose()
    {
        sensors.Dispose();
    }

    /// <summary>
    /// Converts a world position into the value a tip's anchoredPosition should hold: the screen
    /// point less (960, 540), plus meterTipOffset.
    /// </summary>
    static Vector2 ScreenPoint(Transform target)
    {
        return (Vector2)Camera.main.WorldToScreenPoint(target.position) - new Vector2(960, 540) + ui.meterTipOffset;
    }

    static void AssertAtView(string view)
    {
        // The view's position fields are strings; the camera must lie within 0.01 of them, and its
        // actual position becomes the failure message.
        var data = LitJson.JsonMapper.ToObject<CameraData>(view);
        var position = new Vector3(float.Parse(data.mPositionX), float.Parse(data.mPositionY), float.Parse(data.mPositionZ));
        Assert.True(Vector3.Distance(position, ui.cameraObj.transform.position) < 0.01f, ui.cameraObj.transform.position.ToString());
    }

    [Fact]
    public void MainSceneStartsWithTheBuildingLabels()
    {
        Assert.Equal(11, ui.buildingTipRects.Count);
        Assert.Contains("Text \"滤池\"", Run("show BuildingTips"));
        Assert.True(ui.arrImgMSK.All(mask => mask.gameObject.activeSelf));
    }

    [Fact]
    public void StartBuildsTheTipsAndFliesToTheInitialView()
    {
        // Tip 3 is disabled in both sprite and button, while tip 0 shows as selectable.
        Assert.Equal("tip_disabled", ui.buildingTipRects[3].GetComponent<Image>().sprite.name);
        Assert.False(ui.buildingTipRects[3].GetComponent<Button>().interactable);
        Assert.Equal("tip_selectable", ui.buildingTipRects[0].GetComponent<Image>().sprite.name);
        // The first pipe tip carries its text and sits at its anchor plus offset, but the pipe
        // tips stay hidden until the pipe view.
        var pipeTip = ui.pipeTipParent.GetChild(0);
        Assert.Equal("加巩", pipeTip.Find("Text").GetComponent<Text>().text);
        Assert.Equal(ui.tipTrans[0].transform.position + ui.offset, pipeTip.position);
        Assert.False(ui.pipeTipParent.gameObject.activeSelf);
        // The monitor items reach the video player named in order and placed at their monitors
        // plus monitorTipOffset.
        Assert.Equal(new[] { "监控1", "监控2", "监控3" }, VideoPlayerPC.monitorItems.Select(item => item.name));
        Assert.Equal(model.monitorTrans[2].position + ui.monitorTipOffset, VideoPlayerPC.monitorItems[2].transform.position);
        Assert.Contains("进水流量 1250.5m³/h | 液位 2.3m", Run("show MainLCForthTip"));
        Assert.Contains("出水流量 1180m³/h", Run("show MainCDCForthTip"));
        Assert.True(AudioMgr.Instance.audioSource.isPlaying);
        Run("frames 40");
        AssertAtView(sceneCamera.initCameraPos);
    }

    [Fact]
    public void ClickingALabelFocusesTheBuildingWithItsMeterTips()
    {
        Run("click 滤池");
        Run("frames 40");
        // Focusing building 0 hides the other building, the roof, traffic and scenery, and swaps
        // the main panel for the meter panel and back button.
        Assert.False(Obj("Building1").activeSelf || Obj("Roof").activeInHierarchy || Obj("Traffic").activeSelf || Obj("Scenery").activeSelf);
        Assert.True(Obj("Building0").activeSelf && ui.meterPanel.activeSelf && ui.backBtn.gameObject.activeSelf);
        Assert.False(ui.mainPanel.activeSelf);
        AssertAtView(model.buildings[0].cameraData);
        Assert.Contains("Text \"pH 7.12\"", Run("show MeterLayouts"));
        Assert.Contains("Title \"滤池\"", Run("show ForthTip"));
        Assert.True(ui.tablePanel.gameObject.activeSelf);
        // Each meter tip sits at its own meter, though the forth type item comes first.
        Assert.Equal(ScreenPoint(model.buildings[0].meterItems[1].transform), ui.meterTipRects[0].anchoredPosition);
        // Building tips follow their buildings too, here tip 1 at building 1's position.
        Assert.Equal(ScreenPoint(model.buildings[1].buildingPos), ui.buildingTipRects[1].anchoredPosition);

        Run("click backBtn");
        // After back, the label 配电间 leaves the meter panel hidden and the camera, 40 frames later,
        // at the initial view, yet its layouts are filled.
        Run("click 配电间");
        Run("frames 40");
        Assert.False(ui.meterPanel.activeSelf);
        AssertAtView(sceneCamera.initCameraPos);
        Assert.Contains("流量 100m³/h", Run("show MeterLayouts"));
    }

    [Fact]
    public void BackAndResetReturnToTheMainView()
    {
        Run("click 滤池");
        Run("frames 40");
        Run("click backBtn");
        Run("frames 40");
        Assert.True(Obj("Roof").activeSelf && Obj("Building1").activeSelf && Obj("Traffic").activeSelf && Obj("Scenery").activeSelf);
        AssertAtView(sceneCamera.initCameraPos);
        Assert.False(ui.backBtn.gameObject.activeSelf);
        // flyBtn and then backBtn hand control from the fly rig back to the camera and the Main
        // state.
        Run("click flyBtn");
        Run("click backBtn");
        Assert.True(ui.mainPanel.activeSelf && ui.cameraObj.activeSelf);
        Assert.False(ui.flyObj.activeSelf);
        Assert.Equal(SceneState.Main, ui.currentSceneState);

        // After a drag moves the view, reset flies it back to the initial view.
        Run("drag 3 2");
        Run("click resetBtn");
        Run("frames 40");
        AssertAtView(sceneCamera.initCameraPos);
    }

    [Fact]
    public void RoamAndFlyTurnOnTheirRigs()
    {
        Run("click roamBtn");
        // Opening a roam choice shows the roam panel and item at full scale; picking lvchiRoamBtn
        // shrinks the panel to 0 and turns on its own rig and fpsController only.
        Run("click shileiRoamBtn");
        Run("frames 10");
        Assert.Equal(1, ui.roamSelectPanel.localScale.y);
        Assert.Equal(1, ui.roamItem.localScale.y);
        Run("click lvchiRoamBtn");
        Run("frames 10");
        Assert.Equal(0, ui.roamSelectPanel.localScale.y);
        Assert.True(ui.lvchiAni.activeSelf && ui.fpsController.activeSelf);
        Assert.False(ui.outsideAni.activeSelf || ui.jiayaojianAni.activeSelf || ui.cameraObj.activeSelf || ui.flyObj.activeSelf);
        // Fly then takes over from both fpsController and the camera.
        Run("click flyBtn");
        Assert.True(ui.flyObj.activeSelf);
        Assert.False(ui.fpsController.activeSelf || ui.cameraObj.activeSelf);
    }

    [Fact]
    public void PipeViewShowsThePipesAndItsToggles()
    {
        Run("click pipeBtn");
        Run("frames 40");
        AssertAtView(sceneCamera.gongyiCameraPos);
        Assert.False(Obj("Roof").activeSelf || Obj("Ground").activeSelf || Obj("Scenery").activeSelf || Obj("Traffic").activeSelf || ui.funcArea.activeSelf);
        Assert.True(model.pipeObj.activeSelf && ui.checkBoxPanel.activeSelf && ui.pipeTipParent.gameObject.activeSelf);
        // The first line of show names the toggle with its state.
        Assert.Equal("pipe1Toggle (on)", Run("show pipe1Toggle").Split('\n')[0]);
        // Turning the first two toggles off hides their pipes and qushuiPipeTipObjs[0], while pipe
        // tip 1 stays shown.
        Run("toggle pipe1Toggle off");
        Run("toggle pipe2Toggle off");
        Assert.False(ui.pipeObjs[0].activeSelf || ui.pipeObjs[1].activeSelf || ui.qushuiPipeTipObjs[0].activeSelf);
        Assert.True(ui.pipeTipParent.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void MonitorViewShowsTheItemsAndThePresetGrid()
    {
        Run("click monitorBtn");
        Assert.True(ui.monitorTipParent.gameObject.activeSelf && ui.btnYuShe.gameObject.activeSelf);
        Assert.False(ui.mainPanel.activeSelf);
        // btnYuShe switches the preset grid on and off.
        Run("click btnYuShe");
        Assert.True(ui.MonitorGridVideo.gameObject.activeSelf);
        Run("click btnYuShe");
        Assert.False(ui.MonitorGridVideo.gameObject.activeSelf);
    }

    [Fact]
    public void DayNightAndTheKeHuanSceneSwitchTheLighting()
    {
        Run("toggle nightToggle on");
        Assert.True(Obj("Night").activeSelf && !Obj("Day").activeSelf);
        Run("toggle dayToggle on");
        Assert.True(Obj("Day").activeSelf && !Obj("Night").activeSelf);

        // The toggle loads the other scene, which the host swaps in at the next frame; its Canvas
        // then carries a UIMgrKeHuan.
        Run("toggle kehuanToggle on");
        Run("frames 1");
        Assert.NotNull(Obj("Canvas").GetComponent<UIMgrKeHuan>());
        // In that scene night still switches the lights, and the pair of toggles keeps only night
        // on.
        Run("toggle nightToggle on");
        Run("frames 2");
        Assert.True(Obj("Night").activeSelf && !Obj("Day").activeSelf);
        Assert.True(ui.nightToggle.isOn && !ui.dayToggle.isOn);
    }

    [Fact]
    public void MusicToggleAndQuit()
    {
        // show AudioMgr reports whether the music is paused or playing; btnQuit sets Player.quit.
        Run("toggle musicToggle off");
        Assert.Contains("(music paused)", Run("show AudioMgr"));
        Run("toggle musicToggle on");
        Assert.Contains("(music playing)", Run("show AudioMgr"));
        Run("click btnQuit");
        Assert.True(Player.quit);
    }
}
