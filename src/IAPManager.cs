using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells the one non-consumable 'no ads' product; set as instance in Awake so titleHUD's buttons
/// can reach it.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager instance { get; private set; }
    public const string noAds = "noads";

    private IStoreController _store;
    private IExtensionProvider _extensions;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(noAds, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyNonConsumable()
    {
        if (_store != null) _store.InitiatePurchase(noAds);
    }

    public void RestorePurchases()
    {
        if (_extensions != null) _extensions.GetExtension<IAppleExtensions>().RestoreTransactions(null);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _store = controller;
        _extensions = extensions;
    }

    /// <summary>
    /// Bought or restored: titleHUD and levelManager show no more ads, and the button goes.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (args.purchasedProduct.definition.id == noAds)
        {
            PlayerPrefs.SetInt("showAds", 0);
            titleHUD.instance.NoAdsBtn.SetActive(false);
        }
        return PurchaseProcessingResult.Complete;
    }

    // A failed purchase changes nothing.
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
    }
}
