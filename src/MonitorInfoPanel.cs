using UnityEngine;

/// <summary>
/// 监控侧边栏
/// </summary>
public class MonitorInfoPanel : MonoBehaviour
{
}
