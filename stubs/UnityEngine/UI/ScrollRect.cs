// Stand-in for the Unity engine (not Unity's code): ScrollRect, a view whose content rect is dragged, keeps moving (inertia), springs back (elastic) and is kept in step with its horizontal scrollbar.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Moves a content rect inside a view: drags set its anchoredPosition along the enabled axes,
    /// LateUpdate measures velocity while dragging and afterwards springs the content back inside
    /// the ends or lets it glide, and each change goes through SetContent and Changed, which set
    /// the horizontal scrollbar without its event and raise onValueChanged; the scrollbar's own
    /// changes come back through SetNormalized. Unlike Unity's ScrollRect there is no vertical
    /// scrollbar, no movement type (always elastic), no scroll-wheel handling, and the normalized
    /// positions can only be read.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] float m_Elasticity = 0.1f;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] Scrollbar m_HorizontalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        // Runtime state, not copied by Instantiate.
        [NonSerialized] Vector2 _velocity;
        [NonSerialized] bool _dragging;
        [NonSerialized] Vector2 _dragPos;      // content position the drag asks for, before elastic/clamp
        [NonSerialized] Vector2 _velPos;       // content position at the last frame of a drag
        [NonSerialized] Vector2 _lastPos;      // what listeners last heard
        [NonSerialized] float _lastW, _lastH;
        [NonSerialized] Scrollbar _hookedH;
        [NonSerialized] UnityAction<float> _onH;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public ScrollRectEvent onValueChanged => m_OnValueChanged;
        public Scrollbar horizontalScrollbar { get => m_HorizontalScrollbar; set { m_HorizontalScrollbar = value; if (IsActive()) Hook(); } }

        public Vector2 normalizedPosition => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
        public float horizontalNormalizedPosition => Normalized(0);
        public float verticalNormalizedPosition => Normalized(1);

        RectTransform View => m_Viewport != null ? m_Viewport : transform as RectTransform;

        static float Get(Vector2 v, int a) => a == 0 ? v.x : v.y;
        static Vector2 With(Vector2 v, int a, float f) => a == 0 ? new Vector2(f, v.y) : new Vector2(v.x, f);

        // Size along an axis: sizeDelta, plus the parent's share for stretched anchors.
        static float Size(RectTransform rt, int a)
        {
            float s = Get(rt.sizeDelta, a);
            float span = Get(rt.anchorMax, a) - Get(rt.anchorMin, a);
            if (span != 0 && rt.parent is RectTransform p) s += span * Size(p, a);
            return s;
        }

        // Content anchoredPosition at which the view shows normalized position n (0 = left/bottom
        // edges lined up, 1 = right/top edges lined up); content is a child of the view.
        float PosFor(int a, float n)
        {
            float c = Size(m_Content, a), v = Size(View, a);
            float pivot = Get(m_Content.pivot, a);
            float anchor = Get(m_Content.anchorMin, a) + (Get(m_Content.anchorMax, a) - Get(m_Content.anchorMin, a)) * pivot;
            return pivot * c - anchor * v - n * (c - v);
        }

        float Normalized(int a)
        {
            if (m_Content == null || View == null) return 0;
            float range = Size(m_Content, a) - Size(View, a);
            if (range <= 0) return 0;
            return (PosFor(a, 0) - Get(m_Content.anchoredPosition, a)) / range;
        }

        void SetNormalized(int a, float n, Scrollbar from)
        {
            if (m_Content == null || View == null) return;
            if (Size(m_Content, a) - Size(View, a) <= 0) return;
            SetContent(With(m_Content.anchoredPosition, a, PosFor(a, n)), from);
        }

        float Clamp(int a, float p)
        {
            float lo = PosFor(a, 1), hi = PosFor(a, 0);
            if (lo > hi) lo = hi;
            return p < lo ? lo : p > hi ? hi : p;
        }

        void SetContent(Vector2 pos, Scrollbar from)
        {
            Vector2 old = m_Content.anchoredPosition;
            if (old.x == pos.x && old.y == pos.y) return;
            m_Content.anchoredPosition = pos;
            Changed(from);
        }

        // The scrollbar follows the content (without raising its own event); listeners hear the new position.
        void Changed(Scrollbar from)
        {
            _lastPos = m_Content.anchoredPosition;
            _lastW = Size(m_Content, 0) - Size(View, 0);
            _lastH = Size(m_Content, 1) - Size(View, 1);
            if (m_HorizontalScrollbar != null && m_HorizontalScrollbar != from) m_HorizontalScrollbar.Set(Normalized(0), false);
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        void Hook()
        {
            if (_onH == null) _onH = v => SetNormalized(0, v, m_HorizontalScrollbar);
            if (!ReferenceEquals(_hookedH, m_HorizontalScrollbar))
            {
                if ((object)_hookedH != null) _hookedH.onValueChanged.RemoveListener(_onH);
                _hookedH = m_HorizontalScrollbar;
                if (_hookedH != null) _hookedH.onValueChanged.AddListener(_onH);
            }
        }

        protected override void OnEnable() => Hook();

        protected override void OnDisable()
        {
            if ((object)_hookedH != null) _hookedH.onValueChanged.RemoveListener(_onH);
            _hookedH = null;
            _dragging = false;
            _velocity = new Vector2(0, 0);
        }

        public virtual void StopMovement() => _velocity = new Vector2(0, 0);

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData == null || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            _dragging = true;
            _velocity = new Vector2(0, 0);
            _dragPos = _velPos = m_Content.anchoredPosition;
        }

        // Moves the content by the pointer's delta along the enabled axes; past the ends an elastic
        // view gives way less and less (never more than one view size).
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || eventData == null || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            Vector2 pos = m_Content.anchoredPosition;
            for (int a = 0; a < 2; a++)
            {
                if (!(a == 0 ? m_Horizontal : m_Vertical)) continue;
                float p = Get(_dragPos, a) + Get(eventData.delta, a);
                _dragPos = With(_dragPos, a, p);
                float inside = Clamp(a, p), over = p - inside;
                if (over != 0)
                {
                    float v = Size(View, a);
                    // Unity's rubber band is v·(1 − 1/(0.55·|over|/v + 1)); this stub uses
                    // over·v/(v + |over|), so with v = 100 and over = 100 the content goes 50 past
                    // the end, where Unity gives about 35.5.
                    inside += v > 0 ? over * v / (v + MathF.Abs(over)) : 0;
                }
                p = inside;
                pos = With(pos, a, p);
            }
            SetContent(pos, null);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData == null || eventData.button != PointerEventData.InputButton.Left) return;
            _dragging = false;
        }

        // While dragged: measures the velocity. Afterwards: springs back past the ends,
        // else glides on and slows down (inertia). Also tells listeners about outside changes.
        protected virtual void LateUpdate()
        {
            if (m_Content == null || View == null) return;
            Hook();
            float dt = Time.unscaledDeltaTime;
            Vector2 pos = m_Content.anchoredPosition;
            if (_dragging)
            {
                if (m_Inertia && dt > 0)
                {
                    float t = MathF.Min(1f, dt * 10f);
                    _velocity = new Vector2(_velocity.x + ((pos.x - _velPos.x) / dt - _velocity.x) * t,
                                            _velocity.y + ((pos.y - _velPos.y) / dt - _velocity.y) * t);
                }
                _velPos = pos;
            }
            else if (dt > 0)
            {
                for (int a = 0; a < 2; a++)
                {
                    float p = Get(pos, a), vel = Get(_velocity, a);
                    float off = Clamp(a, p) - p;
                    if (off != 0)
                    {
                        // Unity springs back with SmoothDamp over the elasticity time; this stub
                        // closes 1 − e^(−dt/elasticity) of the gap each frame and snaps once less
                        // than half a unit is left.
                        p += MathF.Abs(off) < 0.5f ? off : off * (1f - MathF.Exp(-dt / MathF.Max(m_Elasticity, 0.0001f)));
                        vel = 0;
                    }
                    else if (m_Inertia && vel != 0)
                    {
                        vel *= MathF.Pow(m_DecelerationRate, dt);
                        if (MathF.Abs(vel) < 1) vel = 0;
                        p += vel * dt;
                    }
                    else vel = 0;
                    pos = With(pos, a, p);
                    _velocity = With(_velocity, a, vel);
                }
                SetContent(pos, null);
            }
            Vector2 cur = m_Content.anchoredPosition;
            if (cur.x != _lastPos.x || cur.y != _lastPos.y || _lastW != Size(m_Content, 0) - Size(View, 0) || _lastH != Size(m_Content, 1) - Size(View, 1))
                Changed(null);
        }
    }
}
