// Stand-in for UnityEngine.Purchasing interfaces (IPurchasingModule, IStoreListener, IStoreController, IExtensionProvider, IAppleExtensions): the billing stand-in's contract with the game.
using System;

namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        /// <summary>
        /// Unity IAP requires T to be an IStoreExtension; this stub puts no constraint on T.
        /// </summary>
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RefreshAppReceipt(Action<string> successCallback, Action errorCallback);
        void RestoreTransactions(Action<bool> callback);
    }
}
