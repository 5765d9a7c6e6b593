using System;

namespace BioWebApi
{
    /// <summary>
    /// Carries only the shared response code, with no other data.
    /// </summary>
    [Serializable]
    public class BioBeastsSaveDataResponse
    {
        //item to return the respost code:
        public BioBeastsResponseCode ResponseData;
    }
}
