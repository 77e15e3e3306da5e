// Plain stand-in for Unity's UI (events, event-system interfaces and uGUI components), written for
// this project: components only hold their state and raise their events; no renderer, no layout,
// no raycasting.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
    /// <summary>
    /// UnityEvent classes keep listener lists, and Invoke runs a copy of them. Slider, Toggle and
    /// Dropdown clamp or compare in a Set method and raise onValueChanged only when the stored
    /// value changes. Button and Toggle act only when something calls OnPointerClick on them.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase {
        internal abstract void Clear();

        public void RemoveAllListeners() {
            Clear();
        }

        // A listener that throws is reported and the others still run. Listeners are copied first,
        // so ones added or removed during Invoke only count from the next Invoke.
        internal static void InvokeAll<TDelegate>(List<TDelegate> listeners, Action<TDelegate> call) where TDelegate : Delegate {
            foreach (var listener in listeners.ToArray()) {
                try {
                    call(listener);
                } catch (Exception e) {
                    Console.WriteLine(e);
                }
            }
        }

        // Matches by target and method, like Unity, so a listener added twice is removed entirely.
        internal static void Remove<TDelegate>(List<TDelegate> listeners, TDelegate call) where TDelegate : Delegate {
            if (call == null) return;
            listeners.RemoveAll(l => l.Target == call.Target && l.Method == call.Method);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) {
            if (call != null) _listeners.Add(call);
        }

        public void RemoveListener(UnityAction call) {
            Remove(_listeners, call);
        }

        internal override void Clear() {
            _listeners.Clear();
        }

        public void Invoke() {
            InvokeAll(_listeners, l => l());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) {
            if (call != null) _listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call) {
            Remove(_listeners, call);
        }

        internal override void Clear() {
            _listeners.Clear();
        }

        public void Invoke(T0 arg0) {
            InvokeAll(_listeners, l => l(arg0));
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase {
        readonly List<UnityAction<T0, T1>> _listeners = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) {
            if (call != null) _listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call) {
            Remove(_listeners, call);
        }

        internal override void Clear() {
            _listeners.Clear();
        }

        public void Invoke(T0 arg0, T1 arg1) {
            InvokeAll(_listeners, l => l(arg0, arg1));
        }
    }
}

namespace UnityEngine.EventSystems {
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler {
        void OnPointerExit(PointerEventData eventData);
    }

    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) {
            this.eventSystem = eventSystem;
        }

        public EventSystem eventSystem { get; }
    }

    public class PointerEventData : BaseEventData {
        public enum InputButton {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }
}

namespace UnityEngine {
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour {
        float _alpha = 1f;

        public float alpha {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp(value, 0f, 1f); }
        }
    }
}

namespace UnityEngine.UI {
    public abstract class Graphic : UIBehaviour {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic {
        float _fillAmount = 1f;

        public float fillAmount {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp(value, 0f, 1f); }
        }
    }

    public class RawImage : MaskableGraphic {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic {
        string _text = "";

        // Unity keeps "" rather than null.
        public virtual string text {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class Selectable : UIBehaviour {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // Left clicks on an enabled, interactable button raise onClick.
        public virtual void OnPointerClick(PointerEventData eventData) {
            // Only the component's enabled flag and interactable are checked; Unity's Button also
            // needs its GameObject active in the hierarchy and every parent CanvasGroup to allow
            // interaction.
            if (eventData.button != PointerEventData.InputButton.Left || !enabled || !interactable) return;
            onClick.Invoke();
        }
    }

    public class Slider : Selectable {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float _minValue, _maxValue = 1f, _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        // Changing the range re-clamps the value, which may raise onValueChanged.
        public float minValue {
            get { return _minValue; }
            set { if (_minValue != value) { _minValue = value; Set(_value, true); } }
        }

        public float maxValue {
            get { return _maxValue; }
            set { if (_maxValue != value) { _maxValue = value; Set(_value, true); } }
        }

        public virtual float value {
            get { return _value; }
            set { Set(value, true); }
        }

        protected virtual void Set(float input, bool sendCallback) {
            // There is no wholeNumbers rounding here, unlike Unity's Slider.
            float v = Mathf.Clamp(input, _minValue, _maxValue);
            if (v == _value) return;
            _value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool _isOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn {
            get { return _isOn; }
            set { Set(value, true); }
        }

        void Set(bool value, bool sendCallback) {
            if (_isOn == value) return;
            _isOn = value;
            if (sendCallback) onValueChanged.Invoke(value);
        }

        // Left clicks on an enabled, interactable toggle flip isOn.
        public virtual void OnPointerClick(PointerEventData eventData) {
            // These are the same reduced checks as in Button.
            if (eventData.button != PointerEventData.InputButton.Left || !enabled || !interactable) return;
            isOn = !isOn;
        }
    }

    public class Dropdown : Selectable {
        [Serializable]
        public class OptionData {
            public OptionData() { }

            public OptionData(string text) {
                this.text = text;
            }

            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        List<OptionData> _options = new List<OptionData>();
        int _value;

        public List<OptionData> options {
            get { return _options; }
            set { _options = value ?? new List<OptionData>(); }
        }

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value {
            get { return _value; }
            set { Set(value, true); }
        }

        // With no options the value is left alone, as in Unity. The value is not re-clamped when
        // the options change later.
        void Set(int input, bool sendCallback) {
            if (_options.Count == 0) return;
            int v = Math.Max(0, Math.Min(input, _options.Count - 1));
            if (v == _value) return;
            _value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }
}
