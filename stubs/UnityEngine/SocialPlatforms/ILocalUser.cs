// Stand-in for UnityEngine.SocialPlatforms.ILocalUser: the signed-in platform player; sign-in always succeeds here.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    internal class LocalUser : ILocalUser
    {
        public string id { get { return "local"; } }
        public string userName { get { return "Local Player"; } }
        public bool authenticated { get; private set; }

        /// <summary>Signs in at once and reports success before returning.</summary>
        public void Authenticate(Action<bool> callback)
        {
            if (!authenticated)
            {
                authenticated = true;
                Debug.Log("Social: signed in as " + userName);
            }
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}
