// Stand-in for UnityEngine.UI.AspectRatioFitter: holds the aspect ratio as plain state; resizes nothing.
namespace UnityEngine.UI
{
    public class AspectRatioFitter : Behaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }
}
