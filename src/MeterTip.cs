using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 表计标签：一个仪表参数，或一张表格
/// </summary>
public class MeterTip : MonoBehaviour
{
    public Text contentText;

    public void SwitchTip(bool show)
    {
        gameObject.SetActive(show);
    }

    public void RefreshTip(TipInfo info)
    {
        contentText.text = GetInfoText(info);
        SwitchTip(true);
    }

    public void RefreshTip(MeterItem meterItem)
    {
        contentText.text = GetTableText(meterItem);
        SwitchTip(true);
    }

    /// <summary>
    /// Name, live value (the meter's own number where there is none yet) and unit.
    /// </summary>
    public static string GetInfoText(TipInfo info)
    {
        return info.meterName + " " + GetValue(info.meterTagname, info.number) + info.unit;
    }

    /// <summary>
    /// entrys as the heading, then a row per TableInfo: its name and, for each tag, the live value
    /// (else the table's value) with the column's unit.
    /// </summary>
    public static string GetTableText(MeterItem meterItem)
    {
        var lines = new List<string> { string.Join("\t", meterItem.entrys) };
        foreach (TableInfo row in meterItem.tableInfos)
        {
            var cells = new List<string> { row.meterName };
            for (int j = 0; j < row.tagNames.Count; j++)
            {
                cells.Add(GetValue(row.tagNames[j], row.values[j]) + meterItem.units[j]);
            }
            lines.Add(string.Join("\t", cells));
        }
        return string.Join("\n", lines);
    }

    static string GetValue(string sensorName, string defaultValue)
    {
        double? value = DataUtility.Instance.GetSensorValueByName(sensorName);
        return value.HasValue ? value.Value.ToString() : defaultValue;
    }
}
