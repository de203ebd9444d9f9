/*
 * Sets up one spawned car: it shows a random model from carTypeArr, then puts its splineMove on
 * the given path with a direction, a speed and a random start waypoint.
 */
using SWS;
using UnityEngine;

public class CarItem : MonoBehaviour
{
    public splineMove spline;
    public GameObject[] carTypeArr;

    public void InitCarItem(PathManager path,bool reverse,float speed)
    {
        
        int carIndex = Random.Range(0, carTypeArr.Length);
        carTypeArr[carIndex].SetActive(true);
        spline.pathContainer = path;
        spline.reverse = reverse;
        print(spline.pathContainer.waypoints.Length);
        // Integer Random.Range excludes its upper bound, so the start runs from 0 to the waypoint
        // count minus 2.
        spline.startPoint = Random.Range(0, spline.pathContainer.waypoints.Length-1);
        spline.speed = speed;
        gameObject.SetActive(true);
    }
}
