/*
 * Stores the day or night choice made in the alternate scene in the static IndexScene and reloads
 * MainScene, where UIMgr reads the value at Start to set its lighting toggles.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIMgrKeHuan : MonoBehaviour
{
    /// <summary>
    /// Static so the value survives the scene load; 0 means day and 1 means night.
    /// </summary>
    public static int IndexScene;
    public Toggle dayToggle;
    public Toggle nightToggle;
    public Toggle keHuanToggle;

    void Start()
    {
        dayToggle.onValueChanged.AddListener((value) =>
        {
            if (value)
            {
                OnSceneChange(true);
            }
        });

        nightToggle.onValueChanged.AddListener((value) =>
        {
            if (value)
            {
                OnSceneChange(false);
            }
        });

        PPPCameraControl.Create(Camera.main, GameObject.Find("Model").transform,
            new Bounds(new Vector3(0, 0, 0), new Vector3(1000, 1000, 800)), distMax: 100f, distMin: 15f, fSensitivity: 1f, bIgnoreOverlayCanvas: false);
    }

    void OnSceneChange(bool day)
    {
        IndexScene = day ? 0 : 1;
        SceneManager.LoadScene("MainScene");
    }

}
