/*
 * Serializable load result: a response code object, the saved game data string, beast, mutation
 * and BioBits counts, and a local timestamp.
 */
using System;

namespace BioWebApi
{
    [Serializable]
    public class BioBeastsLoadDataResponse
    {
        //item to return the respost code:
        public BioBeastsResponseCode ResponseData;

        public string GameData;

        public int BeastCount;

        public int MutationCount;

        public int BioBits;

        public long LocalTimeStamp;
    }
}
