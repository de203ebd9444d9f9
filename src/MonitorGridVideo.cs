/// <summary>
/// 监控视频宫格
/// </summary>
public class MonitorGridVideo : Singleton<MonitorGridVideo>
{
    /// <summary>
    /// 预设：shows the grid, and hides it again on the next click.
    /// </summary>
    public void onClickYuShe()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
