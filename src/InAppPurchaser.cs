/*
 * Waits for the shop list, then registers each shop item that has a USD price with Unity IAP as a
 * product named prefix plus Id. OnInitialized stores the controller that GetProduct and BuyItem
 * need, so a purchase asked for before that only logs. A finished purchase of the NOADS item
 * switches ads off in PlayerData and tells the home and end-level screens.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases: every shop item priced in USD is a store product "com.example.game.pk" + Id.
/// </summary>
public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    public static InAppPurchaser instance;

    public const string PRODUCT_PREFIX = "com.example.game.pk";

    IStoreController storeController;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Only the kept instance starts the store, so a duplicate that is being destroyed never
        // initializes a second listener.
        if (instance != this) return;
        StartCoroutine(InitWhenShopLoaded());
    }

    // The shop list is filled once remote config has loaded.
    IEnumerator InitWhenShopLoaded()
    {
        // Polls once per frame; while the list stays null or empty, no product is registered and
        // no purchase can start.
        while (GSetting.ListShopItem == null || GSetting.ListShopItem.Count == 0)
        {
            yield return null;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (ShopItem item in GSetting.ListShopItem)
        {
            if (GetUsdPrice(item) != null)
            {
                // The no-ads item is registered as NonConsumable and bought once; every other item
                // is Consumable and can be bought again.
                builder.AddProduct(PRODUCT_PREFIX + item.Id, item.EarnType == Currency.NOADS ? ProductType.NonConsumable : ProductType.Consumable);
            }
        }
        UnityPurchasing.Initialize(this, builder);
    }

    // The price entry of type USD, or null.
    static JSONObject GetUsdPrice(ShopItem item)
    {
        for (int i = 0; i < item.Price.Count; i++)
        {
            // Compares with the enum's name, so an entry whose priceType is "USD" matches; the
            // first such entry wins.
            if (item.Price[i].GetField("priceType").str == Currency.USD.ToString())
            {
                return item.Price[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The store's product, or null before the store is ready.
    /// </summary>
    public Product GetProduct(string id)
    {
        if (storeController == null) return null;
        return storeController.products.WithID(id);
    }

    public void BuyItem(ShopItem item)
    {
        string id = PRODUCT_PREFIX + item.Id;
        JSONObject usd = GetUsdPrice(item);
        // The invariant culture logs 0.99 with a dot on any device locale; an item with no USD
        // price reports an empty price.
        AnalyticHelper.IAP_Click(id, item.EarnType.ToString(), usd != null ? usd.GetField("price").f.ToString(CultureInfo.InvariantCulture) : string.Empty);

        Product product = GetProduct(id);
        if (product == null)
        {
            Debug.Log("IAP: product not available " + id);
            return;
        }
        storeController.InitiatePurchase(product);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAP: initialized");
        storeController = controller;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string id = args.purchasedProduct.definition.id;
        Debug.Log("IAP: purchased " + id);

        foreach (ShopItem item in GSetting.ListShopItem)
        {
            // Ids are matched by rebuilding prefix plus Id; only NOADS has an effect here, and any
            // other matched item just ends the loop.
            if (PRODUCT_PREFIX + item.Id != id) continue;

            if (item.EarnType == Currency.NOADS)
            {
                PlayerData.SetAdsOn(false);
                if (HomeController.Instance)
                {
                    HomeController.Instance.OnNoAdsIAPDone();
                }
                if (EndLevel.Instance)
                {
                    EndLevel.Instance.OnIAPDone();
                }
            }
            break;
        }
        // Complete is returned for every purchase, even one that matches no shop item.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("IAP: purchase failed " + (product != null ? product.definition.id : string.Empty) + " " + reason);
    }
}
