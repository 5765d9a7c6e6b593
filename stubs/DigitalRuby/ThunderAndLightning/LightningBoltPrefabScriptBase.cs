// Stand-in for DigitalRuby.ThunderAndLightning.LightningBoltPrefabScriptBase: renders nothing; CallLightning hands a new bolt to CreateLightningBolt, which keeps nothing.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltPrefabScriptBase : MonoBehaviour
    {
        /// <summary>Makes one bolt through CreateLightningBolt, which subclasses may aim.</summary>
        public void CallLightning()
        {
            CreateLightningBolt(new LightningBoltParameters());
        }

        public virtual void CreateLightningBolt(LightningBoltParameters parameters)
        {
        }
    }
}
