/*
 * Runs the main-scene interface. At Start it wires the buttons and toggles, then builds building,
 * pipe and camera tips from ModelMgr data. Each frame it moves the building tips, and the meter
 * tips, onto their world points on screen. Handlers change the shared flags isRoamState,
 * isPipeState and isMonitor and the field currentSceneState, then call RefreshSceneState, which
 * sets panel, camera and Back button visibility from them. InitParameter must run before InitData
 * and Update, because both read buildings and mainCamera. Choosing a building refills the paired
 * lists meterTipRects and meterTipTargets, which Update reads only in the Building state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;
using System.Collections.Generic;
using SWS;
using U3dVideo;

public class UIMgr : Singleton<UIMgr>
{
    public Canvas uiCanvas;

    [Header("相机")]
    public GameObject cameraObj;
    /// <summary>
    /// Both are taken from cameraObj in InitParameter; mainCamera projects every tip to the screen.
    /// </summary>
    SceneCamera sceneCamera;
    Camera mainCamera;

    [Header("UI")]
    public GameObject mainPanel;
    public GameObject funcArea;
    public GameObject objGongsijianjie;
    public GameObject objLvChiChenDianChi;


    public Button backBtn;
    public Button btnBack;
    public Button resetBtn;
    public Button roamBtn;
    public Button flyBtn;
    public Button pipeBtn;
    public Button monitorBtn;

    public Toggle dayToggle;
    public Toggle nightToggle;
    public Toggle kehuanToggle;
    public Toggle musicToggle;

    public ForthTip mainLCForthTip;
    public ForthTip mainCDCForthTip;

    public float aniTime = 0.1f;

    [Header("漫游选择")]
    public RectTransform roamSelectPanel;
    public RectTransform roamItem;
    public Button outSideRoamBtn;
    public Button jiayaojianRoamBtn;
    public Button chendianchiRoamBtn;
    public Button lvchiRoamBtn;
    public Button erjibengfangRoamBtn;
    public Button shileiRoamBtn;
    public PathManager[] roamPaths;

    [Header("漫游和航拍")]
    public splineMove splineMoveScript;
    public GameObject fpsController;
    public GameObject flyObj;
    public Vector3 fpsPos;
    public Vector3 fpsAngle;

    public GameObject outsideAni;
    public GameObject jiayaojianAni;
    public GameObject chendianchiAni;
    public GameObject lvchiAni;
    public GameObject erjibengfangAni;

    [Header("建筑标签")]
    public Transform tipParent;
    public GameObject buildingTipPrefab;
    /// <summary>
    /// InitData appends one rect per building in building order, so UpDataTipPos pairs entry i with
    /// buildings[i].
    /// </summary>
    public List<RectTransform> buildingTipRects;
    /// <summary>
    /// UpdateBuildingTip adds this offset to every tip it places, building tips as well as meter
    /// tips.
    /// </summary>
    public Vector2 meterTipOffset;
    public Sprite[] tipSprites;

    [Header("设备标签")]
    public GameObject meterPanel;
    // 表计标签
    public Transform meterTipLayoutParent;
    public GameObject layoutPrefab;
    /// <summary>
    /// Parallel to meterTipTargets: the rect at index i follows the transform at index i, and
    /// GenerateMerterTip clears and refills both together.
    /// </summary>
    public List<RectTransform> meterTipRects;
    List<Transform> meterTipTargets = new List<Transform>();

    public ForthTip forthTip;
    public TablePanel tablePanel;

    [Header("管线提示标签")]
    public List<PipeTipTrans> tipTrans;
    public Transform pipeTipParent;
    public GameObject pipeTipPrefab;
    /// <summary>
    /// Added once to each pipe tip's world position at creation; pipe tips are not repositioned
    /// afterwards.
    /// </summary>
    public Vector3 offset;

    public GameObject checkBoxPanel;
    public Toggle pipe1Toggle;
    public Toggle pipe2Toggle;
    public Toggle pipe3Toggle;
    public Toggle pipe4Toggle;

    public List<GameObject> pipeObjs;
    /// <summary>
    /// Holds the pipe tips whose text matches the string tested in InitData; the first pipe toggle
    /// shows and hides them with pipe 0.
    /// </summary>
    public List<GameObject> qushuiPipeTipObjs;

    [Header("监控相机")]
    public Transform monitorTipParent;
    public GameObject monitorItemPrefab;
    public Vector3 monitorTipOffset;

    private List<BuildingInfo> buildings;
    /// <summary>
    /// Back decrements this value, so the enum's declared order is the order Back walks through.
    /// </summary>
    public SceneState currentSceneState;
    public bool isRoamState;
    public bool isPipeState;
    public bool isMonitor;

    /// <summary>
    /// Set before GenerateMerterTip runs, which reads it to name the fourth-type tip.
    /// </summary>
    int currentBuildingIndex;

    public void Start()
    {
        Application.targetFrameRate = 30;

        InitParameter();
        InitUIEvent();

        PPPCameraControl.Create(Camera.main, GameObject.Find("Model").transform,
            new Bounds(new Vector3(0, 0, 0), new Vector3(1000, 1000, 800)), distMax: 100f, distMin: 15f, fSensitivity: 1f, bIgnoreOverlayCanvas: false);

        //监控界面
        MonitorGridVideo = transform.Find("MonitorGridVideo").gameObject.addScript("MonitorGridVideo") as MonitorGridVideo;
        MonitorGridVideo.gameObject.SetActive(false);

        //侧边栏
        MonitorInfoPanel = transform.Find("MonitorInfoPanel").gameObject.addScript("MonitorInfoPanel") as MonitorInfoPanel;

        // Runs after InitParameter, since it reads buildings.
        InitData();

        // Mask images are visible only in demo configuration.
        foreach (Image v in arrImgMSK)
        {
            v.gameObject.SetActive(PPPGameConfig.isDemo);
        }
    }

    private void Update()
    {
        // Projection repeats every frame so the tips stay on their targets while the camera moves.
        UpDataTipPos();
    }

    void InitParameter()
    {
        sceneCamera = cameraObj.GetComponent<SceneCamera>();
        mainCamera = cameraObj.GetComponent<Camera>();
        buildings = ModelMgr.Instance.buildings;
    }

    void InitUIEvent()
    {
        resetBtn.onClick.AddListener(() =>
        {
            sceneCamera.ResetCameraPos();
        });

        roamBtn.onClick.AddListener(() =>
        {
            SwitchRoamSelectPanel(true);
        });

        shileiRoamBtn.onClick.AddListener(() =>
        {
            SwitchRoamSelectItem(true);
        });

        flyBtn.onClick.AddListener(OnBtnClick_Fly);
        backBtn.onClick.AddListener(OnBtnClick_Back);
        pipeBtn.onClick.AddListener(OnBtnClick_Pipe);
        monitorBtn.onClick.AddListener(OnBtnClick_Monitor);

        // 漫游选择的事件
        outSideRoamBtn.onClick.AddListener(() =>
        {
            OnBtnClick_Roam(0);
        });
        jiayaojianRoamBtn.onClick.AddListener(() =>
        {
            OnBtnClick_Roam(1);
        });
        chendianchiRoamBtn.onClick.AddListener(() =>
        {
            OnBtnClick_Roam(2);
        });
        lvchiRoamBtn.onClick.AddListener(() =>
        {
            OnBtnClick_Roam(3);
        });
        erjibengfangRoamBtn.onClick.AddListener(() =>
        {
            OnBtnClick_Roam(4);
        });

        // 场景切换的事件
        dayToggle.onValueChanged.AddListener((value) =>
        {
            if (value)
            {
                OnSceneChange(true);    
            }
        });

        nightToggle.onValueChanged.AddListener((value) =>
        {
            if (value)
            {
                OnSceneChange(false);
            }
        });

        // The other scene stores the lighting the user picks in UIMgrKeHuan.IndexScene and reloads
        // MainScene, where the assignments below restore it.
        kehuanToggle.onValueChanged.AddListener((value) =>
        {
            if (value)
            {
                OnLoadScene("MainScene_KeHuan");
            }
        });

        // Toggles 1 to 4 map to pipeObjs indices 0 to 3.
        pipe1Toggle.onValueChanged.AddListener((value) =>
        {
            SwitchPipeObjs(0, value);
        });

        pipe2Toggle.onValueChanged.AddListener((value) =>
        {
            SwitchPipeObjs(1, value);
        });

        pipe3Toggle.onValueChanged.AddListener((value) =>
        {
            SwitchPipeObjs(2, value);
        });

        pipe4Toggle.onValueChanged.AddListener((value) =>
        {
            SwitchPipeObjs(3, value);
        });
        musicToggle.onValueChanged.AddListener((value) =>
        {
            AudioMgr.Instance.SwitchPlayBGMusic(value);
        });
        // Set after the listeners are added, so the lighting chosen in MainScene_KeHuan and the
        // background music are switched on through the same path as a user click.
        dayToggle.isOn = UIMgrKeHuan.IndexScene == 0;
        nightToggle.isOn = UIMgrKeHuan.IndexScene != 0;
        musicToggle.isOn = true;
        //场景按钮
        btnBack.onClick.AddListener(() =>
        {
        });
        btnQuit.onClick.AddListener(() =>
        {
            Application.Quit();
        });
        //预设
        btnYuShe.onClick.AddListener(() =>
        {
            MonitorGridVideo.Instance.onClickYuShe();
        });
    }

    void InitData()
    {
        // Collects one monitor transform per child of the camera node. If that node is missing,
        // monitorTrans is left as it was.
        Transform tsMonitor = ModelMgr.Instance.transform.Find("tlsc_shebei_jiankong");
        if (tsMonitor != null)
        {
            ModelMgr.Instance.monitorTrans.Clear();
            for (int i = 0; i < tsMonitor.childCount; ++i)
            {
                ModelMgr.Instance.monitorTrans.Add(tsMonitor.GetChild(i));
            }
        }

        for (int i = 0; i < buildings.Count; i++)
        {
            var buildingTip = Instantiate(buildingTipPrefab, Vector3.zero, Quaternion.identity, tipParent);
            buildingTip.GetComponentInChildren<Text>().text = buildings[i].buildingName;
            // Selectable buildings get sprite 0 and a click handler; the others get sprite 1 and a
            // non-interactable button.
            buildingTip.GetComponent<Image>().sprite = buildings[i].canSelect ? tipSprites[0] : tipSprites[1];
            buildingTipRects.Add(buildingTip.GetComponent<RectTransform>());

            Button tipBtn = buildingTip.GetComponent<Button>();
            // The copy gives each lambda its own index. The for-loop variable is a single variable
            // shared by all iterations, so capturing i would leave every handler with the final
            // value.
            int index = i;
            if (buildings[i].canSelect)
            {
                tipBtn.onClick.AddListener(() =>
                {
                    SwitchFoucsBuilding(index);
                });
            }
            tipBtn.interactable = buildings[i].canSelect;
        }
        // The template is hidden only after cloning, so the clones keep the active state they were
        // copied with.
        buildingTipPrefab.SetActive(false);

        for (int i = 0; i < tipTrans.Count; i++)
        {
            var pipeTip = Instantiate(pipeTipPrefab, Vector3.zero, Quaternion.identity, pipeTipParent);
            pipeTip.transform.position = tipTrans[i].transform.position + offset;
            pipeTip.transform.Find("Text").GetComponent<Text>().text = tipTrans[i].tipContent;
            if (tipTrans[i].tipContent == "加巩")
            {
                qushuiPipeTipObjs.Add(pipeTip);
            }
        }

        pipeTipPrefab.SetActive(false);

        // The local takes its root from VideoPlayerPC, not from the static field of the same name
        // further down.
        var strVideoUrlRoot = VideoPlayerPC.strMonitorSet;
        var gosVideo = new List<GameObject>();
        for (int i = 0; i < ModelMgr.Instance.monitorTrans.Count; i++)
        {
            var trans = ModelMgr.Instance.monitorTrans[i];
            var item = Instantiate(monitorItemPrefab, Vector3.zero, Quaternion.identity, monitorTipParent);
            item.transform.position = trans.position + monitorTipOffset;
            // Items are named after their camera transforms and passed to VideoPlayerPC in
            // monitorTrans order.
            item.name = trans.name;
            gosVideo.Add(item.gameObject);
        }
        VideoPlayerPC.initData(strVideoUrlRoot, gosVideo);
        monitorItemPrefab.SetActive(false);

        // Fills the two main-screen summary tips from fixed building indices 0 and 6, using the
        // first fourth-type item of each. This needs at least seven buildings.
        for (int i = 0; i < buildings[0].meterItems.Count; i++)
        {
            if (buildings[0].meterItems[i].tipType.Equals(TipType.ForthType))
            {
                mainLCForthTip.RefreshForthTip(buildings[0].buildingName, buildings[0].meterItems[i].tipInfos);
                break;
            }
        }
        for (int i = 0; i < buildings[6].meterItems.Count; i++)
        {
            if (buildings[6].meterItems[i].tipType.Equals(TipType.ForthType))
            {
                mainCDCForthTip.RefreshForthTip(buildings[6].buildingName, buildings[6].meterItems[i].tipInfos);
                break;
            }
        }
    }

    public void SwitchRoamSelectPanel(bool show)
    {
        // Scaling Y to 0 over aniTime flattens the panel without deactivating it.
        roamSelectPanel.DOScaleY(show ? 1 : 0, aniTime);
    }

    public void SwitchRoamSelectItem(bool showItem)
    {
        roamItem.DOScaleY(showItem ? 1 : 0, aniTime);
    }

    void SwitchPipeObjs(int index, bool show)
    {
        // Pipe 0 also carries the matching pipe tips.
        pipeObjs[index].SetActive(show);


        if (index == 0)
        {
            for (int i = 0; i < qushuiPipeTipObjs.Count; i++)
            {
                qushuiPipeTipObjs[i].SetActive(show);
            }
        }
    }

    // 更新所有建筑标签的位置
    void UpDataTipPos()
    {
        // 将所有的建筑标签更新到正确的位置
        for (int i = 0; i < buildingTipRects.Count; i++)
        {
            // Assumes buildingTipRects has no more entries than buildings.
            UpdateBuildingTip(buildings[i].buildingPos, buildingTipRects[i]);
        }

        // 目前有两层的更新：建筑标签和设备标签
        if (currentSceneState.Equals(SceneState.Building))
        {
            for (int i = 0; i < meterTipRects.Count; i++)
            {
                // GenerateMerterTip adds a rect and its meter for the first, second and third tip
                // types alone, so each tip follows its own meter.
                UpdateBuildingTip(meterTipTargets[i], meterTipRects[i]);
            }
        }
    }

    /// <summary>
    /// Projects the target's world position to screen space with mainCamera, then into the canvas's
    /// local space. For an overlay canvas, uiCanvas.worldCamera is null, which the utility accepts.
    /// Adding the offset gives the result. For example, on a 1920×1080 overlay canvas at scale 1
    /// with a centred pivot, screen point (960, 540) maps to (0, 0), and the tip lands at
    /// meterTipOffset. A null target leaves the tip where it was.
    /// </summary>
    void UpdateBuildingTip(Transform buildingPos, RectTransform tipRect)
    {
        if (buildingPos != null)
        {
            // 把建筑物世界坐标转换为屏幕坐标
            Vector2 screenPos = mainCamera.WorldToScreenPoint(buildingPos.position);
            Vector2 uiPos;
            RectTransform canvasRect = uiCanvas.transform as RectTransform;
            // 把屏幕坐标转换为UGUI坐标
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenPos, uiCanvas.worldCamera, out uiPos);
            tipRect.anchoredPosition = uiPos + meterTipOffset;
        }
    }

    /// <summary>
    /// Only the chosen roam's animation object stays active. Roam index 0 then enables the
    /// first-person controller.
    /// </summary>
    void OnBtnClick_Roam(int roamType)
    {
        SwitchRoamSelectPanel(false);
        outsideAni.SetActive(roamType == 0);
        jiayaojianAni.SetActive(roamType == 1);
        chendianchiAni.SetActive(roamType == 2);
        lvchiAni.SetActive(roamType == 3);
        erjibengfangAni.SetActive(roamType == 4);
        SwitchRoamState(0, true);
    }

    void OnBtnClick_Fly()
    {
        // Index 1 enables flyObj in place of the first-person controller.
        SwitchRoamState(1, true);
    }

    void OnBtnClick_Pipe()
    {
        // The scene state is unchanged, so the refresh takes the branch of whatever state is
        // current.
        isPipeState = true;

        RefreshSceneState();
    }

    void OnBtnClick_Monitor()
    {
        isMonitor = true;

        RefreshSceneState();
    }

    /// <summary>
    /// Clears every mode flag, then steps one state back. The clamp catches a step below zero and
    /// restores Main.
    /// </summary>
    void OnBtnClick_Back()
    {
        isRoamState = false;
        isPipeState = false;
        isMonitor = false;
        currentSceneState--;
        if ((int)currentSceneState < 0)
        {
            currentSceneState = SceneState.Main;
        }
        RefreshSceneState();
    }

    void SwitchBuildingLabelInteract(bool canClick)
    {
        for (int i = 0; i < buildingTipRects.Count; i++)
        {
            buildingTipRects[i].GetComponent<Button>().interactable = canClick;
        }
    }

    /// <summary>
    /// In Main, pipe mode moves the camera to its preset and the other modes reset it. The branch
    /// also deselects the building, hides the meter panel, shows the pipe checkboxes and tips only
    /// in pipe mode, and hides funcArea during pipe mode. In Building, pipe tips follow the flag
    /// and the pipe objects are switched off. After the switch, the scene camera is off while
    /// roaming, and the main panel shows only in Main with no roam or monitor. Back appears
    /// whenever any mode is on or the state is not Main.
    /// </summary>
    void RefreshSceneState()
    {
        switch (currentSceneState)
        {
            case SceneState.Main:
                if (isPipeState)
                {
                    sceneCamera.SetCameraPos();
                }
                else
                {
                    sceneCamera.ResetCameraPos();
                }
                ModelMgr.Instance.UnchoosedBuilding();
                meterPanel.SetActive(false);
                checkBoxPanel.SetActive(isPipeState);
                pipeTipParent.gameObject.SetActive(isPipeState);
                ModelMgr.Instance.SwitchPipeState(isPipeState);
                funcArea.SetActive(!isPipeState);
                if (isPipeState)
                {
                    // Setting isOn raises onValueChanged only for toggles that actually change, so
                    // toggles that were already on do not re-run SwitchPipeObjs.
                    pipe1Toggle.isOn = true;
                    pipe2Toggle.isOn = true;
                    pipe3Toggle.isOn = true;
                    pipe4Toggle.isOn = true;
                }
                break;

            case SceneState.Building:
                pipeTipParent.gameObject.SetActive(isPipeState);
                ModelMgr.Instance.SwitchPiepObj(false);
                break;

            case SceneState.Equipment:
                break;
            default:
                break;
        }


        monitorTipParent.gameObject.SetActive(isMonitor);
        cameraObj.SetActive(!isRoamState);
        mainPanel.SetActive(!isRoamState && currentSceneState == SceneState.Main && !isMonitor);
        SwitchBackBtnObj(isRoamState || currentSceneState != SceneState.Main || isPipeState || isMonitor);
        // Leaving roam switches both roam controllers off, whichever path reached this point.
        if (!isRoamState)
        {
            fpsController.SetActive(false);
            flyObj.SetActive(false);
        }

        btnYuShe.gameObject.SetActive(isMonitor);
    }

    void SwitchRoamState(int roamIndex, bool roam)
    {
        // Roaming enables exactly one controller: 0 selects first-person, 1 selects flying.
        if (roam)
        {
            fpsController.SetActive(roamIndex == 0);
            flyObj.SetActive(roamIndex == 1);
        }
        else
        {
            fpsController.SetActive(false);
            flyObj.SetActive(false);
        }
        isRoamState = roam;
        // Roaming and its end always return to the Main state.
        currentSceneState = SceneState.Main;
        RefreshSceneState();
    }

    void SwitchBackBtnObj(bool show)
    {
        backBtn.gameObject.SetActive(show);
    }

    void OnSceneChange(bool day)
    {
        // Day maps to index 0 and night to 1, the same encoding UIMgrKeHuan uses for IndexScene.
        LightingScenarioSwitcher.Instance.SwitchScene(day ? 0 : 1);
    }

    void OnLoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    void SwitchFoucsBuilding(int buildingIndex)
    {
        // Choosing a building leaves pipe mode, so the Building branch of the refresh hides the
        // pipe tips.
        isPipeState = false;
        currentBuildingIndex = buildingIndex;
        ModelMgr.Instance.ChooseBuilding(buildingIndex);
        // Buildings without camera data skip the focus move. The meter panel is shown only from
        // that move's completion callback.
        if (buildings[buildingIndex].cameraData != "")
        {
            sceneCamera.FoucsBuilding(buildings[buildingIndex].cameraData, () =>
            {
                meterPanel.SetActive(true);
            });
        }
        GenerateMerterTip(buildings[buildingIndex].meterItems);
        currentSceneState = SceneState.Building;
        RefreshSceneState();
    }

    /// <summary>
    ///  生成表计标签
    /// </summary>
    /// <param name="meterItems"></param>
    void GenerateMerterTip(List<MeterItem> meterItems)
    {
        // The layout pool grows to match the item count but never shrinks. Every layout is hidden
        // first, then child i is refreshed for item i. For example, with five items and three
        // children, two layouts are added. Items of types First, Forth and Third give rects from
        // children 0 and 2 only. There is one forthTip and one tablePanel, so a later item of
        // either type refreshes over an earlier one.
        meterTipRects.Clear();
        meterTipTargets.Clear();
        int tipCount = meterItems.Count;
        int currentTipCount = meterTipLayoutParent.childCount;
        // 补生成Layout
        if (tipCount > currentTipCount)
        {
            for (int i = 0; i < tipCount - currentTipCount; i++)
            {
                Instantiate(layoutPrefab, Vector3.zero, Quaternion.identity, meterTipLayoutParent);
            }
        }
        for (int i = 0; i < meterTipLayoutParent.childCount; ++i)
        {
            meterTipLayoutParent.GetChild(i).GetComponent<MeterLayout>().SwitchMeterLayout(false);
        }
        forthTip.SwitchTip(false);
        tablePanel.SwitchPanel(false);

        for (int i = 0; i < tipCount; i++)
        {
            switch (meterItems[i].tipType)
            {
                // 直接使用
                case TipType.FirstType:
                case TipType.SecondType:
                case TipType.ThirdType:
                    meterTipLayoutParent.GetChild(i).GetComponent<MeterLayout>().RefreshMeterLayout(meterItems[i]);
                    meterTipRects.Add(meterTipLayoutParent.GetChild(i).GetComponent<RectTransform>());
                    meterTipTargets.Add(meterItems[i].transform);
                    break;
                case TipType.ForthType:
                    forthTip.RefreshForthTip(buildings[currentBuildingIndex].buildingName, meterItems[i].tipInfos);
                    break;
                case TipType.TableType:
                    tablePanel.RefreshTablePanel(meterItems[i]);
                    break;
            }
        }
    }

    // 监控部分

    public static Dictionary<string, CMD_VIDEO> dicMonitorID = new Dictionary<string, CMD_VIDEO>();
    //视频的根URL
    public static string strVideoUrlRoot = "video.example:9020";
    //监控视频数据
    public class CMD_VIDEO
    {
        public string strUUID = "";
        public string strDescription = "";
        public string strIP = "";
    }

    //视频控件
    public Button btnQuit;//退出游戏
    public Image imgError;//错误

    public Button btnDownload;

    // 监控视频
    public MonitorGridVideo MonitorGridVideo;

    // 监控侧边栏
    public MonitorInfoPanel MonitorInfoPanel;

    // 预设
    public Button btnYuShe;
    public Image[] arrImgMSK;
}
