/// <summary>
/// 表计标签的类型
/// </summary>
public enum TipType
{
    FirstType,
    SecondType,
    ThirdType,
    ForthType,
    TableType
}

/// <summary>
/// Main must stay 0: UIMgr.OnBtnClick_Back steps back and clamps at it.
/// </summary>
public enum SceneState
{
    Main,
    Building,
    Equipment
}

public enum SensorState
{
    NORMAL,
    MALF,
    RUN,
    STOP
}
