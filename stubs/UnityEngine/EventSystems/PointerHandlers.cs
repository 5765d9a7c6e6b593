// Stand-in for UnityEngine.EventSystems pointer handlers (IPointerClickHandler, IPointerDownHandler, IPointerUpHandler): the engine's tap dispatch calls them on the object hit.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
