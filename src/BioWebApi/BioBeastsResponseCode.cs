/*
 * Serializable pair of a numeric response ID and a message, shared by the load, save and receipt
 * responses.
 */
using System;

namespace BioWebApi
{
    [Serializable]
    public class BioBeastsResponseCode
    {
        public int ResponseID;
        public string ResponseMessage;
    }
}
