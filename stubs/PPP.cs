// Stand-in for the maker's PPP framework: the orbit camera control, the demo-build flag and the
// addScript helper, written from the scripts' calls.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Orbits the camera around the target on input alone: left drag turns, the wheel zooms between
/// distMin and distMax, both scaled by fSensitivity; the camera stays inside the bounds.
/// </summary>
public class PPPCameraControl : MonoBehaviour
{
    Transform target;
    Bounds bounds;
    float distMax, distMin, sensitivity;
    bool ignoreOverlayCanvas;

    public static PPPCameraControl Create(Camera camera, Transform target, Bounds bounds, float distMax, float distMin, float fSensitivity, bool bIgnoreOverlayCanvas)
    {
        var control = camera.gameObject.AddComponent<PPPCameraControl>();
        control.target = target;
        control.bounds = bounds;
        control.distMax = distMax;
        control.distMin = distMin;
        control.sensitivity = fSensitivity;
        control.ignoreOverlayCanvas = bIgnoreOverlayCanvas;
        return control;
    }

    void Update()
    {
        bool turn = Input.GetMouseButton(0);
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (!turn && scroll == 0 || !ignoreOverlayCanvas && EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        Vector3 offset = transform.position - target.position;
        float distance = offset.magnitude;
        float pitch = (float)Math.Asin(offset.y / distance) * Mathf.Rad2Deg;
        float yaw = (float)Math.Atan2(-offset.x, -offset.z) * Mathf.Rad2Deg;
        if (turn)
        {
            yaw += Input.GetAxis("Mouse X") * 5 * sensitivity;
            pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * 5 * sensitivity, -89, 89);
        }
        distance = Mathf.Clamp(distance - scroll * 50 * sensitivity, distMin, distMax);
        transform.rotation = Quaternion.Euler(pitch, yaw, 0);
        transform.position = bounds.ClosestPoint(target.position + transform.rotation * new Vector3(0, 0, -distance));
    }
}

public static class PPPGameConfig
{
    /// <summary>
    /// No licence is had here, so this is a demo build.
    /// </summary>
    public static readonly bool isDemo = true;
}

public static class PPPGameObjectExtension
{
    /// <summary>
    /// The named component on the object, added when it is absent.
    /// </summary>
    public static Component addScript(this GameObject gameObject, string typeName)
    {
        Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
        return gameObject.GetComponent(type) ?? gameObject.AddComponent(type);
    }
}
