/*
 * Extends the lightning bolt prefab script so that each bolt it creates runs from this component's
 * Source point to its Destination point, replacing any start and end the caller passed. The most
 * recently awakened instance can be reached through the static instance property.
 */
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class LightningManager : LightningBoltPrefabScriptBase
    {
        private static LightningManager _instance;
        public static LightningManager instance { get { return _instance; } }

        [Tooltip("The source game object")]
        public Vector3 Source;

        [Tooltip("The destination game object")]
        public Vector3 Destination;

        public void Awake()
        {
            _instance = this;
        }

        public override void CreateLightningBolt(LightningBoltParameters parameters)
        {
            // A zero vector in either field is treated as unset, so no bolt is created; an
            // endpoint that really lies at the world origin is skipped as well.
            if (Source == Vector3.zero || Destination == Vector3.zero)
            {
                return;
            }

            parameters.Start = Source;
            parameters.End = Destination;

            base.CreateLightningBolt(parameters);
        }
    }
}
