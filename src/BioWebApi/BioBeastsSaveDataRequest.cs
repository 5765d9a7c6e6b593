/*
 * Serializable save payload: the load request's identity fields plus a timestamp, the game data
 * string and the same counters the load response returns.
 */
using System;

namespace BioWebApi
{
    [Serializable]
    public class BioBeastsSaveDataRequest
    {
        public string FBID;
        public string AccessToken;
        public int BuildNumber;

        public long LocalTimeStamp;
        public string GameData;
        public int BeastCount;
        public int MutationCount;
        public int BioBits;
    }
}
