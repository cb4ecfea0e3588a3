/*
 * Wraps Unity IAP for five consumable coin packs. Awake registers the first instance and, while no
 * store controller exists, builds a configuration that maps each product ID to its Google Play ID
 * and starts initialization. OnInitialized stores the controller and the extension provider in
 * static fields that the other methods read. OsveziCene copies localized prices into public
 * statics for the UI, and the BuyConsumable methods start purchases through BuyProductID.
 * ProcessPurchase maps each completed product back to its coin amount and credits MainMenuCotrol.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    
    public static Purchaser Instance;

    /// <summary>
    /// Each pack has three statics: the product ID used in code and in ProcessPurchase, the number
    /// of coins granted (100, 150, 250, 500, 1000), and the Google Play ID that the product ID maps
    /// to.
    /// </summary>
    private static string kProductIDConsumable_1 =
        "art_1"; 
    private static int    kProduct_1_boughtAmount =
        100; 

    private static string kProductNameGooglePlayConsumable_1 =
        "talking_020_id_1"; 

    private static string kProductIDConsumable_2 =
        "art_2";
    private static int    kProduct_2_boughtAmount =
        150;
    private static string kProductNameGooglePlayConsumable_2 =
        "talking_020_id_2";

     private static string kProductIDConsumable_3 =
        "art_3";
    private static int    kProduct_3_boughtAmount =
        250;
    private static string kProductNameGooglePlayConsumable_3 =
        "talking_020_id_3";

     private static string kProductIDConsumable_4 =
        "art_4";
    private static int    kProduct_4_boughtAmount =
        500;
    private static string kProductNameGooglePlayConsumable_4 =
        "talking_020_id_4";
	
	private static string kProductIDConsumable_5 =
        "art_5";
    private static int    kProduct_5_boughtAmount =
        1000;
    private static string kProductNameGooglePlayConsumable_5 =
        "talking_020_id_5";

    /// <summary>
    /// Null until OnInitialized runs; IsInitialized requires both to be set.
    /// </summary>
    private static IStoreController         m_StoreController;       
    private static IExtensionProvider       m_StoreExtensionProvider; 

    /// <summary>
    /// Empty until OsveziCene fills them; PrikazijLocCenu reads them into its price texts.
    /// </summary>
    public static string kProductIDConsumable_localPrice_1 = string.Empty;
    public static string kProductIDConsumable_localPrice_2 = string.Empty;
    public static string kProductIDConsumable_localPrice_3 = string.Empty;
    public static string kProductIDConsumable_localPrice_4 = string.Empty;
    public static string kProductIDConsumable_localPrice_5 = string.Empty;

    public void Awake()
    {
		// Instance keeps the first Purchaser created; later ones do not replace it.
		if(Instance == null){
			Instance = this;
		}
        // The check is on a static field, so a Purchaser that awakes after initialization has
        // finished skips it.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() 
    {
        // Guards against building and initializing the store twice once both handles are stored.
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Each product is registered as consumable, so it can be bought again, with its Google
        // Play ID tied to the GooglePlay store name.
        builder.AddProduct(kProductIDConsumable_1, ProductType.Consumable, new IDs(){
                { kProductNameGooglePlayConsumable_1, GooglePlay.Name },
            });
        builder.AddProduct(kProductIDConsumable_2, ProductType.Consumable, new IDs(){
                { kProductNameGooglePlayConsumable_2, GooglePlay.Name },
            });
        builder.AddProduct(kProductIDConsumable_3, ProductType.Consumable, new IDs(){
                { kProductNameGooglePlayConsumable_3, GooglePlay.Name },
            });
        builder.AddProduct(kProductIDConsumable_4, ProductType.Consumable, new IDs(){
                { kProductNameGooglePlayConsumable_4, GooglePlay.Name },
            });
        builder.AddProduct(kProductIDConsumable_5, ProductType.Consumable, new IDs(){
                { kProductNameGooglePlayConsumable_5, GooglePlay.Name },
            });
        
        // Initialization is asynchronous: this object is the listener, and the result arrives
        // later through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }
    
    
     /// <summary>
     /// Reads every price through the static controller, so it can only be called after
     /// OnInitialized has stored one.
     /// </summary>
     public static void OsveziCene(){
        // WithID looks up the product by its product ID, and the metadata supplies the price
        // string formatted for the store's locale.
        kProductIDConsumable_localPrice_1 = m_StoreController.products.WithID(kProductIDConsumable_1).metadata.localizedPriceString;
        kProductIDConsumable_localPrice_2 = m_StoreController.products.WithID(kProductIDConsumable_2).metadata.localizedPriceString;
        kProductIDConsumable_localPrice_3 = m_StoreController.products.WithID(kProductIDConsumable_3).metadata.localizedPriceString;
        kProductIDConsumable_localPrice_4 = m_StoreController.products.WithID(kProductIDConsumable_4).metadata.localizedPriceString;
        kProductIDConsumable_localPrice_5 = m_StoreController.products.WithID(kProductIDConsumable_5).metadata.localizedPriceString;

    }

    
    private static bool IsInitialized()
    {
        // Both handles come from OnInitialized together, so either being null means the store is
        // not ready yet.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    
    public static void BuyConsumable_1()
    {
        BuyProductID(kProductIDConsumable_1);
    }

    public static void BuyConsumable_2(){
        BuyProductID(kProductIDConsumable_2);
    }

    public static void BuyConsumable_3(){
        BuyProductID(kProductIDConsumable_3);
    }

     public static void BuyConsumable_4(){
        BuyProductID(kProductIDConsumable_4);
    }

     public static void BuyConsumable_5(){
        BuyProductID(kProductIDConsumable_5);
    }
	
    /// <summary>
    /// All five buy methods end up here. This only starts the purchase; the outcome arrives later
    /// through ProcessPurchase or OnPurchaseFailed. Errors are only logged, and the catch keeps any
    /// exception from reaching the calling button.
    /// </summary>
    private static void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                // product is null when the ID is unknown to the controller, and
                // availableToPurchase is false when the store does not offer it.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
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
        catch (System.Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
        
		// Restoring is attempted only on iPhone and macOS players, through the Apple extension;
		// every other platform logs and returns.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
           Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
            // The callback's flag reports only whether the restore request went through; restored
            // purchases themselves come back through ProcessPurchase.
            apple.RestoreTransactions((bool result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        // From here on, IsInitialized returns true and buying and price lookups can proceed.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // On failure the handles stay null, so every later buy or restore logs that the store is
        // not initialized.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

 
    /// <summary>
    /// Matches the product ID exactly and case-sensitively against each pack. For example, "art_3"
    /// adds 250 coins, reports 250 through AwardAfterVideoOrPurchase with PurchaseCompleted, and
    /// sends the "Coins3" event. An unrecognised ID is only logged.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_1, StringComparison.Ordinal))
        {
            Debug.Log("PrimljenaProdaja1.............. adding : " + kProduct_1_boughtAmount + "diamonds");
			
            // Coins are added before the award call, so the balance is already updated when
            // MainMenuCotrol is told the purchase completed.
            MainMenuCotrol.Instance.AddCoins(kProduct_1_boughtAmount);            
            MainMenuCotrol.Instance.AwardAfterVideoOrPurchase(CoinAwardEnum.PurchaseCompleted,kProduct_1_boughtAmount);
			AdManager.FlurryStackedEvent("IAP","Coins1");
        }
        
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_2, StringComparison.Ordinal)){
            Debug.Log("PrimljenaProdaja2.............. adding : " + kProduct_2_boughtAmount + "diamonds");
            
            MainMenuCotrol.Instance.AddCoins(kProduct_2_boughtAmount);
            MainMenuCotrol.Instance.AwardAfterVideoOrPurchase(CoinAwardEnum.PurchaseCompleted, kProduct_2_boughtAmount);
			AdManager.FlurryStackedEvent("IAP","Coins2");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_3, StringComparison.Ordinal)){
            Debug.Log("PrimljenaProdaja3.............. adding : " + kProduct_3_boughtAmount + "diamonds");
            
            MainMenuCotrol.Instance.AddCoins(kProduct_3_boughtAmount);
            MainMenuCotrol.Instance.AwardAfterVideoOrPurchase(CoinAwardEnum.PurchaseCompleted, kProduct_3_boughtAmount);
			AdManager.FlurryStackedEvent("IAP","Coins3");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_4, StringComparison.Ordinal)){
            Debug.Log("PrimljenaProdaja4.............. adding : " + kProduct_4_boughtAmount + "diamonds");
            
            MainMenuCotrol.Instance.AddCoins(kProduct_4_boughtAmount);
            MainMenuCotrol.Instance.AwardAfterVideoOrPurchase(CoinAwardEnum.PurchaseCompleted, kProduct_4_boughtAmount);
			AdManager.FlurryStackedEvent("IAP","Coins4");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_5, StringComparison.Ordinal)){
            Debug.Log("PrimljenaProdaja5.............. adding : " + kProduct_5_boughtAmount + "diamonds");
            
            MainMenuCotrol.Instance.AddCoins(kProduct_5_boughtAmount);
            MainMenuCotrol.Instance.AwardAfterVideoOrPurchase(CoinAwardEnum.PurchaseCompleted, kProduct_5_boughtAmount);
			AdManager.FlurryStackedEvent("IAP","Coins5");
        }

        else 
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Returned in every branch, including an unrecognised product, telling Unity IAP that the
        // purchase has been handled rather than left pending.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Every failure, whatever the product, sends an Error award with amount 0 to
        // MainMenuCotrol before the reason is logged.
        MainMenuCotrol.Instance.AwardAfterVideoOrPurchase(CoinAwardEnum.Error, 0);
        
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
