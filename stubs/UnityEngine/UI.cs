// Stand-in for Unity's UI package (UnityEngine.UI): buttons and toggles whose events the host
// invokes for a user's click, images and texts that only keep what they show.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Toggle : Selectable
    {
        bool on;
        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>
        /// Fires onValueChanged only when the value changes; turning it on turns the others of
        /// its group off first.
        /// </summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                if (value && group != null)
                {
                    foreach (var other in EngineHost.All().Select(go => go.GetComponent<Toggle>()).Where(t => t != null && t != this && t.group == group))
                    {
                        other.isOn = false;
                    }
                }
                onValueChanged.Invoke(value);
            }
        }

        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }
}
