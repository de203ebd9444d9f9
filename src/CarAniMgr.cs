/*
 * Editor tool that fills carParent with car instances spread over the SWS paths. perCount,
 * reverseArr and speedArr act as per-path settings indexed like paths.
 */
using Sirenix.OdinInspector;
using SWS;
using System.Collections.Generic;
using UnityEngine;

public class CarAniMgr : MonoBehaviour
{
    public List<PathManager> paths;
    public Transform carParent;
    public GameObject carPrefab;
    public int[] perCount;
    public bool[] reverseArr;
    public int[] startPointArr=new int[] { 0,2,4, 1, 3, 6,5,8,7 };
    public float[] speedArr=new float[] {18, 20, 16, 14, 22, 24,19,18.5f};

    [Button]
    void GenerateCarAni()
    {
        // Counts down to index 1, so the first child of carParent is kept.
        for (int i = carParent.childCount - 1; i > 0; i--)
        {
            DestroyImmediate(carParent.GetChild(i).gameObject);
        }
        for (int i = 0; i < paths.Count; i++)
        {
            // perCount[i] cars are spawned on path i, each with that path's direction and speed.
            int perCount = this.perCount[i];
            for (int j = 0; j < perCount; j++)
            {
                GameObject carItem = Instantiate(carPrefab,Vector3.zero,Quaternion.identity, carParent);
                carItem.name = paths[i].name+"_"+j;
                // Each settings array needs at least paths.Count entries.
                carItem.GetComponent<CarItem>().InitCarItem(paths[i], reverseArr[i],speedArr[i]);
            }
        }
        print("GenerateCarAni");
    }
}
