// Stand-in for Unity's event system (UnityEngine.EventSystems): the host's mouse input always falls
// on the 3D view, never on the UI.
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        public bool IsPointerOverGameObject()
        {
            return false;
        }
    }
}
