// The objects of MainScene and MainScene_KeHuan, built in code as the scenes hand them to the scripts:
// every field is set here, before any Awake. Models and art are empty placeholder objects.
using System;
using System.Collections.Generic;
using System.Linq;
using SWS;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Used by MainScene as the sensor address when the SENSOR_API environment variable is unset.
    /// </summary>
    public const string DefaultSensorApi = "http://127.0.0.1:27688/hd/sensor/realtime.json";
    /// <summary>
    /// Positions matter. Index 0 and index 6 get their own meter sets, index 3 is not selectable,
    /// and index 10 has no camera view.
    /// </summary>
    static readonly string[] buildingNames = { "滤池", "加药间", "二级泵房", "综合楼", "脱水机房", "清水池", "沉淀池", "污泥池", "输送机", "门卫", "配电间" };

    /// <summary>
    /// Called from Player's static constructor. Each scene name maps to the builder that
    /// EngineHost.LoadScene is given.
    /// </summary>
    public static void Register()
    {
        EngineHost.scenes["MainScene"] = MainScene;
        EngineHost.scenes["MainScene_KeHuan"] = KeHuanScene;
    }

    static GameObject Go(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        // worldPositionStays is false, so the child keeps a zero local position under its parent;
        // a null parent makes a root object.
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Hidden(string name, Transform parent)
    {
        var go = Go(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// A UI object with the component T and, where text is given, a child "Text" showing it.
    /// </summary>
    static T Ui<T>(string name, Transform parent, string text = null) where T : Component
    {
        var go = Go(name, parent, typeof(RectTransform), typeof(T));
        if (text != null)
        {
            // The label is a child named "Text", the first Text that Player.Find checks when
            // matching a Selectable by its label.
            Go("Text", go.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>().text = text;
        }
        return go.GetComponent<T>();
    }

    /// <summary>
    /// A view in the form that CameraBase.RecordData writes: the camera looks at the target from
    /// pitch and yaw at that distance.
    /// </summary>
    public static string View(Vector3 target, float pitch, float yaw, float distance)
    {
        // The camera sits distance back along the view ray after turning by pitch and yaw. For
        // View(zero, 35, 0, 90), rotating (0, 0, -90) by 35 degrees about x gives the position (0,
        // 51.6, -73.7): above and behind, looking down.
        Vector3 position = target + Quaternion.Euler(pitch, yaw, 0) * new Vector3(0, 0, -distance);
        Func<float, string> s = f => f.ToString();
        // Pitch and yaw are each written twice, once as mY/mX and again as the rotation fields,
        // with rotation z fixed at 0.
        return LitJson.JsonMapper.ToJson(new CameraData
        {
            mX = s(yaw), mY = s(pitch), distance = s(distance),
            mRotationX = s(pitch), mRotationY = s(yaw), mRotationZ = "0",
            mPositionX = s(position.x), mPositionY = s(position.y), mPositionZ = s(position.z),
            TPositionX = s(target.x), TPositionY = s(target.y), TPositionZ = s(target.z),
        });
    }

    static TipInfo Info(string tag, string name, string number, string unit)
    {
        return new TipInfo { meterTagname = tag, meterName = name, number = number, unit = unit };
    }

    static MeterItem Meter(Transform building, TipType type, params TipInfo[] infos)
    {
        var item = Go(type.ToString(), building, typeof(MeterItem)).GetComponent<MeterItem>();
        // The count includes the building's Roof and Ground and this new item. So the first meter
        // gets 3 * 4 - 12 = 0, the next 4, then 8: a row 4 apart, 6 up.
        item.transform.localPosition = new Vector3(item.transform.parent.childCount * 4 - 12, 6, 0);
        item.tipType = type;
        item.tipInfos = infos.ToList();
        // Starts empty so that Table can append rows, and so that the sensor list reads an empty
        // list rather than null for plain meters.
        item.tableInfos = new List<TableInfo>();
        return item;
    }

    static MeterItem Table(Transform building, TipType type, string prefix)
    {
        MeterItem item = Meter(building, type);
        // Three headings: the name column plus two tag columns. units holds one unit per tag
        // column, both blank.
        item.entrys = new List<string> { "水泵", "故障", "运行" };
        item.units = new List<string> { "", "" };
        for (int i = 1; i <= 2; i++)
        {
            // Two pump rows. With prefix "LC_P", row 1 reads tags LC_P1_MALF and LC_P1_RUN,
            // showing "0" until live values exist.
            item.tableInfos.Add(new TableInfo { meterName = i + "#泵", tagNames = new List<string> { prefix + i + "_MALF", prefix + i + "_RUN" }, values = new List<string> { "0", "0" } });
        }
        return item;
    }

    static void MainScene()
    {
        var dataUtility = Go("DataUtility", null, typeof(DataUtility)).GetComponent<DataUtility>();
        // The SENSOR_API environment variable overrides DefaultSensorApi.
        dataUtility.realTimeAPI = Environment.GetEnvironmentVariable("SENSOR_API") ?? DefaultSensorApi;

        // 相机
        var cameraObj = Go("MainCamera", null, typeof(Camera), typeof(SceneCamera));
        var sceneCamera = cameraObj.GetComponent<SceneCamera>();
        // The camera target is a separate root object at the origin, which the views below look
        // at.
        sceneCamera.targetPoint = Go("CameraTarget", null).transform;
        sceneCamera.minDistance = 15;
        sceneCamera.maxDistance = 600;
        sceneCamera.initCameraPos = View(Vector3.zero, 35, 0, 90);
        sceneCamera.gongyiCameraPos = View(Vector3.zero, 60, 30, 80);
        sceneCamera.meterCameraPosArr = new[] { View(new Vector3(-60, 0, -40), 30, 45, 20), View(new Vector3(20, 0, 0), 30, -45, 20) };
        // A starting placement only; the stored views are strings kept on SceneCamera.
        cameraObj.transform.position = new Vector3(0, 60, -80);

        // 模型
        var modelMgr = Go("Model", null, typeof(ModelMgr)).GetComponent<ModelMgr>();
        Transform model = modelMgr.transform;
        modelMgr.otherSceneObj = Go("Scenery", model);
        // Pipes start hidden, so the pipe groups and tips under it are hidden too.
        modelMgr.pipeObj = Hidden("Pipes", model);
        modelMgr.monitorTrans = new List<Transform>();
        modelMgr.buildings = new List<BuildingInfo>();
        for (int i = 0; i < buildingNames.Length; i++)
        {
            Transform building = Go("Building" + i, model).transform;
            // A grid four wide, 40 apart, with rows at z -40, 0 and 40. Building 5, for example,
            // lands at (1 * 40 - 60, 0, 1 * 40 - 40) = (-20, 0, 0).
            building.position = new Vector3(i % 4 * 40 - 60, 0, i / 4 * 40 - 40);
            modelMgr.buildings.Add(new BuildingInfo
            {
                buildingName = buildingNames[i],
                cameraData = i == 10 ? "" : View(building.position, 40, 30, 30),
                buildingPos = building,
                roof = new List<GameObject> { Go("Roof", building) },
                ground = Go("Ground", building),
                meterItems = new List<MeterItem>(),
                canSelect = i != 3,
            });
        }
        List<MeterItem> lc = modelMgr.buildings[0].meterItems, cdc = modelMgr.buildings[6].meterItems;
        Transform lcPos = modelMgr.buildings[0].buildingPos, cdcPos = modelMgr.buildings[6].buildingPos;
        // Building 0 gets five items, one of each TipType; building 6 gets the two below.
        lc.Add(Meter(lcPos, TipType.ForthType, Info("LC_FT01", "进水流量", "1200", "m³/h"), Info("LC_LT01", "液位", "2.3", "m")));
        lc.Add(Meter(lcPos, TipType.FirstType, Info("LC_PH01", "pH", "7.0", ""), Info("LC_NTU01", "浊度", "0.5", "NTU"), Info("LC_CL01", "余氯", "0.3", "mg/L")));
        lc.Add(Meter(lcPos, TipType.SecondType, Info("LC_PT01", "压力", "0.25", "MPa")));
        lc.Add(Table(lcPos, TipType.ThirdType, "LC_P"));
        lc.Add(Table(lcPos, TipType.TableType, "LC_V"));
        cdc.Add(Meter(cdcPos, TipType.ForthType, Info("CDC_FT01", "出水流量", "1150", "m³/h"), Info("CDC_NTU01", "出水浊度", "1.2", "NTU")));
        cdc.Add(Meter(cdcPos, TipType.SecondType, Info("CDC_LT01", "泥位", "0.8", "m")));
        // Starting at 1 skips building 0, and 6 is skipped as it already has meters. Each of the
        // other nine gets one SecondType flow meter tagged "B<i>_FT01".
        for (int i = 1; i < buildingNames.Length; i++)
        {
            if (i != 6)
            {
                modelMgr.buildings[i].meterItems.Add(Meter(modelMgr.buildings[i].buildingPos, TipType.SecondType, Info("B" + i + "_FT01", "流量", "100", "m³/h")));
            }
        }
        Transform monitors = Go("tlsc_shebei_jiankong", model).transform;
        for (int i = 1; i <= 3; i++)
        {
            // Three monitor points in a row at x -20, 0 and 20, 8 up. They are children of Model,
            // not of the hidden Pipes.
            Go("监控" + i, monitors).transform.position = new Vector3(i * 20 - 40, 8, -60);
        }
        var pipeGroups = new List<GameObject>();
        var tipTrans = new List<PipeTipTrans>();
        string[] pipeTips = { "加巩", "进水", "出水", "排泥" };
        for (int i = 0; i < 4; i++)
        {
            pipeGroups.Add(Go("PipeGroup" + i, modelMgr.pipeObj.transform));
            var tip = Go("PipeTip" + i, pipeGroups[i].transform, typeof(PipeTipTrans)).GetComponent<PipeTipTrans>();
            // Pipe tips sit at x -30, -10, 10 and 30. tipContent takes the label at the same
            // index.
            tip.transform.position = new Vector3(i * 20 - 30, 2, 0);
            tip.tipContent = pipeTips[i];
            tipTrans.Add(tip);
        }

        // 传感器：the tags that the meter items use
        dataUtility.sensorInfo = new SensorScriptableObject
        {
            list = modelMgr.buildings.SelectMany(b => b.meterItems)
                .SelectMany(m => m.tipInfos.Select(t => t.meterTagname).Concat(m.tableInfos.SelectMany(t => t.tagNames)))
                .Select(tag => new SensorItem { sensorName = tag, sensorTag = tag }).ToList(),
        };

        // 光照和车流
        var lighting = Go("Lighting", null, typeof(LightingScenarioSwitcher)).GetComponent<LightingScenarioSwitcher>();
        // Index 0 (day) starts shown and index 1 (night) hidden, matching the order SwitchScene
        // expects.
        lighting.scenarioObjs = new[] { Go("Day", lighting.transform), Hidden("Night", lighting.transform) };
        var cars = Go("Traffic", lighting.transform, typeof(CarAniMgr)).GetComponent<CarAniMgr>();
        lighting.carAniObj = cars.gameObject;
        cars.carParent = cars.transform;
        cars.carPrefab = Hidden("Car", cars.carParent);
        var carItem = cars.carPrefab.AddComponent<CarItem>();
        carItem.spline = cars.carPrefab.AddComponent<splineMove>();
        // The car template and its three type variants are all inactive from the start.
        carItem.carTypeArr = new[] { Hidden("Car_Bus", carItem.transform), Hidden("Car_Truck", carItem.transform), Hidden("Car_Sedan", carItem.transform) };
        cars.paths = new List<PathManager>();
        for (int i = 0; i < 2; i++)
        {
            // Paths are children of Lighting, not of Traffic, so hiding the car object leaves them
            // in place. Their five waypoints all sit at the path's origin.
            var path = Go("Path" + i, lighting.transform, typeof(PathManager)).GetComponent<PathManager>();
            path.waypoints = Enumerable.Range(0, 5).Select(j => Go("Waypoint" + j, path.transform).transform).ToArray();
            cars.paths.Add(path);
        }
        // Both arrays are two long, one entry per path in cars.paths by index.
        cars.perCount = new[] { 3, 2 };
        cars.reverseArr = new[] { false, true };

        var audio = Go("AudioMgr", null, typeof(AudioMgr), typeof(AudioSource));
        // The AudioSource is on the same object, and Player.Show reports it as music playing or
        // paused.
        audio.GetComponent<AudioMgr>().audioSource = audio.GetComponent<AudioSource>();

        // 设备面板、门、计数牌、设备状态
        var equipment = Go("EquipmentPanel", null, typeof(EquipmentPanel)).GetComponent<EquipmentPanel>();
        equipment.backMain = Go("BackMain", equipment.transform);
        equipment.equipmentPanel = Go("EquipmentInfo", equipment.transform);
        equipment.titleText = Ui<Text>("Title", equipment.equipmentPanel.transform);
        equipment.infoPanels = Enumerable.Range(0, 3).Select(i => Go("InfoPanel" + i, equipment.equipmentPanel.transform)).ToList();
        Go("Door", null, typeof(OpenDoor));
        // The TextMesh on the same object is what Player.Show prints in quotes for the counter.
        Go("Counter", null, typeof(TextMesh), typeof(NumberAutoChange)).GetComponent<NumberAutoChange>().defaultNumber = 12580;
        // LC_PT01 is building 0's pressure meter tag, so it is also in the sensor list above.
        Go("DeviceState", null, typeof(DeviceState)).GetComponent<DeviceState>().sensorName = "LC_PT01";

        MainUi(cameraObj, tipTrans, pipeGroups);
    }

    static void MainUi(GameObject cameraObj, List<PipeTipTrans> tipTrans, List<GameObject> pipeGroups)
    {
        var canvas = Go("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(UIMgr));
        var ui = canvas.GetComponent<UIMgr>();
        // Templates go under a hidden holder on the canvas, so they never show and Player.Show
        // skips them.
        Transform c = canvas.transform, prefabs = Hidden("Prefabs", c).transform;
        ui.uiCanvas = canvas.GetComponent<Canvas>();
        ui.cameraObj = cameraObj;
        ui.mainPanel = Go("MainPanel", c, typeof(RectTransform));
        ui.funcArea = Go("FuncArea", c, typeof(RectTransform));
        ui.objGongsijianjie = Go("Gongsijianjie", ui.mainPanel.transform);
        ui.objLvChiChenDianChi = Go("LvChiChenDianChi", ui.mainPanel.transform);
        ui.roamSelectPanel = Ui<RectTransform>("RoamSelectPanel", c);
        ui.roamItem = Ui<RectTransform>("RoamItem", ui.roamSelectPanel);
        // Both roam panels start squashed to y scale 0.
        ui.roamSelectPanel.localScale = ui.roamItem.localScale = new Vector3(1, 0, 1);

        // 按钮和开关，named after their fields; then moved to their panels
        var group = Go("SceneToggleGroup", c, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        // Every public UIMgr field whose type is a Selectable gets an object of that exact type,
        // named after the field and labelled with it, placed in FuncArea. Player's click and
        // toggle commands can then name them by field.
        foreach (var field in typeof(UIMgr).GetFields().Where(f => typeof(Selectable).IsAssignableFrom(f.FieldType)))
        {
            var selectable = (Selectable)Go(field.Name, ui.funcArea.transform, typeof(RectTransform), field.FieldType).GetComponent(field.FieldType);
            Go("Text", selectable.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>().text = field.Name;
            field.SetValue(ui, selectable);
        }
        // One group, so turning one of the three on turns the others off. Day starts on.
        ui.dayToggle.group = ui.nightToggle.group = ui.kehuanToggle.group = group;
        ui.dayToggle.isOn = true;
        // Back and YuShe leave FuncArea for the canvas root and start hidden.
        ui.backBtn.transform.SetParent(c, false);
        ui.backBtn.gameObject.SetActive(false);
        ui.btnYuShe.transform.SetParent(c, false);
        ui.btnYuShe.gameObject.SetActive(false);
        foreach (var button in new[] { ui.outSideRoamBtn, ui.shileiRoamBtn })
        {
            button.transform.SetParent(ui.roamSelectPanel, false);
        }
        foreach (var button in new[] { ui.jiayaojianRoamBtn, ui.chendianchiRoamBtn, ui.lvchiRoamBtn, ui.erjibengfangRoamBtn })
        {
            button.transform.SetParent(ui.roamItem, false);
        }
        ui.checkBoxPanel = Hidden("CheckBoxPanel", c);
        // The four pipe toggles sit under the hidden checkbox panel and all start on.
        foreach (var toggle in new[] { ui.pipe1Toggle, ui.pipe2Toggle, ui.pipe3Toggle, ui.pipe4Toggle })
        {
            toggle.transform.SetParent(ui.checkBoxPanel.transform, false);
            toggle.isOn = true;
        }

        // Two building summary tags on the main panel, separate from the forthTip made under the
        // meter panel.
        ui.mainLCForthTip = Forth("MainLCForthTip", ui.mainPanel.transform);
        ui.mainCDCForthTip = Forth("MainCDCForthTip", ui.mainPanel.transform);

        // 漫游和航拍
        ui.fpsController = Hidden("FPSController", null);
        // Roaming and flight objects are hidden root objects.
        ui.flyObj = Hidden("FlyObj", null);
        ui.outsideAni = Hidden("OutsideAni", null);
        ui.jiayaojianAni = Hidden("JiayaojianAni", null);
        ui.chendianchiAni = Hidden("ChendianchiAni", null);
        ui.lvchiAni = Hidden("LvchiAni", null);
        ui.erjibengfangAni = Hidden("ErjibengfangAni", null);

        // 建筑标签
        ui.tipParent = Go("BuildingTips", c, typeof(RectTransform)).transform;
        // An empty text still gives the tag a Text child. The added Button is what makes
        // Player.Show list it as a button.
        ui.buildingTipPrefab = Ui<Image>("BuildingTip", prefabs, "").gameObject;
        ui.buildingTipPrefab.AddComponent<Button>();
        ui.buildingTipRects = new List<RectTransform>();
        ui.meterTipOffset = new Vector2(0, 40);
        // Sprites are only named; Player.Show prints those names in brackets.
        ui.tipSprites = new[] { new Sprite { name = "tip_selectable" }, new Sprite { name = "tip_disabled" } };

        // 设备标签
        ui.meterPanel = Hidden("MeterPanel", c);
        ui.meterTipLayoutParent = Go("MeterLayouts", ui.meterPanel.transform, typeof(RectTransform)).transform;
        var layout = Ui<MeterLayout>("MeterLayout", prefabs);
        // The layout template holds three first-type tips and one each of the second and third
        // types.
        layout.firstMeterTips = Enumerable.Range(0, 3).Select(i => Tip("FirstMeterTip" + i, layout.transform)).ToList();
        layout.secondMeterTip = Tip("SecondMeterTip", layout.transform);
        layout.thirdMeterTip = Tip("ThirdMeterTip", layout.transform);
        ui.layoutPrefab = layout.gameObject;
        ui.meterTipRects = new List<RectTransform>();
        ui.forthTip = Forth("ForthTip", ui.meterPanel.transform);
        ui.tablePanel = Ui<TablePanel>("TablePanel", ui.meterPanel.transform);
        ui.tablePanel.contentText = Ui<Text>("Text", ui.tablePanel.transform);

        // 管线提示标签
        ui.tipTrans = tipTrans;
        ui.pipeTipParent = Hidden("PipeTips", c).transform;
        ui.pipeTipPrefab = Ui<RectTransform>("PipeTip", prefabs, "").gameObject;
        ui.offset = new Vector3(0, 5, 0);
        ui.pipeObjs = pipeGroups;
        ui.qushuiPipeTipObjs = new List<GameObject>();

        // 监控
        ui.monitorTipParent = Hidden("MonitorTips", c).transform;
        ui.monitorItemPrefab = Ui<Button>("MonitorItem", prefabs).gameObject;
        ui.monitorTipOffset = new Vector3(0, 3, 0);
        Go("MonitorGridVideo", c, typeof(RectTransform));
        Go("MonitorInfoPanel", c, typeof(RectTransform));
        ui.imgError = Ui<Image>("ImgError", prefabs);
        ui.arrImgMSK = new[] { Ui<Image>("MaskTop", c), Ui<Image>("MaskBottom", c) };
        // Both masks start hidden.
        foreach (var mask in ui.arrImgMSK)
        {
            mask.gameObject.SetActive(false);
        }
    }

    static MeterTip Tip(string name, Transform parent)
    {
        var tip = Ui<MeterTip>(name, parent);
        // The tip's text is a child named "Text" that holds only the content.
        tip.contentText = Ui<Text>("Text", tip.transform);
        return tip;
    }

    /// <summary>
    /// A summary tag with a "Title" child and a "Text" child, the two fields ForthTip writes.
    /// </summary>
    static ForthTip Forth(string name, Transform parent)
    {
        var tip = Ui<ForthTip>(name, parent);
        tip.titleText = Ui<Text>("Title", tip.transform);
        tip.contentText = Ui<Text>("Text", tip.transform);
        return tip;
    }

    /// <summary>
    /// A smaller scene: an empty Model, a camera, and a canvas with three grouped toggles, of which
    /// keHuan starts on. Each toggle's label equals its name.
    /// </summary>
    static void KeHuanScene()
    {
        Go("Model", null);
        Go("MainCamera", null, typeof(Camera)).transform.position = new Vector3(0, 60, -60);
        var canvas = Go("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(UIMgrKeHuan));
        var ui = canvas.GetComponent<UIMgrKeHuan>();
        var group = canvas.AddComponent<ToggleGroup>();
        ui.dayToggle = Ui<Toggle>("dayToggle", canvas.transform, "dayToggle");
        ui.nightToggle = Ui<Toggle>("nightToggle", canvas.transform, "nightToggle");
        ui.keHuanToggle = Ui<Toggle>("keHuanToggle", canvas.transform, "keHuanToggle");
        ui.dayToggle.group = ui.nightToggle.group = ui.keHuanToggle.group = group;
        ui.keHuanToggle.isOn = true;
    }
}
