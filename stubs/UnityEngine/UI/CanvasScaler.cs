// Stand-in for UnityEngine.UI.CanvasScaler: holds the reference pixels per unit as plain state; scales nothing.
namespace UnityEngine.UI
{
    public class CanvasScaler : Behaviour
    {
        public float referencePixelsPerUnit { get; set; } = 100f;
    }
}
