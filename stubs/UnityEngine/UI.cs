// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and event system interfaces
// (UnityEngine.EventSystems): components that keep their state, buttons and toggles whose events call
// their listeners (persistent ones, set up as a scene would, are copied by Instantiate), and the
// attributes that scripts carry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    /// <summary>
    /// The header, tooltip and range values are dropped; Unity keeps them in the attributes'
    /// header, tooltip, min and max fields.
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t0) { m_Type0 = t0; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener as a scene stores it: an object, a method name and an optional fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
        public bool hasArgument;
    }

    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        /// <summary>Not a runtime API in Unity (the editor's): wires a listener as a scene does.</summary>
        public void AddPersistentListener(Object target, string methodName) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        public void AddPersistentListener(Object target, string methodName, object argument) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                var method = call.target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                    .Where(m => m.Name == call.methodName).OrderByDescending(m => m.GetParameters().Length).FirstOrDefault(m => m.GetParameters().Length <= 1);
                if (method == null) { Debug.LogError("Missing method " + call.methodName + " on " + call.target); continue; }
                object[] args = null;
                if (method.GetParameters().Length == 1)
                {
                    Type pt = method.GetParameters()[0].ParameterType;
                    object a = call.hasArgument ? call.argument : eventArgs.Length > 0 ? eventArgs[0] : null;
                    args = new[] { a == null || pt.IsInstanceOfType(a) ? a : pt.IsEnum ? Enum.ToObject(pt, a) : Convert.ChangeType(a, pt, CultureInfo.InvariantCulture) };
                }
                Engine.Guard(() => method.Invoke(call.target, args));
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var c in calls.ToArray()) Engine.Guard(() => c());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Nothing here adds to this list, so Invoke runs only the persistent calls; in Unity
        /// AddListener works on this generic event as well.
        /// </summary>
        [NonSerialized] List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var c in calls.ToArray()) Engine.Guard(() => c(arg0));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public class EventSystem : UIBehaviour { }
    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// This also checks enabled and activeInHierarchy, which Unity's IsInteractable leaves to
        /// its callers; no CanvasGroup can block interaction here.
        /// </summary>
        public bool IsInteractable() => interactable && enabled && gameObject.activeInHierarchy;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        public bool isOn { get => m_IsOn; set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
        public void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) isOn = !isOn; }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set { value = value ?? ""; if (m_Text == value) return; m_Text = value; onValueChanged.Invoke(value); } }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [Serializable] public class OptionData { public string text; public OptionData(string text) { this.text = text; } }
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText;
        [SerializeField] int m_Value;
        /// <summary>
        /// Any int is stored; Unity clamps the value to the range of options.
        /// </summary>
        public int value { get => m_Value; set { if (m_Value == value) return; m_Value = value; RefreshShownValue(); onValueChanged.Invoke(value); } }
        public void RefreshShownValue() { if (captionText != null && m_Value >= 0 && m_Value < options.Count) captionText.text = options[m_Value].text; }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 m_Position;
        /// <summary>
        /// The value is only stored and the event raised; content is not moved, whereas Unity's
        /// setter positions the content.
        /// </summary>
        public Vector2 normalizedPosition { get => m_Position; set { if (m_Position == value) return; m_Position = value; onValueChanged.Invoke(value); } }
        public float verticalNormalizedPosition { get => m_Position.y; set => normalizedPosition = new Vector2(m_Position.x, value); }
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1;
    }

    /// <summary>
    /// These layout types and ContentSizeFitter compute nothing; children keep whatever sizes and
    /// positions scripts give them, unlike in Unity.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour { }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { }
    public class ContentSizeFitter : UIBehaviour { }
}
