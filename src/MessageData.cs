/*
 * JSON shapes read by DataUtility: Code 0 means success, and Response entries without a Time are
 * skipped.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MessageData
{
    public int Code;
    public string Message;
    public List<SensorData> Response;
}

[Serializable]
public class SensorData
{
    public string Id;
    public double? Value;
    public int? Time;
}
