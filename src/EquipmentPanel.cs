/*
 * Toggles the back-to-main object and the equipment info panel. SwitchEquipmentInfo hides
 * backMain, shows the panel titled with meterName and hides every infoPanel. When showInfoPanel is
 * set, it shows the panel at meterId, which must then be a valid index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentPanel : MonoBehaviour
{
    public GameObject backMain;
    public Button backMainBtn;
    public GameObject equipmentPanel;
    public Button backBuildingBtn;
    public Text titleText;
    public List<GameObject> infoPanels;

    public void ResetPanel()
    {
        backMain.SetActive(false);
        equipmentPanel.SetActive(false);
    }

    public void SwitchFoucsBuilding(bool foucsBuilding)
    {
        backMain.SetActive(foucsBuilding);
    }

    public void SwitchEquipmentInfo(int meterId,string meterName,bool showInfoPanel)
    {
        backMain.SetActive(false);
        equipmentPanel.SetActive(true);

        titleText.text = meterName;
        for (int i = 0; i < infoPanels.Count; i++)
        {
            infoPanels[i].SetActive(false);
        }
        if (showInfoPanel)
        {
            infoPanels[meterId].SetActive(true);
        }
    }
}
