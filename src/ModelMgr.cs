/*
 * Switches the scene between the overview, a single selected building and a pipe view by toggling
 * the GameObjects listed in buildings. ChooseBuilding hides every other building and the chosen
 * one's roofs. UnchoosedBuilding restores roofs, buildings and the surrounding scene.
 * SwitchPipeState hides roofs and grounds to reveal pipeObj. The selection and pipe-view paths
 * also toggle otherSceneObj and pass the car-animation state to
 * LightingScenarioSwitcher.SwitchCarAni.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModelMgr : Singleton<ModelMgr>
{
    public GameObject otherSceneObj;
    public List<BuildingInfo> buildings;
    public GameObject pipeObj;

    [Header("监控物体")]
    public List<Transform> monitorTrans;

    /// <summary>
    /// 选中某一栋房子
    /// </summary>
    /// <param name="buildingIndex"></param>
    public void ChooseBuilding(int buildingIndex)
    {
        LightingScenarioSwitcher.Instance.SwitchCarAni(false);
        otherSceneObj.SetActive(false);

        // All buildings are hidden first and only the chosen one is shown again, so buildingIndex
        // must be a valid index.
        for (int i = 0; i < buildings.Count; i++)
        {
            buildings[i].buildingPos.gameObject.SetActive(false);
        }
        for (int i = 0; i < buildings[buildingIndex].roof.Count; i++)
        {
            buildings[buildingIndex].roof[i].SetActive(false);
        }
        buildings[buildingIndex].buildingPos.gameObject.SetActive(true);
    }

    public void UnchoosedBuilding()
    {
        otherSceneObj.SetActive(true);
        LightingScenarioSwitcher.Instance.SwitchCarAni(true);
        for (int i = 0; i < buildings.Count; i++)
        {
            // Buildings with a null roof list are skipped here.
            if (buildings[i].roof != null)
            {
                for (int j = 0; j < buildings[i].roof.Count; j++)
                {
                    buildings[i].roof[j].SetActive(true);
                }
            }
            buildings[i].buildingPos.gameObject.SetActive(true);
        }
    }

    public void SwitchPipeState(bool show)
    {
        for (int i = 0; i < buildings.Count; i++)
        {
            for (int j = 0; j < buildings[i].roof.Count; j++)
            {
                // Roofs and ground take the inverse of show, so the pipe view exposes what lies
                // beneath them.
                buildings[i].roof[j].SetActive(!show);
            }
            buildings[i].ground.SetActive(!show);
        }

        //防止推出输送机时被显示导致每次推出输送机脚下都要新添加一个花瓣车
        buildings[8].buildingPos.gameObject.SetActive(true);
        //防止推出输送机时被显示导致其他脚下显示
        buildings[10].buildingPos.gameObject.SetActive(true);

        pipeObj.SetActive(show);
        otherSceneObj.SetActive(!show);
        LightingScenarioSwitcher.Instance.SwitchCarAni(!show);

    }
    /// <summary>
    /// 不加载子物体其他管道，只显示脚下属于主管道的管道
    /// </summary>
    /// <param name="show"></param>
    public void SwitchPiepObj(bool show)
    {
        // Lighter variant: it toggles only the grounds and pipeObj, leaving roofs, otherSceneObj
        // and the car animation as they are.
        for (int i = 0; i < buildings.Count; i++)
        {
            buildings[i].ground.SetActive(!show);
        }
        pipeObj.SetActive(show);

    }

    /// <summary>
    /// Odin button for showing or hiding every roof from the inspector.
    /// </summary>
    [Button]
    void SwichBuildingsRoof(bool show)
    {
        for (int i = 0; i < buildings.Count; i++)
        {
            for (int j = 0; j < buildings[i].roof.Count; j++)
            {
                buildings[i].roof[j].SetActive(show);
            }
        }
    }
}

/// <summary>
/// Inspector data for one building: buildingPos is the object shown or hidden on selection, and
/// roof and ground are the parts the selection and pipe views hide.
/// </summary>
[Serializable]
public class BuildingInfo
{
    public string buildingName;
    public string cameraData;
    public Transform buildingPos;
    public List<GameObject> roof;
    public GameObject ground;
    public List<MeterItem> meterItems;
    public bool canSelect = true;
}
