// Stand-in for UnityEngine.UI.ScrollRect: the scroll position as plain state; its drag members, which the game's avatar buttons hand drags on to, move it over the content's overflow; nothing in the host drags; draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;

        private float _horizontalNormalizedPosition;
        private float _verticalNormalizedPosition = 1f;
        private bool _dragging;

        /// <summary>0 shows the content's left edge, 1 its right edge.</summary>
        public float horizontalNormalizedPosition
        {
            get { return _horizontalNormalizedPosition; }
            set { _horizontalNormalizedPosition = Mathf.Clamp01(value); }
        }

        /// <summary>0 shows the content's bottom edge, 1 its top edge.</summary>
        public float verticalNormalizedPosition
        {
            get { return _verticalNormalizedPosition; }
            set { _verticalNormalizedPosition = Mathf.Clamp01(value); }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            _dragging = isActiveAndEnabled;
        }

        /// <summary>
        /// Dragging the content right by the whole overflow (content size less view size) moves
        /// from the right edge to the left one; without overflow nothing moves.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            RectTransform view = transform as RectTransform;
            if (!_dragging || content == null || view == null)
            {
                return;
            }

            Vector2 viewSize = view.sizeDelta;
            Vector2 overflow = content.sizeDelta - viewSize;

            if (horizontal && overflow.x > 0f)
            {
                horizontalNormalizedPosition -= eventData.delta.x / overflow.x;
            }
            if (vertical && overflow.y > 0f)
            {
                verticalNormalizedPosition -= eventData.delta.y / overflow.y;
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }
    }
}
