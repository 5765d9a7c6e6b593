// Stand-in for UnityEngine.EventSystems.IEventSystemHandler: the marker interface every pointer and drag handler extends.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
