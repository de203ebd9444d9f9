/*
 * Camera subclass holding view JSON strings. Start goes to initCameraPos, building views keep
 * control enabled after arrival, and meter views, indexed by meterId, leave it off.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class SceneCamera : CameraBase
{
    public string initCameraPos;
    public string[] meterCameraPosArr;
    public string gongyiCameraPos;
    private void Start()
    {
        ResetCameraPos();
    }

    public void ResetCameraPos()
    {
        MoveByData(initCameraPos,false);
    }

    public void SetCameraPos()
    {
        MoveByData(gongyiCameraPos, false);
    }

    public void FoucsBuilding(string cameraData,System.Action callback=null)
    {
        MoveByData(cameraData, false, true, callback);
    }

    public void FoucsMeter(int meterId, System.Action callback = null)
    {
        MoveByData(meterCameraPosArr[meterId], false, false,callback);
    }
}
