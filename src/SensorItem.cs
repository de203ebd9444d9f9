/*
 * Asset describing one sensor: a display name, the tag that DataUtility sends as an Id, and three
 * configured state values.
 */
using UnityEngine;

public class SensorItem : ScriptableObject
{
    [Header("传感器名称")]
    public string sensorName;

    [Header("传感器标识")]
    public string sensorTag;

    [Header("正常状态数值（只判断0和其他）")]
    public int stateValueState;

    [Header("故障状态数值（判断等于和不等于）")]
    public int stateValueFault;

    [Header("运行状态数值（判断等于和不等于）")]
    public int stateValueRun;
}
