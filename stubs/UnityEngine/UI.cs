// Stand-in for the game engine's UI (UnityEngine.UI) and events (UnityEngine.Events): text,
// images, buttons, toggles and sliders as state. onClick and onValueChanged hold the scene's
// wiring, which the host taps; an exception in a handler is logged and ends that event, as the
// engine's event system does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> calls = new List<Action>();
        public void AddListener(Action call) => calls.Add(call);
        public void Invoke()
        {
            try { foreach (Action c in calls.ToArray()) c(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<Action<T0>> calls = new List<Action<T0>>();
        public void AddListener(Action<T0> call) => calls.Add(call);
        public void Invoke(T0 arg)
        {
            try { foreach (Action<T0> c in calls.ToArray()) c(arg); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    /// <summary>Setting isOn to a new value calls onValueChanged, as a tap does.</summary>
    public class Toggle : Selectable
    {
        bool on = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => on = value;
    }

    /// <summary>Setting value (clamped to the range) to a new value calls onValueChanged.</summary>
    public class Slider : Selectable
    {
        float current;
        public float minValue;
        public float maxValue = 1f;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }

        public void SetValueWithoutNotify(float v) => current = Mathf.Clamp(v, minValue, maxValue);
    }
}
