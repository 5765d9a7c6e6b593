/*
 * Serializable request with an FBID, an access token and a build number, used to load saved data.
 */
using System;

namespace BioWebApi
{
    [Serializable]
    public class BioBeastsLoadDataRequest
    {
        public string FBID;
        public string AccessToken;
        public int BuildNumber;
    }
}
