/*
 * Holds a sensor tag and three colors; RefreshTip queries DataUtility for the given tip's
 * meterTagname.
 */
using UnityEngine;

public class DeviceState : MonoBehaviour
{
    [Header("位号")]
    public string sensorName;

    [Header("设备颜色")]
    public Color normalColor;
    public Color errorColor;
    public Color disableColor;

    public void RefreshTip(TipInfo info)
    {
        DataUtility.Instance.GetSensorValueByName(info.meterTagname);
    }
}
