// Stand-in for DigitalRuby.ThunderAndLightning.LightningBoltParameters: one bolt's ends.
namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltParameters
    {
        public UnityEngine.Vector3 Start;
        public UnityEngine.Vector3 End;
    }
}
