// Stand-in for DigitalRuby.ThunderAndLightning.LightningBoltPrefabScriptBase: renders nothing; records each bolt made and keeps it for its lifetime.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltPrefabScriptBase : MonoBehaviour
    {
        [Tooltip("Seconds a bolt stays recorded as showing")]
        public float LifeTime = 0.5f;

        private readonly List<LightningBoltParameters> _bolts = new List<LightningBoltParameters>();

        /// <summary>The bolts still showing, oldest first.</summary>
        public IList<LightningBoltParameters> ActiveBolts
        {
            get
            {
                _bolts.RemoveAll(b => Time.time - b.CreatedAt > LifeTime);
                return _bolts.AsReadOnly();
            }
        }

        /// <summary>Makes one bolt through CreateLightningBolt, which subclasses may aim.</summary>
        public void CallLightning()
        {
            CreateLightningBolt(new LightningBoltParameters());
        }

        public virtual void CreateLightningBolt(LightningBoltParameters parameters)
        {
            parameters.CreatedAt = Time.time;
            _bolts.RemoveAll(b => Time.time - b.CreatedAt > LifeTime);
            _bolts.Add(parameters);
        }
    }
}
