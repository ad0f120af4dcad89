// Stand-in for the Unity engine's UI: canvas, graphics, text, buttons, slider, scroll view, layout
// fitting, events and the event system's pointer test. UnityEventTools is the editor's way to wire
// an event as the inspector does, so that a wired prefab's clone calls its own objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    /// <summary>Persistent calls are serialized, so clones keep them; runtime listeners are not.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        protected void InvokePersistent(params object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (!call.target) continue;
                var method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(m => m.Name == call.methodName && m.GetParameters().Length == args.Length);
                try { method.Invoke(call.target, args); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (var call in calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (var call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { Add(unityEvent, call); }
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { Add(unityEvent, call); }

        static void Add(UnityEventBase unityEvent, Delegate call)
        {
            unityEvent.m_PersistentCalls.Add(new PersistentCall { target = (UnityEngine.Object)call.Target, methodName = call.Method.Name });
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    /// <summary>
    /// This derives straight from MonoBehaviour in this stub, unlike Unity, where EventSystem is a
    /// UIBehaviour.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }

        /// <summary>-1 is the mouse; otherwise the touch with that finger id.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            Vector2 point = Input.mousePosition;
            if (pointerId >= 0)
            {
                if (!Input.touches.Any(t => t.fingerId == pointerId)) return false;
                point = Input.touches.First(t => t.fingerId == pointerId).position;
            }
            // Every raycast-target graphic is tested at the pointer directly, rather than through
            // the input module's last pointer event as in Unity, so sorting and blocking play no
            // part.
            return Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<UI.Graphic>())
                .Any(g => g.raycastTarget && g.enabled && g.IsOnScreenAt(point));
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public bool raycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform => (RectTransform)transform;

        /// <summary>Whether the point is inside this graphic on an enabled screen canvas.</summary>
        internal bool IsOnScreenAt(Vector2 point)
        {
            var canvas = GetComponentInParent<Canvas>();
            if (canvas == null || !canvas.enabled || canvas.renderMode != RenderMode.ScreenSpaceOverlay) return false;
            Rect r = rectTransform.rect;
            Vector3 p = rectTransform.position, s = rectTransform.lossyScale;
            // Rotation is ignored in this test, unlike Unity's graphic raycaster, which checks the
            // rotated rectangle.
            return new Rect(p.x + r.x * s.x, p.y + r.y * s.y, r.width * s.x, r.height * s.y).Contains(point);
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;

        public void SetNativeSize()
        {
            if (sprite) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public float lineSpacing = 1;

        /// <summary>Its lines, wrapped at about half the font size a character, times the line height.</summary>
        public float preferredHeight
        {
            get
            {
                float width = rectTransform.rect.width, charWidth = fontSize * 0.5f;
                int lines = 0;
                foreach (var paragraph in (text ?? "").Split('\n'))
                    lines += width <= 0 ? 1 : Mathf.Max(1, Mathf.CeilToInt(paragraph.Length * charWidth / width));
                return lines * fontSize * lineSpacing;
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public Graphic targetGraphic;
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1;
        [SerializeField] float m_Value;

        /// <summary>A new value, clamped, is sent to onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        /// <summary>
        /// The value is only stored and does not move content, unlike Unity, where it is read from
        /// and written to the content's position.
        /// </summary>
        public float verticalNormalizedPosition { get; set; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit;
        public FitMode verticalFit;

        /// <summary>Sets the height to the text's preferred height.</summary>
        public void SetLayoutVertical()
        {
            var text = GetComponent<Text>();
            if (verticalFit == FitMode.PreferredSize && text != null)
                text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, text.preferredHeight);
        }
    }
}
