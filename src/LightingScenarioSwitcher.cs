/*
 * Keeps only the scenario object whose index matches active, so an index outside the array hides
 * them all. The car object is shown or hidden separately.
 */
using UnityEngine;

/// <summary>
/// 白天和夜晚的光照场景，以及车流
/// </summary>
public class LightingScenarioSwitcher : Singleton<LightingScenarioSwitcher>
{
    [Header("光照场景（0 白天，1 夜晚）")]
    public GameObject[] scenarioObjs;

    [Header("车流")]
    public GameObject carAniObj;

    public void SwitchScene(int index)
    {
        for (int i = 0; i < scenarioObjs.Length; i++)
        {
            scenarioObjs[i].SetActive(i == index);
        }
    }

    public void SwitchCarAni(bool show)
    {
        carAniObj.SetActive(show);
    }
}
