// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events), the EventSystem that
// tells whether a touch lies on the UI (UnityEngine.EventSystems) and UnityWebRequest's address
// (UnityEngine.Networking). Controls keep their values and raise their events as Unity's do.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (var call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;

        /// <summary>Lines times the line height.</summary>
        public float preferredHeight => text.Split('\n').Length * fontSize;
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : MonoBehaviour
    {
        private bool on;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    /// <summary>The value stays within [minValue, maxValue]; a change, a clamp included, is raised.</summary>
    public class Slider : MonoBehaviour
    {
        private float min;
        private float max = 1;
        private float current;

        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float minValue
        {
            get => min;
            set
            {
                min = value;
                Set(current);
            }
        }

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                Set(current);
            }
        }

        public float value
        {
            get => current;
            set => Set(value);
        }

        private void Set(float input)
        {
            float clamped = Mathf.Clamp(input, min, max);
            if (clamped != current)
            {
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        private List<OptionData> optionList = new List<OptionData>();
        private int current;

        public Text captionText;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public List<OptionData> options
        {
            get => optionList;
            set
            {
                optionList = value;
                RefreshShownValue();
            }
        }

        /// <summary>Clamped to the options; with none, a new value is ignored.</summary>
        public int value
        {
            get => current;
            set
            {
                if (value == current || optionList.Count == 0)
                {
                    return;
                }
                current = Mathf.Clamp(value, 0, optionList.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(current);
            }
        }

        private void RefreshShownValue()
        {
            if (captionText)
            {
                captionText.text = optionList.Count > 0 ? optionList[Mathf.Clamp(current, 0, optionList.Count - 1)].text : string.Empty;
            }
        }
    }

    public class InputField : MonoBehaviour
    {
        private string current = string.Empty;

        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        public string text
        {
            get => current;
            set
            {
                value = value ?? string.Empty;
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class VerticalLayoutGroup : MonoBehaviour
    {
        /// <summary>Stacks the active children top-down by their heights.</summary>
        public void SetLayoutVertical()
        {
            // Padding, spacing and child alignment are not applied here, unlike Unity's
            // VerticalLayoutGroup, which adds them between and around the children.
            float y = 0;
            foreach (RectTransform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    child.localPosition = new Vector3(child.localPosition.x, -y, 0);
                    y += child.sizeDelta.y;
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();

        /// <summary>
        /// Whether that finger lies inside the rect of an active UI Graphic: the RectTransform's
        /// position is its centre and sizeDelta its size.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            // A pointerId with no matching touch gives false here, the mouse's -1 included, unlike
            // Unity, where -1 asks about the left mouse button.
            int index = System.Array.FindIndex(Input.touches, t => t.fingerId == pointerId);
            if (index < 0)
            {
                return false;
            }
            var touch = Input.touches[index];
            foreach (var graphic in FindObjectsOfType<UI.Graphic>())
            {
                var rect = graphic.rectTransform;
                var offset = touch.position - (Vector2)rect.position;
                if (graphic.enabled && System.Math.Abs(offset.x) * 2 < rect.sizeDelta.x && System.Math.Abs(offset.y) * 2 < rect.sizeDelta.y)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : System.IDisposable
    {
        public string url;

        /// <summary>There is no native handle to release.</summary>
        public void Dispose()
        {
        }

        /// <summary>An address without a scheme gets http://.</summary>
        public UnityWebRequest(string url)
        {
            this.url = url.Contains("://") ? url : "http://" + url;
        }
    }
}
