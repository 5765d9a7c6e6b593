// Stand-in for UnityEngine.Purchasing.Security.CrossPlatformValidator: has no store keys here and refuses every receipt with IAPSecurityException.
namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        private readonly byte[] _googlePublicKey;
        private readonly byte[] _appleRootCert;
        private readonly string _appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            _googlePublicKey = googlePublicKey;
            _appleRootCert = appleRootCert;
            _appBundleId = appBundleId;
        }

        /// <summary>
        /// No receipt passes: there is no key here to check a store's signature against, and no
        /// signature check is made, so every receipt is refused.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (string.IsNullOrEmpty(unityIAPReceipt))
            {
                throw new IAPSecurityException("Receipt is empty");
            }

            int keyBytes = (_googlePublicKey == null ? 0 : _googlePublicKey.Length) + (_appleRootCert == null ? 0 : _appleRootCert.Length);
            throw new IAPSecurityException("Receipt for '" + _appBundleId + "' refused: no store key to verify it (" + keyBytes + " key bytes given, none usable)");
        }
    }
}
