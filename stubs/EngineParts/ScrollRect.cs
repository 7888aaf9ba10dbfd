// Stand-in for UnityEngine.UI.ScrollRect (drag and inertia, no elasticity or clamping), not the real engine.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private bool dragging;
        private Vector3 prevPosition;
        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public void StopMovement() { velocity = Vector2.zero; }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (content == null) return;
            dragging = true;
            velocity = Vector2.zero;
            prevPosition = content.localPosition;
        }

        // The content follows the finger on the enabled axes.
        public void OnDrag(PointerEventData eventData)
        {
            if (!dragging || content == null) return;
            Vector3 p = content.localPosition;
            if (horizontal) p.x += eventData.delta.x;
            if (vertical) p.y += eventData.delta.y;
            SetContent(p);
        }

        public void OnEndDrag(PointerEventData eventData) { dragging = false; }

        private void SetContent(Vector3 p)
        {
            if (p == content.localPosition) return;
            content.localPosition = p;
            onValueChanged.Invoke(Vector2.zero);   // the game's listener reads the content, not this value
        }

        // As in Unity: while dragging, the velocity follows the content's motion per frame (smoothed);
        // after it, inertia carries the content on, slowing by Unity's default decelerationRate (0.135) per second.
        private void LateUpdate()
        {
            if (content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (dt <= 0) return;
            Vector3 p = content.localPosition;
            if (dragging)
            {
                Vector2 moved = new Vector2(p.x - prevPosition.x, p.y - prevPosition.y) / dt;
                velocity = Vector2.Lerp(velocity, moved, dt * 10f);
                prevPosition = p;
                return;
            }
            if (velocity == Vector2.zero) return;
            Vector2 v = velocity * Mathf.Pow(0.135f, dt);
            if (!horizontal || Mathf.Abs(v.x) < 1) v.x = 0;
            if (!vertical || Mathf.Abs(v.y) < 1) v.y = 0;
            velocity = v;
            p.x += v.x * dt;
            p.y += v.y * dt;
            SetContent(p);
        }
    }
}
