// Stand-in for UnityEngine.EventSystems drag handlers (IBeginDragHandler, IDragHandler, IEndDragHandler): the interfaces the game's draggables and ScrollRect implement; the game's avatar buttons hand drags on to their ScrollRect; nothing in the host drags.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
