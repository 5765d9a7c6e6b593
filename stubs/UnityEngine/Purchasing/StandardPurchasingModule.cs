// Stand-in for UnityEngine.Purchasing.StandardPurchasingModule: the store module; here it also holds the test hook that decides whether a purchase is paid (default: unpaid); setting it back to unpaid forgets the receipts bought meanwhile.
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule _instance;
        private static bool _testPurchasesArePaid;

        /// <summary>
        /// Set only by a test's own call. False (the default): every purchase answers unpaid through
        /// OnPurchaseFailed. True: a purchase is paid and comes back through ProcessPurchase with a
        /// receipt that no validator here accepts. Setting it back to false forgets the receipts bought
        /// meanwhile, so nothing paid outlives the test's own call.
        /// </summary>
        public static bool testPurchasesArePaid
        {
            get { return _testPurchasesArePaid; }
            set
            {
                _testPurchasesArePaid = value;
                if (!value)
                {
                    StandInStore._ownedReceipts.Clear();
                }
            }
        }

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
