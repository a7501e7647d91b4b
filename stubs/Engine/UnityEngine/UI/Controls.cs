// Stand-in for the engine's UI controls: Selectable, Button, Toggle, ToggleGroup, Slider, ScrollRect
// and ContentSizeFitter (UnityEngine.UI). They react to the pointer events that UIInput sends.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum Transition { None, ColorTint }

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Transition transition { get => m_Transition; set => m_Transition = value; }
        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }

        /// <summary>
        /// Unity also denies interaction when a parent CanvasGroup is not interactable, but this
        /// stub returns the flag alone.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;

        /// <summary>
        /// Unity's pointer down and up update the visual state and the selection, but here they do
        /// nothing.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>
        /// Unity presses the button only for the left mouse button, but this stub ignores which
        /// button was used.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
                m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn { get => m_IsOn; set => Set(value); }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group);
        }

        protected override void OnDisable()
        {
            if (m_Group != null)
                m_Group.UnregisterToggle(this);
            base.OnDisable();
        }

        private void SetToggleGroup(ToggleGroup newGroup)
        {
            if (m_Group != null)
                m_Group.UnregisterToggle(this);
            m_Group = newGroup;
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (m_IsOn)
                    newGroup.NotifyToggleOn(this);
            }
        }

        private void Set(bool value)
        {
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                // The last toggle on in a group that may not be all off stays on.
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            // When the group forces the toggle back on, Unity still sends onValueChanged(true),
            // but this stub sends nothing.
            if (m_IsOn == value)
                onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
                isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        [NonSerialized] private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
                m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in m_Toggles.ToArray())
                if (t != toggle)
                    t.isOn = false;
        }

        public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);
    }

    /// <summary>
    /// Unlike Unity's Slider, this stub handles no pointer down or drag, so only code that sets
    /// value moves it.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value { get => m_Value; set => Set(value); }

        private void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
                v = Mathf.Round(v);
            if (m_Value == v)
                return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    /// <summary>
    /// Unity's ScrollRect has elastic or clamped movement, inertia, scrollbars and mouse-wheel
    /// scrolling, but this stub only drags and clamps the position hard.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        private Vector2 m_PointerStart, m_ContentStart, m_PrevPosition;
        private bool m_Dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }

        private RectTransform viewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(GetNormalized(0), GetNormalized(1));
            set
            {
                SetNormalized(value.x, 0);
                SetNormalized(value.y, 1);
            }
        }

        // The content's rect in the view's space, as (min, size).
        private (Vector2 min, Vector2 size) ContentBounds()
        {
            Rect r = m_Content.rect;
            Vector3 a = viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMin, r.yMin)));
            Vector3 b = viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMax, r.yMax)));
            return (new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y)), new Vector2(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y)));
        }

        // 0 when the content's low edge is at the view's low edge, 1 when its high edge is at the view's.
        private float GetNormalized(int axis)
        {
            if (m_Content == null)
                return 0;
            var (cMin, cSize) = ContentBounds();
            Rect view = viewRect.rect;
            float hidden = cSize[axis] - view.size[axis];
            if (hidden <= 0)
                return view.min[axis] > cMin[axis] ? 1 : 0;
            return (view.min[axis] - cMin[axis]) / hidden;
        }

        private void SetNormalized(float value, int axis)
        {
            if (m_Content == null)
                return;
            var (cMin, cSize) = ContentBounds();
            Rect view = viewRect.rect;
            float hidden = cSize[axis] - view.size[axis];
            float offset = (view.min[axis] - value * hidden) - cMin[axis];
            if (Mathf.Abs(offset) < 0.01f)
                return;
            Vector2 p = m_Content.anchoredPosition;
            p[axis] += offset;
            m_Content.anchoredPosition = p;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Content != null)
                m_PrevPosition = m_Content.anchoredPosition;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null)
                return;
            m_PointerStart = eventData.position;
            m_ContentStart = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        // Moves the content with the pointer (screen pixels over the canvas scale), kept inside the view.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive())
                return;
            Canvas canvas = GetComponentInParent<Canvas>();
            float scale = canvas != null && canvas.rootCanvas.scaleFactor > 0 ? canvas.rootCanvas.scaleFactor : 1f;
            Vector2 p = m_ContentStart + (eventData.position - m_PointerStart) / scale;
            Vector2 current = m_Content.anchoredPosition;
            if (!m_Horizontal) p.x = current.x;
            if (!m_Vertical) p.y = current.y;
            m_Content.anchoredPosition = p;
            Vector2 n = normalizedPosition;
            if (m_Horizontal && (n.x < 0 || n.x > 1)) SetNormalized(Mathf.Clamp01(n.x), 0);
            if (m_Vertical && (n.y < 0 || n.y > 1)) SetNormalized(Mathf.Clamp01(n.y), 1);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        protected virtual void LateUpdate()
        {
            // Unity also fires onValueChanged when the view or content bounds change, but this
            // stub checks only the content position.
            if (m_Content == null || m_Content.anchoredPosition == m_PrevPosition)
                return;
            m_PrevPosition = m_Content.anchoredPosition;
            onValueChanged.Invoke(normalizedPosition);
        }
    }

    /// <summary>
    /// Unity's ContentSizeFitter resizes its RectTransform to the preferred size, but this empty
    /// stub resizes nothing.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour { }
}
