/*
 * Per-meter display data: tipType picks which MeterLayout form shows it, and tipInfos fills the
 * first two forms. ThirdType hands the whole item, including the table lists, to its tip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MeterItem : MonoBehaviour
{
    public TipType tipType;

    /// <summary>
    /// 类型1仪表参数
    /// </summary>
    public List<TipInfo> tipInfos;

    [Header("表格数据")]
    /// <summary>
    /// 表格数据
    /// </summary>
    public List<TableInfo> tableInfos;
    /// <summary>
    /// 表格标题
    /// </summary>
    public List<string> entrys;
    /// <summary>
    /// 表格单位
    /// </summary>
    public List<string> units;

    
}

[Serializable]
public class TipInfo
{
    /// <summary>
    /// DeviceState looks this tag up in DataUtility.
    /// </summary>
    public string meterTagname;
    public string meterName;
    public string number;
    public string unit;
}

[Serializable]
public class TableInfo
{
    public string meterName;
    public List<string> tagNames;
    public List<string> values;
}
