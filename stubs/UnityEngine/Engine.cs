// Stand-in for the rest of the Unity engine's API that the scripts call (UnityEngine): camera
// projection for a fixed 1920x1080 screen and a screen-space overlay canvas, time, input, logs,
// text, sprites and an audio source that only keeps whether it plays.
using System;

namespace UnityEngine
{
    public class Camera : MonoBehaviour
    {
        internal const float screenWidth = 1920, screenHeight = 1080;
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (var go in EngineHost.All())
                {
                    if (go.activeInHierarchy && go.GetComponent<Camera>() != null)
                    {
                        return go.GetComponent<Camera>();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Pixels from the bottom left of the screen, and the depth in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = screenHeight / 2 / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(screenWidth / 2 + local.x / local.z * focal, screenHeight / 2 + local.y / local.z * focal, local.z);
        }
    }

    /// <summary>
    /// A screen-space overlay canvas: its rect covers the screen, centred on it.
    /// </summary>
    public class Canvas : MonoBehaviour
    {
        public Camera worldCamera;

        void Awake()
        {
            transform.position = new Vector3(Camera.screenWidth / 2, Camera.screenHeight / 2, 0);
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public static class Time
    {
        internal static double now;
        public static float deltaTime;

        public static float time
        {
            get { return (float)now; }
        }
    }

    public static class Input
    {
        internal static bool leftButton;
        internal static float mouseX, mouseY, scroll;

        public static bool GetMouseButton(int button)
        {
            return button == 0 && leftButton;
        }

        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : axisName == "Mouse ScrollWheel" ? scroll : 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }
}
