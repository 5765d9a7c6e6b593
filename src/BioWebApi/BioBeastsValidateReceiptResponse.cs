/*
 * Serializable receipt validation result: a response code plus a prize code string.
 */
using System;

namespace BioWebApi
{
    [Serializable]
    public class BioBeastsValidateReceiptResponse
    {
        public BioBeastsResponseCode ResponseData;

        public string PrizeCode;
    }
}
