// Stand-in for UnityEngine.EventSystems.PointerEventData: the pointer's screen positions that the engine fills in for each tap or drag event.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        /// <summary>Current pointer position in screen pixels.</summary>
        public Vector2 position { get; set; }

        /// <summary>Movement since the previous event of this pointer.</summary>
        public Vector2 delta { get; set; }

        /// <summary>Where the pointer went down.</summary>
        public Vector2 pressPosition { get; set; }
    }
}
