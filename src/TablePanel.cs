/*
 * Fills the panel with a meter item's table from MeterTip.GetTableText, using live sensor values,
 * and then shows it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 表格面板
/// </summary>
public class TablePanel : MonoBehaviour
{
    public Text contentText;

    public void RefreshTablePanel(MeterItem meterItem)
    {
        contentText.text = MeterTip.GetTableText(meterItem);
        SwitchPanel(true);
    }

    public void SwitchPanel(bool show)
    {
        gameObject.SetActive(show);
    }
}
