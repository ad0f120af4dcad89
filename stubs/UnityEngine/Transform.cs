// Stand-in for the Unity engine's Transform and RectTransform: the hierarchy, local and world
// placement, and the UI rectangle worked out from the parent's rectangle.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        public virtual Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public int childCount => m_Children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, while Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return m_Children[index]; }

        /// <summary>Enumerates a copy of the children, so they may be moved or destroyed meanwhile.</summary>
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 position = this.position, scale = lossyScale;
            Quaternion rotation = this.rotation;
            Attach(newParent);
            if (worldPositionStays)
            {
                this.rotation = rotation;
                this.position = position;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }
            Host.Sync(gameObject);
        }

        internal void Attach(Transform newParent)
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = newParent;
            if (newParent != null) newParent.m_Children.Add(this);
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return m_Parent == null ? inParent : m_Parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        /// <summary>The axis is taken in the object's own space unless World is asked.</summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
                localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
            else
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }
    }

    /// <summary>
    /// anchoredPosition is the pivot's offset from the anchors' reference point; the rect's size is
    /// the parent's rect between the anchors plus sizeDelta. A root overlay canvas covers the screen.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchoredPosition;
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] float m_PositionZ;

        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        bool isScreenCanvas
        {
            get
            {
                var canvas = gameObject.GetComponent<Canvas>();
                return canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay && !(parent is RectTransform);
            }
        }

        Rect parentRect => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);

        public Rect rect
        {
            get
            {
                Vector2 size = isScreenCanvas
                    ? new Vector2(Screen.width, Screen.height)
                    : parentRect.size * (m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-(size * m_Pivot), size);
            }
        }

        Vector2 anchorReference
        {
            get
            {
                Rect p = parentRect;
                return p.min + p.size * (m_AnchorMin + (m_AnchorMax - m_AnchorMin) * m_Pivot);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                if (isScreenCanvas) return new Vector3(Screen.width * m_Pivot.x, Screen.height * m_Pivot.y, 0);
                Vector2 p = anchorReference + m_AnchoredPosition;
                return new Vector3(p.x, p.y, m_PositionZ);
            }
            set
            {
                m_AnchoredPosition = (Vector2)value - anchorReference;
                m_PositionZ = value.z;
            }
        }

        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - m_SizeDelta * m_Pivot; }
            set
            {
                Vector2 max = offsetMax;
                m_SizeDelta = max - value;
                m_AnchoredPosition = value + m_SizeDelta * m_Pivot;
            }
        }

        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + m_SizeDelta * (Vector2.one - m_Pivot); }
            set
            {
                Vector2 min = offsetMin;
                m_SizeDelta = value - min;
                m_AnchoredPosition = min + m_SizeDelta * m_Pivot;
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 delta = m_SizeDelta;
            float parentSize = i == 0 ? parentRect.width : parentRect.height;
            float anchorSpan = i == 0 ? m_AnchorMax.x - m_AnchorMin.x : m_AnchorMax.y - m_AnchorMin.y;
            if (i == 0) delta.x = size - parentSize * anchorSpan; else delta.y = size - parentSize * anchorSpan;
            m_SizeDelta = delta;
        }

        /// <summary>Nothing to do: the rect is worked out whenever it is read.</summary>
        public void ForceUpdateRectTransforms() { }
    }
}
