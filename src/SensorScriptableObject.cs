/*
 * Asset holding the SensorItem list whose tags DataUtility requests, creatable from the asset
 * create menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "sensors_info", menuName = "SensorsInfo")]

public class SensorScriptableObject : ScriptableObject
{
    public List<SensorItem> list;
}
