// Stand-in for UnityEngine.EventSystems.IEventSystemHandler: the marker of every pointer/drag handler the engine's event dispatch looks for.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
