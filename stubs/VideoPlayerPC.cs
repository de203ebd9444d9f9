// Stand-in for the U3dVideo player (a video renderer): it keeps the URL root and the monitor items
// that it is given.
using System.Collections.Generic;
using UnityEngine;

namespace U3dVideo
{
    public class VideoPlayerPC
    {
        public static string strMonitorSet = "";
        public static string urlRoot;
        public static List<GameObject> monitorItems;

        public static void initData(string strUrlRoot, List<GameObject> items)
        {
            urlRoot = strUrlRoot;
            monitorItems = items;
        }
    }
}
