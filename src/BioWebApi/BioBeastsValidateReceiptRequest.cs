/*
 * Serializable request that pairs a platform name with a receipt string to validate.
 */
using System;

namespace BioWebApi
{
    [Serializable]
    public class BioBeastsValidateReceiptRequest
    {
        public string Platform;
        public string Receipt;
    }
}
