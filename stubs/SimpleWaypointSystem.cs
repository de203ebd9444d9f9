// Stand-in for Simple Waypoint System (SWS): a path's waypoints, and the mover's settings that the
// scripts set. It keeps them; nothing is moved, as there is no rendering here.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints;
    }

    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public bool reverse;
        public int startPoint;
        public float speed;
    }
}
