/*
 * Shows the tip layout that matches a MeterItem's tipType. Every MeterTip is hidden first, then
 * the ones for that type are filled from the item, and the layout object is activated.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeterLayout : MonoBehaviour
{
    public List<MeterTip> firstMeterTips;  //仪表参数，三个参数
    public MeterTip secondMeterTip;   //仪表参数，一个参数，有单位
    public MeterTip thirdMeterTip;    //仪表二维二维表格

    public void RefreshMeterLayout(MeterItem meterItem)
    {
        for (int i = 0; i < firstMeterTips.Count; i++)
        {
            firstMeterTips[i].SwitchTip(false);
        }
        //防止上一个页面显示上来
        secondMeterTip.SwitchTip(false);
        thirdMeterTip.SwitchTip(false);


        TipType type = meterItem.tipType;
        switch (type)
        {
            case TipType.FirstType:
                // tipInfos[i] goes to firstMeterTips[i], so an item may hold no more tips than
                // firstMeterTips has entries.
                for (int i = 0; i < meterItem.tipInfos.Count; i++)
                {
                    firstMeterTips[i].RefreshTip(meterItem.tipInfos[i]);
                }
                break;
            case TipType.SecondType:
                // Only the first tip is used, so the list needs at least one entry.
                secondMeterTip.RefreshTip(meterItem.tipInfos[0]);
                break;
            case TipType.ThirdType:
                thirdMeterTip.RefreshTip(meterItem);
                break;
            // ForthType and any other value show the layout with every tip hidden.
            case TipType.ForthType:
                break;
            default:
                break;
        }
        SwitchMeterLayout(true);
    }

    public void SwitchMeterLayout(bool show)
    {
        gameObject.SetActive(show);
    }
}
