/*
 * Orbits the camera around targetPoint using a yaw (mX), a pitch (mY) and a distance, and turns
 * the mouse buttons and the wheel into changes to those values. Rotation and zoom only update the
 * values and raise changeFlag. CheckMouseOperation then rebuilds the position as targetPoint plus
 * mRotation applied to (0, 0, -distance), while dragging moves camera and target together.
 * Rotation and drag speeds shrink as the camera gets closer. RecordData saves a view as a JSON
 * CameraData string, and MoveByData restores it by tweening the transform with DOTween and then
 * loading the stored state through SetCamera.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

public class CameraBase : MonoBehaviour
{
    //Camera相关
    public bool allowCtrl = true;
    public bool allowMouseDrag = true; //是否允许控制相机移动
    /// <summary>
    /// A drag is refused when it would put targetPoint farther than this from the world origin.
    /// </summary>
    private float dragMaxDistance = 500; //摄像机的移动距离

    public Transform targetPoint;
    private float dragSpeed = 8;           // 摄像机移动的速度
    private float maxDragSpeed = 2.5f;           // 摄像机移动的速度
    private float minDragSpeed = 0.1f;           // 摄像机移动的速度

    /// <summary>
    /// Current orbit radius, kept between minDistance and maxDistance by zoom.
    /// </summary>
    private float distance;
    private float cameraMoveMaxTime = 1; //摄像机移动持续时间

    /// <summary>
    /// Accumulated yaw (mX) and pitch (mY) in degrees, turned into mRotation by
    /// RefreshCameraRotate.
    /// </summary>
    private float mX;
    private float mY;
    private string mouseXStr = "Mouse X";
    private string mouseYStr = "Mouse Y";
    private float maxRotateSpeedX = 2.5f;
    private float maxRotateSpeedY = 1.25f;
    private float minRotateSpeedX = 0.75f;
    private float minRotateSpeedY = 0.375f;
    private float rotateSpeedX = 2.5f;    // (up,down)摄像机旋转的速度   
    private float rotateSpeedY = 1.25f;    // (left,right)摄像机椭球旋转速度  
    private float minLimitY = 0.1f;     // 摄像机绕x轴旋转的角度范围  
    private float maxLimitY = 80;     // 摄像机绕x轴旋转的角度范围  

    private string mouseScrollWheelStr = "Mouse ScrollWheel";
    /// <summary>
    /// Zoom range used to normalise distance in CalculateRotateSpeed and RefreshDistance.
    /// </summary>
    private float totalDist;//总距离
    public float maxDistance = 600;
    public float minDistance;
    public float zoomSpeed = 25;

    //相机轴向
    private Quaternion mRotation;
    private Vector3 mPosition;
    /// <summary>
    /// Raised whenever yaw, pitch or distance changes, so CheckMouseOperation rebuilds the position
    /// once and then clears it.
    /// </summary>
    private bool changeFlag = true;//数据改变标志位

    /// <summary>
    /// Kept so a new MoveByData call can kill a move that is still playing.
    /// </summary>
    private Tween tweenRot;
    private Tween tweenMov;

    public virtual void Awake()
    {
        totalDist = maxDistance - minDistance;
        // The starting radius is measured from the scene layout, so targetPoint must be assigned
        // before Awake.
        distance = Vector3.Distance(transform.position, targetPoint.transform.position);
    }

    void LateUpdate()
    {
    }

    void CheckMouseOperation()
    {
        //鼠标左键为旋转，鼠标右键为平移
        if (!Input.GetMouseButton(1) && Input.GetMouseButton(0))
        {
            CameraRotate();
        }
        if (Input.GetMouseButton(1) && allowMouseDrag)
        {
            MouseDragMove();
        }
        if (Input.GetAxis(mouseScrollWheelStr) != 0) //滚轮滑动
        {
            MouseZoom();
        }

        // Applied after all three inputs, so one frame's rotate and zoom produce a single position
        // update around the current target.
        if (changeFlag)
        {
            RefreshPosition();
            transform.position = mPosition;
            changeFlag = false;
        }
    }

    /// <summary>
    /// 计算滚轴速度控制
    /// </summary>
    void CalculateRotateSpeed()
    {
        // Linear falloff with floors: with range 0–600 and distance 300, currt is 0.5, giving
        // rotateSpeedX 1.25, rotateSpeedY 0.625 and dragSpeed 1.25. At distance 30 the floors
        // apply, giving 0.75, 0.375 and 0.125.
        float currt = (distance - minDistance) / totalDist;
        rotateSpeedX = Mathf.Max(minRotateSpeedX, maxRotateSpeedX * currt);
        rotateSpeedY = Mathf.Max(minRotateSpeedY, maxRotateSpeedY * currt);
        dragSpeed = Mathf.Max(minDragSpeed, currt * maxDragSpeed);
    }

    /// <summary>
    /// 刷新相机和目标的距离
    /// </summary>
    /// <param name="value"></param>
    public void RefreshDistance(float value)
    {
        // value is a fraction of the zoom range: 0.25 with range 0–600 gives 150. It is not
        // clamped here, and the speeds are not recalculated.
        float newDistance = (maxDistance - minDistance) * value + minDistance;
        if (newDistance == distance) return;
        else distance = newDistance;
        changeFlag = true;
    }

    void CameraRotate()
    {
        mX += Input.GetAxis(mouseXStr) * rotateSpeedX;
        // Pitch decreases when the vertical mouse axis is positive.
        mY -= Input.GetAxis(mouseYStr) * rotateSpeedY;

        RefreshCameraRotate();
        changeFlag = true;
    }

    void MouseDragMove()
    {
        
        Vector3 orgPos = transform.position;
        float orgY = transform.position.y;
        // Translate works in the camera's local axes, so the drag follows the view direction. The
        // height is then restored, so the camera only slides horizontally.
        transform.Translate(Vector3.left * Input.GetAxis(mouseXStr) * dragSpeed);
        transform.Translate(Vector3.back * Input.GetAxis(mouseYStr) * dragSpeed);
        transform.position = new Vector3(transform.position.x, orgY, transform.position.z);
        // Tests where targetPoint would end up after the same offset. Past dragMaxDistance, the
        // camera returns to orgPos and the target stays put.
        if (Vector3.Distance(targetPoint.transform.position + transform.position - orgPos, Vector3.zero) > dragMaxDistance)
        {
            transform.position = orgPos;
            return;
        }
        // Moving the target by the same offset keeps the orbit radius and angles unchanged.
        targetPoint.transform.position += transform.position - orgPos;
        mPosition = transform.position;
    }

    public void MouseZoom()
    {
        // Re-measured first because a tween can change the transform without touching distance.
        distance = Vector3.Distance(transform.position, targetPoint.transform.position);
        changeFlag = true;
        // A wheel step of 0.1 with zoomSpeed 25 brings the camera 2.5 units closer before
        // clamping.
        distance -= Input.GetAxis(mouseScrollWheelStr) * zoomSpeed;
        distance = Mathf.Clamp(distance, minDistance, maxDistance);
        CalculateRotateSpeed();
    }

    [Button]
    public void OverrideData()
    {
        mX = transform.rotation.eulerAngles.y;
        mY = transform.rotation.eulerAngles.x;
        mRotation = transform.rotation;
        distance = Vector3.Distance(transform.position, targetPoint.transform.position);
        distance = Mathf.Clamp(distance, minDistance, maxDistance);
        // Places the target distance units along the camera's forward axis. If clamping changed
        // distance, the target moves rather than the camera.
        targetPoint.position = transform.position - mRotation * new Vector3(0, 0, -distance);

        mPosition = transform.position;
        // No rebuild is pending, since mPosition already equals the transform position.
        changeFlag = false;
        CalculateRotateSpeed();
    }

    void UpdateRotation()
    {
        RefreshCameraRotate();
    }

    void UpdatePosition()
    {
        // Same formula as RefreshPosition, but it also writes the transform at once.
        mPosition = mRotation * new Vector3(0.0f, 0.0f, -distance) + targetPoint.position;
        transform.position = mPosition;
    }

    /// <summary>
    /// 刷新相机位置
    /// </summary>
    void RefreshPosition()
    {
        mPosition = mRotation * new Vector3(0.0f, 0.0f, -distance) + targetPoint.position;
    }

    /// <summary>
    /// 刷新镜头转动
    /// </summary>
    void RefreshCameraRotate()
    {
        // Wraps by only one turn per call, then clamps pitch to 0.1–80 degrees, so 100 becomes 80
        // and -20 becomes 0.1.
        if (mY < -360)
        {
            mY += 360;
        }
        if (mY > 360)
        {
            mY -= 360;
        }
        mY = Mathf.Clamp(mY, minLimitY, maxLimitY);
        mRotation = Quaternion.Euler(mY, mX, 0);
        transform.rotation = mRotation;
    }

    /// <summary>
    /// Tweens to a stored view given as CameraData plus a target rotation. Control stays off until
    /// the rotation tween completes.
    /// </summary>
    public void MoveByData(CameraData cd,Quaternion targetQua,bool immediate=false,bool controlFlag=true, Action methond = null)
    {
        allowCtrl =false;
        Vector3 targetPos = new Vector3(float.Parse(cd.mPositionX), float.Parse(cd.mPositionY), float.Parse(cd.mPositionZ));
        // Duration is distance / 30 capped at cameraMoveMaxTime: 15 units takes 0.5 s, and 90
        // units takes 1 s.
        float dur = Vector3.Distance(transform.position, targetPos) / 30;
        dur = dur > cameraMoveMaxTime ? cameraMoveMaxTime : dur;
        if (immediate)
        {
            dur = 0;
        }
        // A killed tween does not run its OnComplete, so only the latest call restores control and
        // runs its callback.
        if (tweenRot != null && tweenRot.IsPlaying())
            tweenRot.Kill();
        if (tweenMov != null && tweenMov.IsPlaying())
            tweenMov.Kill();
        tweenMov = transform.DOLocalMove(targetPos, dur);
        tweenRot = transform.DOLocalRotateQuaternion(targetQua, dur).OnComplete(() =>
        {

            allowCtrl = controlFlag;
            SetCamera(cd, targetQua);
            if (methond != null)
                methond();
        });
    }
    /// <summary>
    /// Syncs yaw and pitch from qua, and distance, mPosition and the target from cd, without moving
    /// the transform.
    /// </summary>
    void SetCamera(CameraData cd, Quaternion qua)
    {
        mX = qua.eulerAngles.y;
        mY = qua.eulerAngles.x;
        distance = float.Parse(cd.distance);
        mRotation = qua;
        mPosition = new Vector3(float.Parse(cd.mPositionX), float.Parse(cd.mPositionY), float.Parse(cd.mPositionZ));
        targetPoint.position = new Vector3(float.Parse(cd.TPositionX), float.Parse(cd.TPositionY), float.Parse(cd.TPositionZ));
        CalculateRotateSpeed();
    }

    /// <summary>
    /// JSON variant: parses a string in the RecordData format and rotates to its stored Euler
    /// angles.
    /// </summary>
    public void MoveByData(string cameraData, bool immediate = false, bool controlFlag = true, Action methond = null)
    {
        allowCtrl = false;
        CameraData cd = LitJson.JsonMapper.ToObject<CameraData>(cameraData);

        Vector3 targetPos = new Vector3(float.Parse(cd.mPositionX), float.Parse(cd.mPositionY), float.Parse(cd.mPositionZ));
        // The tween uses the stored transform Euler angles, while the end state later uses the
        // stored mX and mY.
        Vector3 targetQua = new Vector3(float.Parse(cd.mRotationX), float.Parse(cd.mRotationY), float.Parse(cd.mRotationZ));
        float dur = Vector3.Distance(transform.position, targetPos) / 30;
        dur = dur > cameraMoveMaxTime ? cameraMoveMaxTime : dur;
        if (immediate)
        {
            dur = 0;
        }
        if (tweenRot != null && tweenRot.IsPlaying())
            tweenRot.Kill();
        if (tweenMov != null && tweenMov.IsPlaying())
            tweenMov.Kill();
        tweenMov = transform.DOLocalMove(targetPos, dur);
        tweenRot = transform.DOLocalRotate(targetQua, dur).OnComplete(() =>
        {

            allowCtrl = controlFlag;
            // Re-parses the same JSON, so the saved mX, mY and distance become the orbit state.
            SetCamera(cameraData);
            if (methond != null)
                methond();
        });
    }

    /// <summary>
    /// Same loading as the string overload, for an already parsed CameraData.
    /// </summary>
    void SetCamera(CameraData cd)
    {
        mX = float.Parse(cd.mX);
        mY = float.Parse(cd.mY);
        distance = float.Parse(cd.distance);
        mRotation = Quaternion.Euler(mY,mX,0);
        mPosition = new Vector3(float.Parse(cd.mPositionX), float.Parse(cd.mPositionY), float.Parse(cd.mPositionZ));
        targetPoint.position = new Vector3(float.Parse(cd.TPositionX), float.Parse(cd.TPositionY), float.Parse(cd.TPositionZ));
        CalculateRotateSpeed();
    }
    void SetCamera(string jsonData)
    {
        CameraData cd = LitJson.JsonMapper.ToObject<CameraData>(jsonData);
        mX = float.Parse(cd.mX);
        mY = float.Parse(cd.mY);
        distance = float.Parse(cd.distance);
        mRotation = Quaternion.Euler(mY, mX, 0);
        mPosition = new Vector3(float.Parse(cd.mPositionX), float.Parse(cd.mPositionY), float.Parse(cd.mPositionZ));
        targetPoint.position = new Vector3(float.Parse(cd.TPositionX), float.Parse(cd.TPositionY), float.Parse(cd.TPositionZ));
        CalculateRotateSpeed();
    }

    /// <summary>
    /// Serialises the orbit state, the transform's Euler angles, mPosition and the target position
    /// into the string format MoveByData reads back.
    /// </summary>
    public string RecordData()
    {
        CameraData cd = new CameraData()
        {
            mX = mX.ToString(),
            mY = mY.ToString(),
            distance = distance.ToString(),
            mRotationX = transform.eulerAngles.x.ToString(),
            mRotationY = transform.eulerAngles.y.ToString(),
            mRotationZ = transform.eulerAngles.z.ToString(),
            mPositionX = mPosition.x.ToString(),
            mPositionY = mPosition.y.ToString(),
            mPositionZ = mPosition.z.ToString(),

            TPositionX = targetPoint.position.x.ToString(),
            TPositionY = targetPoint.position.y.ToString(),
            TPositionZ = targetPoint.position.z.ToString(),
        };
        return LitJson.JsonMapper.ToJson(cd);
    }
}

/// <summary>
/// Every field is text so LitJson can round-trip a view; each one is read back with float.Parse.
/// </summary>
public class CameraData
{
    public string mX;
    public string mY;

    public string distance;

    public string mRotationX;
    public string mRotationY;
    public string mRotationZ;

    public string mPositionX;
    public string mPositionY;
    public string mPositionZ;
    
    public string TPositionX;
    public string TPositionY;
    public string TPositionZ;
}
