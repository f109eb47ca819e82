/*
 * Wraps Unity IAP for one consumable product. Awake registers the product, builds the receipt
 * validator and starts initialization with this object as the store listener. OnInitialized then
 * stores the controller that every lookup and purchase needs. Purchase allows one purchase at a
 * time through m_purchaseInProgress, which the success and failure callbacks clear. Results reach
 * the game through static events, which are cleared whenever a scene unloads or this object is
 * destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;

public class IAPManager : MonoBehaviour, IStoreListener {
    #region CONST_VALUES

    /// <summary>
    /// Used both as the product id and as its Google Play store-specific id.
    /// </summary>
    public static readonly string LIVES_PRODUCT = "5.more.lives";

    #endregion

    #region EVENTS

    /// <summary>
    /// These three are raised only from ProcessPurchase, for validated Google Play receipts,
    /// according to each receipt's purchase state.
    /// </summary>
    public static event Action OnPurchaseComplete;
    public static event Action OnPurchaseRefunded;
    public static event Action OnPurchaseCancel;
    /// <summary>
    /// Raised when a purchase starts and again when one is requested while another is still
    /// pending.
    /// </summary>
    public static event Action OnPurchaseInProcess;
    /// <summary>
    /// Carries a user-facing message built from the failure reason.
    /// </summary>
    public static event Action<string> OnPurchaseError;

    #endregion

    #region INTERNAL_VARS

    private IStoreController m_controller;
    /// <summary>
    /// Set when a purchase is initiated and cleared by ProcessPurchase or OnPurchaseFailed; while
    /// it is set, new requests are refused.
    /// </summary>
    private bool m_purchaseInProgress;
    private bool m_isGooglePlayStoreSelected;
    private CrossPlatformValidator validator;

    #endregion

    #region PROPERTIES
    /// <summary>
    /// Set to the latest IAPManager whose Awake ran.
    /// </summary>
    public static IAPManager Instance { get; set; }
    public bool IsAndroid {
        get {
            var standardPurchasingModule = StandardPurchasingModule.Instance();
            // True only on an Android device whose purchasing module targets Google Play; receipt
            // validation depends on it.
            return (Application.platform == RuntimePlatform.Android) && (standardPurchasingModule.androidStore == AndroidStore.GooglePlay);
        }
    }


    #endregion

    #region PUBLIC_METHODS

    /// <summary>
    /// Linear search over all products by id, returning null when none matches; OnInitialized must
    /// have run, since only it sets m_controller.
    /// </summary>
    public Product GetProduct(string identifier) {
        Product[] products = m_controller.products.all;

        foreach (Product product in products) {
            if (product != null && product.definition.id == identifier) {
                return product;
            }
        }

        return null;
    }

    #endregion

    #region STORE_LISTENER_RESULT_METHODS
    /// <summary>
    /// Called when Unity IAP is ready to make purchases.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        m_controller = controller;

        Debug.Log("Available items:");
        foreach (var item in controller.products.all) {
            if (item.availableToPurchase) {
                Debug.Log(string.Join(" - ",
                    new[]
                    {
                        item.metadata.localizedTitle,
                        item.metadata.localizedDescription,
                        item.metadata.isoCurrencyCode,
                        item.metadata.localizedPrice.ToString(),
                        item.metadata.localizedPriceString,
                        item.transactionID,
                        item.receipt
                    }));
            }
        }

        // The loop above logs only products that can be bought; this logs every product
        // definition.
        LogProductDefinitions();
    }

    /// <summary>
    /// Called when Unity IAP encounters an unrecoverable initialization error.
    ///
    /// Note that this will not be called if Internet is unavailable; Unity IAP
    /// will attempt initialization until it becomes available.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("Billing failed to initialize!");
        switch (error) {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r) {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user.
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);

        // Clearing the flag first lets a new purchase be requested right away.
        m_purchaseInProgress = false;

        // Without subscribers nothing is raised, and a reason with no case below raises no message
        // either.
        if (OnPurchaseError != null) {
            switch (r) {
                case PurchaseFailureReason.ExistingPurchasePending:
                    OnPurchaseError("There is already a purchase pending.");
                    break;
                case PurchaseFailureReason.PaymentDeclined:
                    OnPurchaseError("The payment was declined");
                    break;
                case PurchaseFailureReason.ProductUnavailable:
                    OnPurchaseError("The product is unavailabe");
                    break;
                case PurchaseFailureReason.PurchasingUnavailable:
                    OnPurchaseError("Purchase is unavailable");
                    break;
                case PurchaseFailureReason.SignatureInvalid:
                    OnPurchaseError("The signature is invalid");
                    break;
                case PurchaseFailureReason.UserCancelled:
                    OnPurchaseError("The purchase has not been done");
                    break;
                case PurchaseFailureReason.Unknown:
                    OnPurchaseError("There has been an error in the purchase process. Try again later.");
                    break;
            }
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        // A consumable product has been purchased by this user.
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);

        // Cleared before validation, so a failed validation still frees the next purchase.
        m_purchaseInProgress = false;

        // Outside Google Play no receipt is checked and no event is raised; the purchase is simply
        // marked complete.
        if (m_isGooglePlayStoreSelected) {
            try {
                // Validate throws IAPSecurityException for a receipt it cannot verify; the catch
                // below logs it and completes without raising any event.
                IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                Debug.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result) {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);

                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                    if (null != google) {
                        Debug.Log(google.purchaseState);
                        Debug.Log(google.purchaseToken);
                    }

                    // Each validated receipt raises its own event, so a result holding two
                    // Purchased receipts raises OnPurchaseComplete twice.
                    switch (google.purchaseState) {
                        case GooglePurchaseState.Purchased: {
                            if (OnPurchaseComplete != null) {
                                OnPurchaseComplete();
                            }
                            break;
                        }
                        case GooglePurchaseState.Refunded: {
                            if (OnPurchaseRefunded != null) {
                                OnPurchaseRefunded();
                            }
                            break;
                        }
                        case GooglePurchaseState.Cancelled: {
                            if (OnPurchaseCancel != null) {
                                OnPurchaseCancel();
                            }
                            break;
                        }
                    }
                }

            } catch (IAPSecurityException) {
                Debug.Log("Invalid receipt, not unlocking content");
                return PurchaseProcessingResult.Complete;
            }
        }

        // Complete tells Unity IAP the purchase is finished, so this consumable is not handed to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    #endregion

    #region PURCHASE

    public bool IsValidProduct(int productIndex) {
        // Valid indices run from 0 to the product count minus one; with one product only 0 passes.
        return -1 < productIndex && productIndex < m_controller.products.all.Length;
    }

    public void Purchase(string identifier) {
        // A request made while one is pending is refused but still raises OnPurchaseInProcess and
        // logs a wait message.
        if (m_purchaseInProgress) {
            string message = "Please wait, purchasing ...";
            if (OnPurchaseInProcess != null) {
                OnPurchaseInProcess();
            }
            Debug.Log(message);
            return;
        }

        Product productWih = m_controller.products.WithID(identifier);

        // Unknown ids and products the store marks as not purchasable are rejected before the flag
        // is set.
        if (productWih == null || productWih.availableToPurchase == false) {
            Debug.LogError("The product does not exists or the identifier is not valid");
            return;
        }
        // Set before InitiatePurchase, so the guard above covers the whole purchase until a
        // callback clears it.
        m_purchaseInProgress = true;

        if (OnPurchaseInProcess != null) {
            OnPurchaseInProcess();
        }
        m_controller.InitiatePurchase(productWih);
    }
    #endregion

    #region MONOBEHAVIOUR

    private void Awake() {
        Instance = this;

        StandardPurchasingModule standardPurchasingModule = StandardPurchasingModule.Instance();
        // Chooses the UI mode of Unity IAP's fake store.
        standardPurchasingModule.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(standardPurchasingModule);

        Debug.Log(Application.platform.ToString());

        builder.AddProduct(LIVES_PRODUCT, ProductType.Consumable, new IDs {
            { LIVES_PRODUCT, GooglePlay.Name },
        });

        // Each scene unload clears the static events, so handlers from the unloaded scene are
        // dropped and must subscribe again.
        SceneManager.sceneUnloaded += (Scene unloadedScene) => {
            Debug.Log("Unloaded scene: " + unloadedScene.name + " and events cleaned");
            CleanEvents();
        };

        //Checks if it's android (we are checking the runtimeplatform and the android store
        m_isGooglePlayStoreSelected = IsAndroid;

        // Built from the app's Google Play and Apple data plus its bundle identifier;
        // ProcessPurchase uses it only on Google Play.
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);


        // Initialization runs asynchronously and reports back through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    void OnDestroy() {
        CleanEvents();
    }
    #endregion

    #region PRIVATE METHODS
    /// <summary>
    /// Assigns null to each static event, dropping all subscribers at once.
    /// </summary>
    private void CleanEvents() {
        OnPurchaseComplete = null;
        OnPurchaseRefunded = null;
        OnPurchaseCancel = null;
        OnPurchaseInProcess = null;
        OnPurchaseError = null;
    }

    private void LogProductDefinitions() {
        var products = m_controller.products.all;
        foreach (var product in products) {
            Debug.Log(string.Format("id: {0}\nstore-specific id: {1}\ntype: {2}\n", product.definition.id, product.definition.storeSpecificId, product.definition.type.ToString()));
        }
    }
    #endregion
}
