/*
 * Sells in-app products through Unity IAP and delivers their rewards to the player. A single
 * PurchaseManager registers its instance in Awake; InitPurchaseManager then registers every
 * product id with the store, and Unity IAP reports back through the IStoreListener methods, which
 * fill the shared static controller and extension provider. BuyProductID and RestorePurchases both
 * need that initialization first and show the shop disabler while a purchase or restore is under
 * way. The store then calls ProcessPurchase, which validates the receipt, grants BioBits, crates,
 * bundles or the multiplier by comparing product ids, and hides the disabler again.
 * OnPurchaseFailed and ShowFailNotice handle the failure paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

public class PurchaseManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Currency code constant; the prices below are plain decimals and carry no currency of their
    /// own.
    /// </summary>
    public const string Currency_USD = "USD";

    //Product ID's for the bundles
    public const string Non_Consumable_Frost_King_Bundle_Id = "frost_king_bundle";
    public const string Non_Consumable_Haunted_Bundle_Id = "haunted_bundle";
    public const string Non_Consumable_Nuclear_Bundle_Id = "nuclear_bundle";
    public const string Non_Consumable_2x_BioBits_Multiplier_Id = "biobits2x";

    //Product ID's for the crates
    public const string Consumable_EliteCrate_Id = "crate_elite_2";
    public const string Consumable_NuclearCrate_Id = "crate_nuclear_2";
    public const string Consumable_QuantumCrate_Id = "crate_quantum_2";
    
    //Product ID's for the currency
    public const string Consumable_3K_BioBits_Id = "biobits3k";
    public const string Consumable_8K_BioBits_Id = "biobits8k";
    public const string Consumable_25K_BioBits_Id = "biobits25k";
    public const string Consumable_75K_BioBits_Id = "biobits75k";
    public const string Consumable_200K_BioBits_Id = "biobits200k";

    //Values rewarded by purchases
    public const int Consumable_3K_BioBits_Value = 3000;
    public const int Consumable_8K_BioBits_Value = 8000;
    public const int Consumable_25K_BioBits_Value = 25000;
    public const int Consumable_75K_BioBits_Value = 75000;
    public const int Consumable_200K_BioBits_Value = 200000;
    public const int Non_Consumable_Frost_King_Bundle_BioBits_Value = 10000;
    public const int Non_Consumable_Haunted_Bundle_BioBits_Value = 10000;
    public const int Non_Consumable_Nuclear_Bundle_BioBits_Value = 10000;
    /// <summary>
    /// Amount granted per ad watch, separate from any store purchase.
    /// </summary>
    public const int Ad_Watch_BioBits_Value = 75;

    //Value for cooldown timer of Video Ads
    public const float Ad_Watch_Cooldown_Minutes = 10F;

    /// <summary>
    /// Values start at 1 and are passed to PlayerManager.HasBundle and SetBundleAsPurchased to
    /// record which bundles the player owns.
    /// </summary>
    public enum Bundle
    {
        Nuclear = 1,
        Haunted = 2,
        FrostKing = 3
    }

    // Unity IAP objects 
    private static IStoreController m_StoreController;          
    /// <summary>
    /// Both Unity IAP handles are static, so they are shared by every PurchaseManager instance and
    /// are only set in OnInitialized; IsInitialized needs both to be non-null.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider; 

    /// <summary>
    /// Filled by RefreshAppleReceiptsRoutine from the Apple receipt refresh callback and exposed
    /// through refreshedReceipt.
    /// </summary>
    private string _refreshedReceipt;

    #region Currency Prices

    /// <summary>
    /// Prices are decimal so values such as 9.99 are stored exactly, with no binary rounding as
    /// float would give.
    /// </summary>
    public static readonly decimal Non_Consumable_Frost_King_Bundle_Price = 9.99m;
    public static readonly decimal Non_Consumable_Haunted_Bundle_Price = 9.99m;
    public static readonly decimal Non_Consumable_Nuclear_Bundle_Price = 9.99m;
    public static readonly decimal Non_Consumable_2X_BioBits_Multiplier_Price = 4.99m;

    public static readonly decimal Consumable_EliteCrate_Price = 2.99m;
    public static readonly decimal Consumable_NuclearCrate_Price = 4.99m;
    public static readonly decimal Consumable_QuantumCrate_Price = 9.99m;

    public static readonly decimal Consumable_3K_BioBits_Price = 1.99m;
    public static readonly decimal Consumable_8K_BioBits_Price = 3.99m;
    public static readonly decimal Consumable_25K_BioBits_Price = 9.99m;
    public static readonly decimal Consumable_75K_BioBits_Price = 24.99m;
    public static readonly decimal Consumable_200K_BioBits_Price = 49.99m;

    #endregion

    /// <summary>
    /// Last instance to run Awake wins, since Awake overwrites this without checking for an earlier
    /// one.
    /// </summary>
    private static PurchaseManager _instance;
    public static PurchaseManager instance
    {
        get { return _instance; }
    }

    public string refreshedReceipt
    {
        get { return _refreshedReceipt; }
    }

    void Awake()
    {
        _instance = this;
    }

	/// <summary>
	/// Checks only the controller, while InitializePurchasing checks both handles again, so
	/// repeated calls after success do nothing.
	/// </summary>
	public void InitPurchaseManager ()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Builds the product catalogue and starts Unity IAP; the result arrives later through
    /// OnInitialized or OnInitializeFailed, not on return.
    /// </summary>
    private void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        //Consumables

        //BioBits
        builder.AddProduct(Consumable_3K_BioBits_Id, ProductType.Consumable);
        builder.AddProduct(Consumable_8K_BioBits_Id, ProductType.Consumable);
        builder.AddProduct(Consumable_25K_BioBits_Id, ProductType.Consumable);
        builder.AddProduct(Consumable_75K_BioBits_Id, ProductType.Consumable);
        builder.AddProduct(Consumable_200K_BioBits_Id, ProductType.Consumable);

        //Crates
        builder.AddProduct(Consumable_EliteCrate_Id, ProductType.Consumable);
        builder.AddProduct(Consumable_NuclearCrate_Id, ProductType.Consumable);
        builder.AddProduct(Consumable_QuantumCrate_Id, ProductType.Consumable);


        //Non-Consumables

        //Bundles
        builder.AddProduct(Non_Consumable_Frost_King_Bundle_Id, ProductType.NonConsumable);
        builder.AddProduct(Non_Consumable_Haunted_Bundle_Id, ProductType.NonConsumable);
        builder.AddProduct(Non_Consumable_Nuclear_Bundle_Id, ProductType.NonConsumable);
        builder.AddProduct(Non_Consumable_2x_BioBits_Multiplier_Id, ProductType.NonConsumable);

        // Passes this object as the listener, so the store's callbacks all come back to the
        // methods in the IStoreListener region.
        UnityPurchasing.Initialize(this, builder);
    }

	public bool IsInitialized ()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Every failure path, including any exception thrown on the way, ends in ShowFailNotice
    /// instead of reaching the caller.
    /// </summary>
    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);
                
                // A product id not registered in InitializePurchasing gives a null product here
                // and takes the failure branch.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // Disabler goes up before the asynchronous purchase begins; ProcessPurchase or
                    // OnPurchaseFailed hides it when the store answers.
                    ShopUIManager.instance.ShowDisabler();
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    ShowFailNotice();
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                ShowFailNotice();
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            ShowFailNotice();
        }
    }

    /// <summary>
    /// Returns null if the store is not initialized, the id is unknown or the product has no
    /// receipt; otherwise the product's raw receipt string.
    /// </summary>
    public string GetBundleReceipt(string bundleId)
    {
        Debug.Log("CHECK GetBundleReceipt");
        
        if (m_StoreController == null)
        {
            return null;
        }
        if(m_StoreController.products == null)
        {
            return null;
        }

        Product product = m_StoreController.products.WithID(bundleId);

        if (product == null)
        {
            return null;
        }
        if(!product.hasReceipt)
        {
            return null;
        }
        return product.receipt;
    }

    /// <summary>
    /// Restore runs only on iPhone and OSX players; restored items are delivered one by one through
    /// ProcessPurchase, as on a new purchase.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("Restore Purchases Failed - Not Initialized");
            ShowFailNotice();
            return;
        }

        ShopUIManager.instance.ShowDisabler();

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            //Fetch the Apple store-specific subsystem, and call RestoreTransactions.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases are available to be restored.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result +". If no further messages, no purchases available to restore.");
                Debug.Log("Hide Restore Purchase Disabler");
                ShopUIManager.instance.HideDisabler();
            });
        }
    }

    #region IStoreListener
        
    /// <summary>
    /// Only place the static handles are set; until this runs, IsInitialized is false and purchases
    /// fail with the notice.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// Failures are only logged and nothing is retried, so the controller stays null and a later
    /// InitPurchaseManager call starts initialization again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing has failed to initialize.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                {
                    Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                    break;
                }
            case InitializationFailureReason.PurchasingUnavailable:
                {
                    Debug.Log("Billing disabled!");
                    break;
                }
            case InitializationFailureReason.NoProductsAvailable:
                {
                    Debug.Log("No products available for purchase!");
                    break;
                }
        }
    }

    /// <summary>
    /// Adds the amount to the player's total and plays a sound and a notification, so a 3K pack
    /// adds 3000 to totalBioBits.
    /// </summary>
    public void AwardBioBits(int biobits)
    {
        PlayerManager.instance.totalBioBits += biobits;
        AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.GetBiobits);
        NotificationUIManager.instance.ShowSimpleNotificationDark(NotificationUIManager.LayoutStyle.Style_TitleImage,
            new Layout_TitleImage_Params(EpicUtils.AddCommas(biobits) + " BioBits Added!", GlobalSpriteManager.instance.spriteBioBit, 0.13F, 0.87F));
    }

    /// <summary>
    /// Store callback for each completed or restored purchase; it decides validity, delivers the
    /// reward for the matching id, and always returns Complete.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Validate the Receipt

        var valid = true;
        // Validate receipt:
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
        // Only IAPSecurityException marks the receipt invalid; the parsed receipts are logged but
        // not compared against the product.
        try
        {
            var result = validator.Validate(args.purchasedProduct.receipt);
            foreach (IPurchaseReceipt purchaseReceipt in result)
            {
                GooglePlayReceipt google = purchaseReceipt as GooglePlayReceipt;
                if (null != google)
                {
                    Debug.Log("GOOGLE RECEIPT!");
                    Debug.Log(" productId: " + google.productID);
                    Debug.Log(" purchaseDate: " + google.purchaseDate);
                    Debug.Log(" transactionId: " + google.transactionID);
                    Debug.Log(" purchaseState: " + google.purchaseState);
                }

                AppleInAppPurchaseReceipt apple = purchaseReceipt as AppleInAppPurchaseReceipt;
                if (null != apple)
                {
                    Debug.Log("APPLE RECEIPT!");
                    Debug.Log(" productId: " + apple.productID);
                    Debug.Log(" purchaseDate: " + apple.purchaseDate);
                    Debug.Log(" transactionId: " + apple.transactionID);
                    Debug.Log(" originalTransaction: " + apple.originalTransactionIdentifier);
                    Debug.Log(" qty: " + apple.quantity);
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            valid = false;
        }

        // Ids are compared with ordinal string equality, so each must match the registered
        // constant exactly, including case.
        if(valid)
        {
            //BioBit Bundles
            if (string.Equals(args.purchasedProduct.definition.id, Consumable_3K_BioBits_Id, StringComparison.Ordinal))
            {
                AwardBioBits(Consumable_3K_BioBits_Value);
            }
            else if (string.Equals(args.purchasedProduct.definition.id, Consumable_8K_BioBits_Id, StringComparison.Ordinal))
            {
                AwardBioBits(Consumable_8K_BioBits_Value);
            }
            else if (string.Equals(args.purchasedProduct.definition.id, Consumable_25K_BioBits_Id, StringComparison.Ordinal))
            {
                AwardBioBits(Consumable_25K_BioBits_Value);
            }
            else if (string.Equals(args.purchasedProduct.definition.id, Consumable_75K_BioBits_Id, StringComparison.Ordinal))
            {
                AwardBioBits(Consumable_75K_BioBits_Value);
            }
            else if (string.Equals(args.purchasedProduct.definition.id, Consumable_200K_BioBits_Id, StringComparison.Ordinal))
            {
                AwardBioBits(Consumable_200K_BioBits_Value);
            }

            //Crates
            else if (string.Equals(args.purchasedProduct.definition.id, Consumable_EliteCrate_Id, StringComparison.Ordinal))
            {
                CrateDetailsUIManager.instance.ConfirmBuyCrateForMoney();
            }
            else if (string.Equals(args.purchasedProduct.definition.id, Consumable_NuclearCrate_Id, StringComparison.Ordinal))
            {
                CrateDetailsUIManager.instance.ConfirmBuyCrateForMoney();
            }
            else if (string.Equals(args.purchasedProduct.definition.id, Consumable_QuantumCrate_Id, StringComparison.Ordinal))
            {
                CrateDetailsUIManager.instance.ConfirmBuyCrateForMoney();
            }

            //Special Non-Consumables
            else if (string.Equals(args.purchasedProduct.definition.id, Non_Consumable_2x_BioBits_Multiplier_Id, StringComparison.Ordinal))
            {
                // Guard keeps a restored or repeated delivery from showing the notice again once
                // the flag is already set.
                if (!PlayerManager.instance.has2xBioBitsMultiplier)
                {
                    // Notice and sound are given only while the shop is visible in the hierarchy;
                    // the flag is set either way.
                    if (ShopUIManager.instance.gameObject.activeInHierarchy)
                    {
                        AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.GetBiobits);
                        NotificationUIManager.instance.ShowSimpleNotificationDark(NotificationUIManager.LayoutStyle.Style_TitleImage,
                        new Layout_TitleImage_Params("2x BioBits Enabled!", GlobalSpriteManager.instance.spriteBioBit, 0.13F, 0.87F));
                    }

                    PlayerManager.instance.has2xBioBitsMultiplier = true;
                }
            }

            //Bundles
            else if (string.Equals(args.purchasedProduct.definition.id, Non_Consumable_Nuclear_Bundle_Id, StringComparison.Ordinal))
            {
                // HasBundle check makes delivery happen once per bundle, so restores do not grant
                // the 10000 BioBits or the crate again.
                if (!PlayerManager.instance.HasBundle(Bundle.Nuclear))
                {
                    PlayerManager.instance.totalBioBits += Non_Consumable_Nuclear_Bundle_BioBits_Value;

                    Mutation mutSkin = MutationManager.instance.GetMutationById(Mutation.MutId.SkinBioHazard_RadioactiveHazard);
                    // Count of 1 marks the bundle's skin mutation as owned.
                    mutSkin.count = 1;
                    PlayerManager.instance.SetBundleAsPurchased(Bundle.Nuclear);

                    // Nuclear bundle opens a Nuclear tier crate at once, while the Haunted and
                    // Frost King bundles open Quantum tier crates.
                    Crate bundleCrate = new Crate(Crate.Tier.Nuclear);
                    bundleCrate.Open(false);
                }
            }

            else if (string.Equals(args.purchasedProduct.definition.id, Non_Consumable_Haunted_Bundle_Id, StringComparison.Ordinal))
            {
                if (!PlayerManager.instance.HasBundle(Bundle.Haunted))
                {
                    PlayerManager.instance.totalBioBits += Non_Consumable_Haunted_Bundle_BioBits_Value;

                    Mutation mutSkin = MutationManager.instance.GetMutationById(Mutation.MutId.SkinBioHazard_HauntedHazard);
                    mutSkin.count = 1;
                    PlayerManager.instance.SetBundleAsPurchased(Bundle.Haunted);

                    Crate bundleCrate = new Crate(Crate.Tier.Quantum);
                    bundleCrate.Open(false);
                }
            }
            else if (string.Equals(args.purchasedProduct.definition.id, Non_Consumable_Frost_King_Bundle_Id, StringComparison.Ordinal))
            {
                if (!PlayerManager.instance.HasBundle(Bundle.FrostKing))
                {
                    PlayerManager.instance.totalBioBits += Non_Consumable_Frost_King_Bundle_BioBits_Value;

                    Mutation mutSkin = MutationManager.instance.GetMutationById(Mutation.MutId.SkinBioHazard_FrostKing);
                    mutSkin.count = 1;
                    PlayerManager.instance.SetBundleAsPurchased(Bundle.FrostKing);

                    // With the shop open, the crate is opened by the coroutine after the unlock
                    // notice closes; otherwise it opens at once.
                    if (ShopUIManager.instance.gameObject.activeInHierarchy)
                    {
                        AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.GetBiobits);
                        StartCoroutine(VisuallyAwardFrostKingBundleRoutine());
                    }
                    else
                    {
                        Crate bundleCrate = new Crate(Crate.Tier.Quantum);
                        bundleCrate.Open(false);
                    }
                }
            }
            else
            {
                // Unmatched ids are logged, yet the method still hides the disabler and returns
                // Complete.
                Debug.Log("Purchase FAIL: " + args.purchasedProduct.definition.id);
            }

            // Runs after every recognised or unrecognised product, so the shop's bundle buttons
            // reflect the state just changed.
            ShopUIManager.instance.HideDisabler();
            ShopUIManager.instance.UpdateBundleStates();
        }
        else
        {
            ShopUIManager.instance.HideDisabler();
            ShowFailNotice();
        }

        // Complete tells Unity IAP the purchase is finished, so it is not delivered again, even
        // when the receipt failed validation.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Hides the disabler in every case, but a user cancel gets no fail notice.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        ShopUIManager.instance.HideDisabler();

        if (failureReason != PurchaseFailureReason.UserCancelled)
        {
            ShowFailNotice();
        }
    }

    /// <summary>
    /// Shared failure notice used by purchase, restore and validation failures.
    /// </summary>
    private void ShowFailNotice()
    {
        NotificationUIManager.instance.ShowSimpleNotificationDark(NotificationUIManager.LayoutStyle.Style_PlinkSad,
            new Layout_PlinkSad_Params("Purchase Failed!", "Please check your internet connection or try again later."));
    }

    /// <summary>
    /// Coroutine that asks Apple to refresh the app receipt; it needs initialization first, since
    /// the provider is read without a null check.
    /// </summary>
    public IEnumerator RefreshAppleReceiptsRoutine()
    {
        var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
        bool stop = false;
        // Cleared before the request so the loop below waits for the success callback to store a
        // new receipt.
        _refreshedReceipt = string.Empty;
        apple.RefreshAppReceipt((receipt) => {
            _refreshedReceipt = receipt;
        },
        () => {
            // Error callback sets stop, ending the wait with the receipt left cleared.
            stop = true;
        });

        // Yields one frame at a time until either callback has fired.
        while (_refreshedReceipt == string.Empty && !stop)
        {
            yield return null;
        }
    }

    #endregion

    /// <summary>
    /// Shows the unlock notice first, then waits frame by frame until the notification object
    /// becomes inactive, so the crate opens only after the player dismisses it.
    /// </summary>
    private IEnumerator VisuallyAwardFrostKingBundleRoutine()
    {
        NotificationUIManager.instance.ShowSimpleNotificationDark(NotificationUIManager.LayoutStyle.Style_TitleImage,
            new Layout_TitleImage_Params("Frost King Bundle Unlocked!", GlobalSpriteManager.instance.spriteSpecialBundle_Title, 0.2F, 0.87F));
        while (NotificationUIManager.instance.gameObject.activeInHierarchy)
        {
            yield return null;
        }

        Crate packageCrate = new Crate(Crate.Tier.Quantum);
        // Open(true) here differs from the Open(false) used when the crate is opened at once.
        packageCrate.Open(true);
    }
}
