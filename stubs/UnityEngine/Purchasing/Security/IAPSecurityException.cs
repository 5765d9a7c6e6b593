// Stand-in for UnityEngine.Purchasing.Security.IAPSecurityException: what the validator throws for a receipt it refuses.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }
}
