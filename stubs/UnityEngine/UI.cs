// Stand-in for the Unity engine: its UI, TextMeshPro, Playables, Timeline and Rendering. It renders nothing.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;
        /// <summary>
        /// Starts null here, unlike Unity, which creates it with the button, so Click throws until
        /// an event is assigned.
        /// </summary>
        public ButtonClickedEvent onClick;

        // Stands in for a pointer click: a button that can't be clicked ignores it.
        public void Click()
        {
            if (interactable && gameObject.activeInHierarchy)
            {
                onClick.Invoke();
            }
        }
    }

    public class Text : Component
    {
        public string text;
    }

    public class CanvasScaler : Component
    {
        public float scaleFactor = 1;
        public float referencePixelsPerUnit = 100;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing in this stub; Unity rebuilds the layout under the given root at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text;
    }

    public class TMP_Dropdown : Component
    {
        public class OptionData
        {
            public string text;
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        public List<OptionData> options = new List<OptionData>();
        /// <summary>
        /// Starts null here, unlike Unity, so changing value throws until an event is assigned.
        /// </summary>
        public DropdownEvent onValueChanged;
        private int _value;

        public int value
        {
            get => _value;
            set
            {
                value = Math.Clamp(value, 0, Math.Max(options.Count - 1, 0));
                if (value != _value)
                {
                    _value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void SetValueWithoutNotify(int input)
        {
            _value = input;
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
        }

        public void AddOptions(List<string> options)
        {
            this.options.AddRange(options.Select(o => new OptionData { text = o }));
        }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public class PlayableDirector : Component
    {
        public PlayState state { get; private set; }

        public void Play()
        {
            state = PlayState.Playing;
        }

        public void Stop()
        {
            state = PlayState.Paused;
        }
    }
}

namespace UnityEngine.Timeline
{
    public class TimelineAsset : ScriptableObject
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
