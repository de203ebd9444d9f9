/*
 * Polls a sensor service and caches the latest readings for lookups. On Start it copies each
 * sensorTag from sensorInfo into tagArr and serialises them once as a JSON body. A coroutine then
 * POSTs that body, stores Id to Value for entries that carry a Time, and waits 300 seconds before
 * repeating. GetSensorValueByName and GetSensorStateByList read only this cache, so before the
 * first successful reply they return null, NORMAL or STOP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public class DataUtility : Singleton<DataUtility>
{
    [Header("获取传感器数据")]
    public string realTimeAPI = "http://203.0.113.11:27688/hd/sensor/realtime.json";
    private string sendKey = "Ids";
    public SensorScriptableObject sensorInfo;

    private List<string> tagArr = new List<string>();
    private byte[] tagPostByte;

    /// <summary>
    /// A present Id can still map to null when the reply carries no value for it.
    /// </summary>
    private Dictionary<string, double?> _sensorDic = new Dictionary<string, double?>();
    /// <summary>
    /// A reading whose integer part equals sensorMalfValue means fault; a second tag equal to
    /// sensorRunValue means running.
    /// </summary>
    private int sensorMalfValue = 1;
    private int sensorRunValue = 1;

    private void Start()
    {
        InitSensorDic();
        GeneratePostData();
        GetSensorData();
    }

    void InitSensorDic()
    {
        tagArr.Clear();
        for (int i = 0; i < sensorInfo.list.Count; i++)
        {
            tagArr.Add(sensorInfo.list[i].sensorTag);
        }
    }

    void GeneratePostData()
    {
        // Produces a body of the form {"Ids":[tag1,tag2,...]}. It is built once, so later changes
        // to sensorInfo are not sent.
        string tagParam = JsonMapper.ToJson(new Dictionary<string, List<string>>() { { sendKey, tagArr } });
        tagPostByte = System.Text.Encoding.Default.GetBytes(tagParam);
    }

    void GetSensorData()
    {
        StartCoroutine(IE_GetSensorData());
    }

    IEnumerator IE_GetSensorData()
    {
        while (true)
        {
            // A fresh request is created on each pass and disposed before the wait.
            UnityWebRequest request = new UnityWebRequest(realTimeAPI, "POST");
            request.uploadHandler = new UploadHandlerRaw(tagPostByte);
            request.downloadHandler = new DownloadHandlerBuffer();
            yield return request.SendWebRequest();
            // On a failed request the previous cache is kept.
            if (request.isHttpError || request.isNetworkError)
            {
                Debug.Log(request.error);
            }
            else
            {
                // Cleared before refilling, so tags missing from the new reply stop returning old
                // values.
                _sensorDic.Clear();
                string str = request.downloadHandler.text;
                print(str);
                MessageData msgData = JsonMapper.ToObject<MessageData>(str);
                // Any other code leaves the cache empty until the next poll.
                if (msgData.Code == 0)
                {
                    for (int i = 0; i < msgData.Response.Count; i++)
                    {
                        var sensorData = msgData.Response[i];
                        if (sensorData.Time.HasValue)
                        {
                            _sensorDic.Add(sensorData.Id, sensorData.Value);
                        }
                    }
                }
                else
                {
                    print(LogHelper.Red(msgData.Message));
                }
            }
            request.Dispose();
            yield return new WaitForSeconds(300);
        }
    }

    public double? GetSensorValueByName(string sensorName)
    {
        // Returns null both for unknown tags and for stored null values.
        if (!_sensorDic.ContainsKey(sensorName))
            return null;
        return _sensorDic[sensorName];
    }

    /// <summary>
    /// With one tag, a reading of 1 gives MALF and anything else NORMAL. With two or more tags, the
    /// first is the fault flag and the second the run flag: (0, 1) gives RUN, (1, anything) gives
    /// MALF, and (0, 0) or a missing first tag gives STOP. The list needs at least one entry, and
    /// tags past the second are ignored.
    /// </summary>
    public SensorState GetSensorStateByList(List<string> sensorNames)
    {
        double? sensorValue;
        if (sensorNames.Count == 1)
        {
            _sensorDic.TryGetValue(sensorNames[0],out sensorValue);
            // The int cast truncates, so 1.7 also counts as a fault.
            if (sensorValue.HasValue && sensorMalfValue == (int)sensorValue.Value)
            {
                return SensorState.MALF;
            }
            else
            {
                return SensorState.NORMAL;
            }
        }
        else
        {
            _sensorDic.TryGetValue(sensorNames[0],out sensorValue);
            if (sensorValue.HasValue)
            {
                if(sensorMalfValue == (int)sensorValue.Value)
                {
                    return SensorState.MALF;
                }
                else
                {
                    double? dataValue2;
                    _sensorDic.TryGetValue(sensorNames[1], out dataValue2);
                    if (dataValue2.HasValue && sensorRunValue == (int)dataValue2.Value)
                    {
                        return SensorState.RUN;
                    }
                }
            }
            return SensorState.STOP;
        }
    }
    
}
