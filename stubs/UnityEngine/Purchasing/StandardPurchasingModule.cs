// Stand-in for UnityEngine.Purchasing.StandardPurchasingModule: the store module; here it also holds the test hook that decides whether a purchase is paid (default: unpaid).
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule _instance;

        /// <summary>
        /// Set only by a test's own call. False (the default): every purchase answers unpaid through
        /// OnPurchaseFailed. True: a purchase is paid and comes back through ProcessPurchase with a
        /// receipt that no validator here accepts.
        /// </summary>
        public static bool testPurchasesArePaid;

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            if (_instance == null)
            {
                _instance = new StandardPurchasingModule();
            }
            return _instance;
        }
    }
}
