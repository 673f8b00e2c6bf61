/*
 * Connects the game to Unity IAP for three subscription products: it sets up the store, starts
 * purchases, and turns purchases and receipts into the player's subscription flag. Awake keeps one
 * persistent instance and calls InitializePurchasing. Unity IAP then calls back OnInitialized or
 * OnInitializeFailed, and later ProcessPurchase or OnPurchaseFailed for each purchase.
 * OnInitialized stores the controller and extension provider in static fields, re-checks the
 * receipt of every owned subscription, and builds the price list. It then answers the listeners
 * that GetIAPDataList queued before loading finished. Purchase stores its listener under the
 * product ID so the later callback can find it, and shows the loading panel that the completion
 * and failure paths hide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.MiniJson;

/// <summary>
/// Price entry handed to listeners; OnInitialized sets only sku (the store-specific ID) and price
/// (the localized price string), so index, reward, value and productType keep their defaults unless
/// Unity serialization fills them.
/// </summary>
[System.Serializable]
public class IAPData
{
    [SerializeField]
    private int index;
    [SerializeField]
    public string sku;
    [SerializeField]
    private int reward;
    [SerializeField]
    private int value;
    [SerializeField]
    private int productType;
    [SerializeField]
    public string price;

    public int Index
    {
        get { return index; }
    }

    public string Sku
    {
        get { return sku; }
    }

    public int Reward
    {
        get { return reward; }
    }

    public int Value
    {
        get { return value; }
    }

    public int ProductType
    {
        get { return productType; }
    }

    public string Price
    {
        get { return price; }
    }
}

public class IAPHelper : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Listeners that asked for the product list before loading finished; OnInitialized drains it
    /// with RequestComplete, OnInitializeFailed drains it with RequestFailed.
    /// </summary>
    private Queue<IIAPHelperListener> waitingListenerQueue = new Queue<IIAPHelperListener>();

    /// <summary>
    /// Static so it outlives any one instance; Awake and IsInitialized check whether it is null to
    /// decide whether the store is already set up.
    /// </summary>
    private static IStoreController m_StoreController = null;

    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Null until OnInitialized assigns it; ContinuePromotionalPurchases depends on it being set.
    /// </summary>
    private IAppleExtensions m_AppleExtensions;
    private IGooglePlayStoreExtensions m_GooglePlayStoreExtensions;

    private List<IAPData> allIapDataList = new List<IAPData>();

    /// <summary>
    /// One listener per product ID: a second Purchase for the same ID replaces the first, and this
    /// class never removes entries, so any later ProcessPurchase or OnPurchaseFailed for that ID
    /// reaches the stored listener again.
    /// </summary>
    public Dictionary<string, IIAPHelperListener> purchaseListenerDict = new Dictionary<string, IIAPHelperListener>();

    /// <summary>
    /// Reset to false in Awake and set to true only at the end of OnInitialized; GetIAPDataList
    /// uses it to choose between returning the list and queueing the caller.
    /// </summary>
    private bool mIAPLoaded = false;

    public bool iapLoaded
    {
        get
        {
            return mIAPLoaded;
        }
        set
        {
            mIAPLoaded = value;
        }
    }

    private static IAPHelper _instance = null;

    public static IAPHelper Instance
    {
        get
        {
            // Lazy lookup: it reuses a component already in the scene; otherwise it creates a
            // persistent GameObject, and that component's Awake runs during AddComponent and
            // starts store initialization.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(IAPHelper)) as IAPHelper;

                if (_instance == null)
                {
                    Debug.LogWarning("CANNOT FIND IAPHELPER");
                    GameObject container = new GameObject("IAPHelper");
                    _instance = container.AddComponent<IAPHelper>();
                    DontDestroyOnLoad(container);
                }
            }

            return _instance;
        }
    }

    void Awake()
    {
        // FindObjectsOfType also counts this instance, so a length above 1 means another IAPHelper
        // exists; DestroyImmediate(this) removes only this component and leaves its GameObject in
        // place.
        IAPHelper[] objs = FindObjectsOfType<IAPHelper>();
        Debug.Log(objs.Length);
        if (objs.Length > 1)
        {
            DestroyImmediate(this);
            Debug.Log("IAPHelper Self Destroyed");
            return;
        }
        Debug.Log("IAPHelper DontDestroyOnLoad");
        DontDestroyOnLoad(gameObject);
        iapLoaded = false;
        // Because the controller is static, initialization runs once per session even if a new
        // instance is created later.
        if (m_StoreController == null)
        {
            this.InitializePurchasing();
        }
    }

    void OnDestroy()
    {

    }

    public bool IsInitialized()
    {
        Debug.Log("IsInitialized()");
        Debug.Log(string.Format("controller : {0}, extensions : {1}", m_StoreController, m_StoreExtensionProvider));
        // Both fields are assigned together in OnInitialized, so this is true only after
        // initialization has succeeded.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void InitializePurchasing()
    {
        Debug.Log("IAPHelper::InitializePurchasing()");
        //If We already Initializing, Do Not Doing This
        if (IsInitialized())
        {
            return;
        }


        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        //Add Product.
        builder.AddProduct("invaders2048.subscription.week", ProductType.Subscription, new IDs
        {
            { "invaders2048.subscription.week", AppleAppStore.Name },
            { "invaders2048.subscription.week", GooglePlay.Name },
        });

        // Each product uses one ID on both stores, so definition.id and storeSpecificId are the
        // same string; these literals must match the ones compared in ProcessPurchasedIapReward,
        // or buying that product sets no subscription flag.
        builder.AddProduct("invaders2048.subscription.month", ProductType.Subscription, new IDs
        {
            { "invaders2048.subscription.month", AppleAppStore.Name },
            { "invaders2048.subscription.month", GooglePlay.Name },
        });

        builder.AddProduct("nvaders2048.subscription.year", ProductType.Subscription, new IDs
        {
            { "nvaders2048.subscription.year", AppleAppStore.Name },
            { "nvaders2048.subscription.year", GooglePlay.Name },
        });

        // Registered before Initialize, so the interceptor is in place when the store starts;
        // OnPromotionalPurchase then resumes the held purchase after a delay.
        builder.Configure<IAppleConfiguration>().SetApplePromotionalPurchaseInterceptorCallback(OnPromotionalPurchase);     //기존에 결제하지 않는 사용자가 구독 제안 화면에서 구독 제품 선택했을떄 호출.
        Debug.Log("Setting Apple promotional purchase interceptor callback");

        // Call OnInitialized when the initialization finishes succesfully or OnInitializeFailed if it does not.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// 일반 구독이 아닌 선택 구매 시 구독 팝업에서 옵션 선택에서 호출되는 함수
    /// </summary>
    /// <param name="_skuKey"></param>
    /// <param name="_listener"></param>
    public void Purchase(string _skuKey, IIAPHelperListener _listener)
    {
        // The panel shown here is hidden by the immediate failure branch below, or later by
        // ProcessPurchase or OnPurchaseFailed.
        SceneSingleton<LoadingUIPannel>.Instance.Show();
        // Stored before the purchase starts, because the result comes back later and is looked up
        // by this same ID.
        purchaseListenerDict[_skuKey] = _listener;

        // False means no purchase was started (not initialized, unknown ID, or not available), so
        // no store callback will follow and the failure is reported here.
        if (!BuyProductID(_skuKey))
        {
            _listener.PurchaseFailed(_skuKey);
            SceneSingleton<LoadingUIPannel>.Instance.Hide();
        }
    }

    /// <summary>
    /// 계정 구매 요청 함수(Apple store에요청)
    /// </summary>
    /// <param name="productId"></param>
    /// <returns></returns>
    private bool BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                // Returns at once; the outcome arrives through ProcessPurchase or
                // OnPurchaseFailed, so returning true only means the purchase was started.
                m_StoreController.InitiatePurchase(product);

                // Asynchronously.
                return true;
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                return false;
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            return false;
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // definition.id is the same key that Purchase used in purchaseListenerDict.
        string sku = args.purchasedProduct.definition.id;

        // Applied before the listener is told, so the listener already sees the updated
        // subscription flag; this also runs for purchases delivered without a Purchase call, such
        // as restored ones, which reach a listener only if one is stored for that ID.
        ProcessPurchasedIapReward(sku);

        if (purchaseListenerDict.ContainsKey(sku))
        {
            IIAPHelperListener listener = purchaseListenerDict[sku];
            listener.PurchaseComplete(sku);
        }

        Debug.Log("IAPHelper::ProcessPurchase: " + sku);

        SceneSingleton<LoadingUIPannel>.Instance.Hide();
        // Complete tells Unity IAP the purchase is handled and should not be delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void RestorePurchase()
    {
        SceneSingleton<LoadingUIPannel>.Instance.Show();
        if (!IsInitialized())
        {
            // Calls the restore callback directly with false so the panel shown above is still
            // hidden.
            OnTransactionsRestored(false);
            return;
        }
        // Restored purchases come back through ProcessPurchase, which sets the flag;
        // OnTransactionsRestored then reports only whether the restore call succeeded.
        m_StoreExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(OnTransactionsRestored);
    }

    //복원 끝의 콜백
    void OnTransactionsRestored(bool success)
    {
        // Hidden whether or not the restore succeeded.
        SceneSingleton<LoadingUIPannel>.Instance.Hide();
        Debug.Log("IAppleExtensions->RestoreTransactions Callback ::" + success);
    }

    void OnDeferred(Product item)
    {
        // Only logs; it does not hide the loading panel.
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    void OnPromotionalPurchase(Product item)
    {
        Debug.Log("Attempted promotional purchase: " + item.definition.id);

        // The purchase stays on hold until the coroutine calls ContinuePromotionalPurchases.
        StartCoroutine(ContinuePromotionalPurchases());
    }

    IEnumerator ContinuePromotionalPurchases()
    {
        Debug.Log("Continuing promotional purchases in 5 seconds");
        yield return new WaitForSeconds(5);
        Debug.Log("Continuing promotional purchases now");

        //Now open Promotional purchase
        //This tells the system that we are ready to continue the purchase that had
        //been deferred.
        //If you never call this, the transaction will remain indefinitely deferred.
        //If you make a second call, nothing will happen
        //If you do nothing, the deferred transactions will be presented the next time
        //the store is initialized, regardless of whether you had marked them as read, 
        //they are stored in teh device receipt
        //If you don't implement he handler at all, they will be presented in the
        //first 5 seconds.
        m_AppleExtensions.ContinuePromotionalPurchases();
    }

    /// <summary>
    /// Google Play 서비스 초기화 콜백함수
    /// </summary>
    /// <param name="controller"></param>
    /// <param name="extensions"></param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Runs once Unity IAP is ready; from here on IsInitialized returns true and BuyProductID
        // can start purchases.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        Debug.Log(string.Format("controller : {0}, extensions : {1}", m_StoreController, m_StoreExtensionProvider));
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        m_GooglePlayStoreExtensions = extensions.GetExtension<IGooglePlayStoreExtensions>();

        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        // Introductory price data keyed by storeSpecificId, passed to SubscriptionManager when a
        // product has an entry.
        Dictionary<string, string> dictionary = m_AppleExtensions.GetIntroductoryPriceDictionary();
        
        Debug.Log("Available items:");
        // Set when any owned subscription still has time left; the block after the loop uses it to
        // take back the subscription flag.
        bool is_vaild_subscription = false;
        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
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
                //Apple에 상품 가능 상태 설정. AppleStorePromotionVisibility.Show를 사용하면 나타납니다.
                m_AppleExtensions.SetStorePromotionVisibility(item, AppleStorePromotionVisibility.Show);

                // A non-null receipt means the store reports the product as owned; only those are
                // checked.
                if (item.receipt != null)
                {
                    if (item.definition.type == ProductType.Subscription)
                    {
                        if (checkIfProductIsAvailableForSubscriptionManager(item.receipt))
                        {
                            // Null when the dictionary is missing or has no entry for this
                            // product; SubscriptionManager is then built without introductory
                            // price data.
                            string intro_json = (dictionary == null || !dictionary.ContainsKey(item.definition.storeSpecificId)) ? null : dictionary[item.definition.storeSpecificId];
                            SubscriptionManager p = new SubscriptionManager(item, intro_json);
                            SubscriptionInfo info = p.getSubscriptionInfo();
                            Debug.Log("product id is: " + info.getProductId());
                            Debug.Log("purchase date is: " + info.getPurchaseDate());
                            Debug.Log("subscription next billing date is: " + info.getExpireDate());
                            Debug.Log("is subscribed? " + info.isSubscribed().ToString());
                            Debug.Log("is expired? " + info.isExpired().ToString());
                            Debug.Log("is cancelled? " + info.isCancelled());
                            Debug.Log("product is in free trial peroid? " + info.isFreeTrial());
                            Debug.Log("product is auto renewing? " + info.isAutoRenewing());
                            Debug.Log("subscription remaining valid time until next billing date is: " + info.getRemainingTime());
                            Debug.Log("is this product in introductory price period? " + info.isIntroductoryPricePeriod());
                            Debug.Log("the product introductory localized price is: " + info.getIntroductoryPrice());
                            Debug.Log("the product introductory price period is: " + info.getIntroductoryPricePeriod());
                            Debug.Log("the number of product introductory price period cycles is: " + info.getIntroductoryPricePeriodCycles());

                            // Both tests must pass: Result.True from isSubscribed and more than
                            // zero seconds left. For example, a subscription that expired an hour
                            // ago fails the second test and grants nothing.
                            if (info.isSubscribed() == Result.True)
                            {
                                if (info.getRemainingTime().TotalSeconds > 0)
                                {
                                    ProcessPurchasedIapReward(info.getProductId());
                                    is_vaild_subscription = true;
                                }
                            }
                        }
                        else
                        {
                            Debug.Log("This product is not available for SubscriptionManager class, only products that are purchase by 1.19+ SDK can use this class.");
                        }

                    }
                    else
                    {
                        Debug.Log("the product is not a subscription product");
                    }
                }
                else
                {
                    Debug.Log("the product should have a valid receipt");
                }
            }
        }

        // Revokes a stored subscription that no receipt still supports; IsShowSubscriptionPopup
        // acts as a latch, so the popup is sent at most once while it stays true.
        if (!is_vaild_subscription && UserDataManager.Instance.IsSubscriptionUser)
        {
            UserDataManager.Instance.IsSubscriptionUser = false;
            if (!UserDataManager.Instance.IsShowSubscriptionPopup)
            {
                SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_Subscription_Full_Popup);
                UserDataManager.Instance.IsShowSubscriptionPopup = true;
            }
        }

        if (allIapDataList == null)
            allIapDataList = new List<IAPData>();

        // Cleared so that running OnInitialized again rebuilds the list instead of adding
        // duplicates.
        allIapDataList.Clear();
        ProductCollection all = m_StoreController.products;
        // Covers every product, including ones not available for purchase, unlike the receipt loop
        // above.
        foreach (Product prod in all.all)
        {
            IAPData iapData = new IAPData();
            iapData.sku = prod.definition.storeSpecificId;
            iapData.price = prod.metadata.localizedPriceString;
            allIapDataList.Add(iapData);
        }

        // Set before the queue is drained, so a listener that calls GetIAPDataList from
        // RequestComplete gets the list and is not queued again.
        iapLoaded = true;

        while (waitingListenerQueue.Count > 0)
        {
            IIAPHelperListener listener = waitingListenerQueue.Dequeue();

            listener.RequestComplete(allIapDataList);
        }

    }

    /// <summary>
    /// unity IAP의 IAPDemo 파일에서 가져옴. 구독 계정인지 체크하는 함수.
    /// </summary>
    /// <param name="receipt"></param>
    /// <returns></returns>
    private bool checkIfProductIsAvailableForSubscriptionManager(string receipt)
    {
        // The receipt is Unity IAP's JSON wrapper; both "Store" and "Payload" are needed before
        // anything else is read.
        var receipt_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
        if (!receipt_wrapper.ContainsKey("Store") || !receipt_wrapper.ContainsKey("Payload"))
        {
            Debug.Log("The product receipt does not contain enough information");
            return false;
        }
        var store = (string)receipt_wrapper["Store"];
        var payload = (string)receipt_wrapper["Payload"];

        if (payload != null)
        {
            // Google Play receipts must pass the nested checks; App Store, Amazon and Mac App
            // Store receipts are accepted as they are; any other store returns false.
            switch (store)
            {
                case GooglePlay.Name:
                    {
                        var payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
                        if (!payload_wrapper.ContainsKey("json"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the 'json' field is missing");
                            return false;
                        }
                        // The payload's "json" field is itself a JSON string and must be decoded
                        // again; its developerPayload is a third nested JSON string, decoded on
                        // the line below.
                        var original_json_payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode((string)payload_wrapper["json"]);
                        if (original_json_payload_wrapper == null || !original_json_payload_wrapper.ContainsKey("developerPayload"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the 'developerPayload' field is missing");
                            return false;
                        }
                        var developerPayloadJSON = (string)original_json_payload_wrapper["developerPayload"];
                        var developerPayload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(developerPayloadJSON);
                        // Both keys must be present for SubscriptionManager to read this receipt.
                        if (developerPayload_wrapper == null || !developerPayload_wrapper.ContainsKey("is_free_trial") || !developerPayload_wrapper.ContainsKey("has_introductory_price_trial"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the product is not purchased using 1.19 or later");
                            return false;
                        }
                        return true;
                    }
                case AppleAppStore.Name:
                case AmazonApps.Name:
                case MacAppStore.Name:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        return false;
    }

    /// <summary>
    /// Google Play 서비스 초기화 실패 콜백함수
    /// </summary>
    /// <param name="error"></param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // mIAPLoaded stays false, so later GetIAPDataList calls queue again and wait for a later
        // OnInitialized.
        Debug.Log("OnInitializeFailed InitializationFailureReason : " + error);

        while (waitingListenerQueue.Count > 0)
        {
            IIAPHelperListener listener = waitingListenerQueue.Dequeue();

            listener.RequestFailed();
        }
    }

    /// <summary>
    /// 결제가 실패했을 경우
    /// </summary>
    /// <param name="product"></param>
    /// <param name="failureReason"></param>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // The log shows storeSpecificId, while the listener lookup below uses definition.id; with
        // the IDs registered above, the two are the same.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        // 결제 실패한 경우 콜백을 호출해주는 처리를 추가함.
        string sku = product.definition.id;

        // With no stored listener, the failure is only logged and the panel hidden.
        if (purchaseListenerDict.ContainsKey(sku))
        {
            IIAPHelperListener listener = purchaseListenerDict[sku];
            listener.PurchaseFailed(sku);
        }
        SceneSingleton<LoadingUIPannel>.Instance.Hide();
    }

    /// <summary>
    /// Called from ProcessPurchase and from the receipt check in OnInitialized; it only ever sets
    /// the flag to true, and revoking happens in OnInitialized.
    /// </summary>
    private void ProcessPurchasedIapReward(string sku)
    {
        // 구독 상품인 경우 ( 3개의 상품 입력 09.06 )
        if (sku == "invaders2048.subscription.week" || sku == "invaders2048.subscription.month" || sku == "nvaders2048.subscription.year")
        {
            UserDataManager.Instance.IsSubscriptionUser = true;
            // 배너광고 제거.
            if (SceneSingleton<AdsBannerManager>.Instance != null)
            {
                SceneSingleton<AdsBannerManager>.Instance.Hide();
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Local Data List for IAP
    /// </summary>
    /// <param name="_listener"></param>
    /// <returns></returns>
    public List<IAPData> GetIAPDataList(IIAPHelperListener _listener)
    {
        // Returns null while loading, so callers must handle null and wait: the queued listener
        // later receives the list through RequestComplete, or a RequestFailed call.
        if (!mIAPLoaded)
        {
            waitingListenerQueue.Enqueue(_listener);
            return null;
        }

        return allIapDataList;
    }
}
