/*
 * Shows a building's summary tag. The title is the building name, with one line per TipInfo
 * formatted by MeterTip.GetInfoText from live values, and then the tag is made visible.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 建筑的参数汇总标签：标题和每个参数一行
/// </summary>
public class ForthTip : MonoBehaviour
{
    public Text titleText;
    public Text contentText;

    public void RefreshForthTip(string buildingName, List<TipInfo> tipInfos)
    {
        titleText.text = buildingName;
        contentText.text = string.Join("\n", tipInfos.Select(MeterTip.GetInfoText));
        SwitchTip(true);
    }

    public void SwitchTip(bool show)
    {
        gameObject.SetActive(show);
    }
}
