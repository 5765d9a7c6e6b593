// Stand-in for DigitalRuby.ThunderAndLightning.LightningBoltParameters: one bolt's ends, and when it was made.
namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltParameters
    {
        public UnityEngine.Vector3 Start;
        public UnityEngine.Vector3 End;

        /// <summary>Time.time when the bolt was made.</summary>
        public float CreatedAt;
    }
}
