/*
 * Sells coin bundles through Unity IAP and credits them in the game once a purchase succeeds.
 * Start builds the catalog from IAPBundles as consumables and starts initialization, and
 * OnInitialized stores the controller and extension provider in static fields that every other
 * method depends on. UI code uses the index getters to read bundle data and store prices, and
 * calls BuyProductID to start a purchase. The store then calls ProcessPurchase, which matches the
 * product to a bundle, checks the receipt and grants coins or ads-free status. It then starts
 * VerifyPurchase, which validates the receipt again and logs the sale to analytics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SocialPlatforms;

public class IAPManager : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Static, so the store connection outlives this component; a later instance's Start skips
    /// initialization when it is already set.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Each bundle's position in this array is the index used by the Get…ForIndex methods and
    /// passed to the purchase confirmation popup.
    /// </summary>
    public IAPsBundle[] IAPBundles;
    public static IAPManager instance;
    public GameObject boutique, NoAdsBanner;

    void Start()
    {
        instance = this;

        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var bundle in IAPBundles)
        {
            // Every bundle is registered as consumable, so the same bundle can be bought again.
            builder.AddProduct(bundle.bundleId, ProductType.Consumable);
        }

        // Initialization is asynchronous: the result arrives later in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool GetPopularForIndex(int index)
    {
        return IAPBundles[index].isPopular;
    }
    public bool GetBestOfferForIndex(int index)
    {
        return IAPBundles[index].isBestOffer;
    }

    public bool GetAdsFreeForIndex(int index)
    {
        return IAPBundles[index].isAdsFree;
    }

    public Sprite GetImageForIndex(int index)
    {
        return IAPBundles[index].image;
    }

    public string GetProductIDForIndex(int index)
    {
        return IAPBundles[index].bundleId;
    }

    public int GetCoinsForIndex(int index)
    {
        return IAPBundles[index].nbCoins;
    }

    public string GetPriceForIndex(int index)
    {
        // Needs a completed initialization; m_StoreController stays null until OnInitialized has
        // run.
        string priceToShow = m_StoreController.products.WithID(IAPBundles[index].bundleId).metadata.localizedPriceString;

        if (priceToShow == null)
            priceToShow = "ProductNotFound";

        return priceToShow;
    }

    public string GetNameForIndex(int index)
    {
        string priceToShow = m_StoreController.products.WithID(IAPBundles[index].bundleId).metadata.localizedTitle;
        if (priceToShow == null)
            priceToShow = "ProductNotFound";

        // The pattern is a literal "(", the shortest run of characters, then ")". Each
        // parenthesized segment is removed, so "100 Coins (My Game)" becomes "100 Coins " with its
        // trailing space kept.
        Regex r = new Regex(string.Format("\\{0}.*?\\{1}", '(', ')'));
        priceToShow = r.Replace(priceToShow, string.Empty);

        return priceToShow;
    }

    private bool IsInitialized()
    {
        // Both references are assigned together in OnInitialized, so either both are null or both
        // are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The result arrives later through ProcessPurchase or OnPurchaseFailed, not from
                // this call.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        } else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is only attempted on Apple platforms; everywhere else it just logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback only reports whether restoring started. Restored transactions are
            // delivered through ProcessPurchase.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        } else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // interface implementations
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    private static Action<bool> ha;
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool validPurchase = false;
        // Counts the bundles skipped before the match, so after the loop j is the matching
        // bundle's index in IAPBundles.
        int j = 0;
        int nbCoins = 0;
        float dollarPrice = 0 ;

        foreach (var bundle in IAPBundles)
        {
         
            // Ordinal comparison: the store ID must match bundleId exactly, case included.
            if (String.Equals(args.purchasedProduct.definition.id, bundle.bundleId, StringComparison.Ordinal))
            {
                validPurchase = true;

                nbCoins = bundle.nbCoins;
                dollarPrice = bundle.dollarPrice;

                break;
            }
            else
            {
                j++;
            }
        }

        // The receipt is checked before anything is granted. Returning Complete still finishes the
        // transaction, so it is not offered again.
        if (validPurchase && !IsReceiptValid(args.purchasedProduct.receipt))
        {
            Debug.Log("Invalid receipt, not unlocking content");
            return PurchaseProcessingResult.Complete;
        }

        if (validPurchase)
        {
            bool adsFreePurchased = false;
            
            // Ads-free bundles turn ads off for the game and hide the corner banner when one is
            // shown.
            if (GetAdsFreeForIndex(j))
            {
                GameManager.instance.noAds = true;
                adsFreePurchased = true;
                if(UIManager.instance.adsFree)
                {
                    UIManager.instance.adsFree.GetComponent<AdsFreeCornerBannerController>().visible = 0;
                }
            }

            GameManager.instance.AddCoins(nbCoins);

            UIManager.instance.ShowConfirmAchatPopup(j);

            Debug.Log("Verifying IAP");

            if (args != null)
            {
                if (args.purchasedProduct != null)
                {
                    Debug.Log("Continuing verifying");

                    decimal decTransactionPrice = args.purchasedProduct.metadata.localizedPrice;
                    double price = (double)decTransactionPrice;
                    string name = GetNameForIndex(j);

                    Debug.Log("Launching Coroutine");

                    // Runs on UIManager's instance, so the delayed verification and logging depend
                    // on that object staying active.
                    UIManager.instance.StartCoroutine(VerifyPurchase(args.purchasedProduct.receipt,
                                                                     args.purchasedProduct.definition.id,
                                                                     args.purchasedProduct.definition.storeSpecificId,
                                                                     price,
                                                                     args.purchasedProduct.metadata.isoCurrencyCode,
                                                                     dollarPrice,
                                                                     name,
                                                                     adsFreePurchased));

                    Debug.Log("Coroutine launched");
                }
                else
                {
                    Debug.Log("args.purchasedProduct null");
                }

            }
            else
            {
                Debug.Log("args null");
            }
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        Debug.Log("Returning purchase result");
        // Every path returns Complete, including unrecognized products, so the store never holds a
        // transaction as pending.
        return PurchaseProcessingResult.Complete;

    }

    /// <summary>
    /// Returns false for a null or empty receipt and when the validator throws
    /// IAPSecurityException. Any other exception type propagates to the caller.
    /// </summary>
    private bool IsReceiptValid(string receipt)
    {
        if (string.IsNullOrEmpty(receipt))
        {
            return false;
        }

        try
        {
            CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
            validator.Validate(receipt);
            return true;
        }
        catch (IAPSecurityException)
        {
            return false;
        }
    }

    public IEnumerator VerifyPurchase(string receipt, string id, string storeSpecificId, double dprice, string isoCurrencyCode, float dollarPrice, string name, bool adsFree)
    {
        // Waits one second before validating, then logs to analytics only if the receipt
        // validates.
        yield return new WaitForSeconds(1f);

        bool validPurchase = true;
        bool skipPurchaseValidation = true;
       

        Debug.Log("RECEIPT : " + (receipt == null ? 0 : receipt.Length) + " chars");
        CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);

        Debug.Log("Validator OK");

        string receiptProductID = string.Empty;
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(receipt);

            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            // An Apple receipt can list several products. receiptProductID ends up holding the
            // last one listed.
            foreach (IPurchaseReceipt productReceipt in result)
            {
                receiptProductID = productReceipt.productID;

                Debug.Log("IAP extracted product id from receipt " + receiptProductID);

                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        if (validPurchase)
        {
            AnalyticsManager.LogPurchase(storeSpecificId, dprice, isoCurrencyCode, dollarPrice, name, adsFree);

        }

    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

}
