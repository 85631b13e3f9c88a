/*
 * Sets up Unity IAP for one non-consumable product, "noads", and turns ads off once it is bought.
 * Start calls InitializePurchasing unless a store controller already exists. Unity IAP then calls
 * OnInitialized, which stores the controller and extension provider in static fields shared by
 * every Purchaser, so later instances skip setup. BuyNoAds goes through BuyProductID, and the
 * store reports the outcome through ProcessPurchase or OnPurchaseFailed; ProcessPurchase sets
 * dataController.dataResults.RemoveAds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    DataController dataController;
    

    void Start()
    {
        dataController = FindObjectOfType<DataController>();
        // The static controller persists across instances, so only an instance that finds it null
        // starts initialization.
        if (m_StoreController == null)
        {

            InitializePurchasing();
        }

    }

    /// <summary>
    /// Product id registered with the store and matched in ProcessPurchase; GetProductPrice uses
    /// the same literal.
    /// </summary>
    public static string Product_NoAds = "noads";



    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.




    public void InitializePurchasing()
    {
        // Returns early once both static fields are set, so repeated calls don't register the
        // product again.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(Product_NoAds, ProductType.NonConsumable);

        

        // Initialization is asynchronous, and this object receives OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyNoAds()
    {
        BuyProductID(Product_NoAds);
    }


    public string GetProductPrice()
    {
        // Needs OnInitialized to have run first, since it reads m_StoreController directly.
        return m_StoreController.products.WithID("noads").metadata.localizedPriceString;
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            
            Product product = m_StoreController.products.WithID(productId);

            // A product that is missing or not available for purchase is only logged, and nothing
            // is reported back to the caller.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The result arrives later through ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
                

                Debug.Log("Product Price: " + product.metadata.localizedPriceString);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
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

        Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
    }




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

    /// <summary>
    /// Called when a purchase completes.
    /// 
    /// May be called at any time after OnInitialized().
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Matches Product_NoAds with an ordinal comparison. Any other id is logged but still
        // returned as Complete, so the store treats it as handled.
        if (string.Equals(args.purchasedProduct.definition.id, Product_NoAds, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Relies on Start having set dataController before the store calls back.
            dataController.dataResults.RemoveAds = true;
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
