// Stand-in for UnityEngine.EventSystems.PointerEventData: the event data a tap hands its pointer handlers, and the drag delta ScrollRect reads; nothing in the host drags, so the delta stays zero.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        /// <summary>Movement since the previous event of this pointer.</summary>
        public Vector2 delta { get; set; }
    }
}
