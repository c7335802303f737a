/*
 * Sells one non-consumable product and three consumable coin packs through Unity IAP, and shows
 * the results in the UI under this object's "Bg" child. Start registers the four product IDs.
 * Unity IAP then calls OnInitialized or OnInitializeFailed, and later ProcessPurchase or
 * OnPurchaseFailed for each purchase started by the public buy methods. The store controller and
 * extension provider are static, so all Purchaser instances share one initialization until Destroy
 * clears them. Failures are routed to SetError, which fills in and shows the "Bg/Error" panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class Purchaser: MonoBehaviour, IStoreListener
{

	private static string remove_ads = "remove_ads";
	private static string coins_100 = "100_coins";
	private static string coins_220 = "220_coins";
	private static string coins_450 = "450_coins";
	/// <summary>
	/// Static and set only by OnInitialized, so while it is set a later Purchaser skips
	/// initialization in Start.
	/// </summary>
	private static IStoreController m_StoreController; 
	private static IExtensionProvider m_StoreExtensionProvider; 
	/// <summary>
	/// Set when remove_ads is found with a receipt during initialization or when its purchase is
	/// processed; after that RemoveAds does nothing.
	/// </summary>
	private bool removeAdshasReceipt = false;

	void Start()
	{
		// Only the first instance, or the first one after Destroy, starts initialization here.
		if (m_StoreController == null)
		{
			InitializePurchasing(false);
		}
	}

	public void Destroy(){
		// Clearing both makes IsInitialized false, so the next Start or InitializePurchasing call
		// registers the products again.
		m_StoreController = null;
		m_StoreExtensionProvider = null;
	}

	public void InitializePurchasing(bool tryAgain) 
	{
		// With tryAgain true, initialization runs again even when both static references are
		// already set.
		if (IsInitialized() && (!tryAgain))
		{
			return;
		}
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(remove_ads, ProductType.NonConsumable);
		builder.AddProduct(coins_100, ProductType.Consumable);
		builder.AddProduct(coins_220, ProductType.Consumable);
		builder.AddProduct(coins_450, ProductType.Consumable);
		// The result arrives later in OnInitialized or OnInitializeFailed; buying before then
		// sends a store error with the retry option to SetError.
		UnityPurchasing.Initialize (this, builder);
	}

	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void RemoveAds()
	{
		if (!removeAdshasReceipt) {
			BuyProductID (remove_ads);
		} 
	}

	public void Coins100()
	{
		BuyProductID(coins_100);
	}

	public void Coins220()
	{
		BuyProductID(coins_220);
	}

	public void Coins450()
	{
		BuyProductID(coins_450);
	}

	void BuyProductID(string productId)
	{
		// If Purchasing has been initialized ...
		if (IsInitialized())
		{
			// ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
			Product product = m_StoreController.products.WithID(productId);

			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase)
			{
				// ... buy the product.
				m_StoreController.InitiatePurchase(product);
			}
			// Otherwise ...
			else
			{
				// ... report the product look-up failure situation
				SetError("Not purchasing product, either is not found or is not available for purchase", false);
			}
		}
		// Otherwise ...
		else
		{
			// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initiailization.
			SetError("Error, stroe not initialized", true);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		transform.Find("Bg/LoadingStore").gameObject.SetActive(false);
		foreach (var item in controller.products.all) {
			// An existing remove_ads receipt marks ads as removed without going through
			// ProcessPurchase, shows its receipt marker and hides the RemoveAds button in the
			// settings header.
			if (item.definition.id == remove_ads && item.hasReceipt) {
				Prefs.member = false;
				removeAdshasReceipt = true;
				transform.Find ("Bg/" + item.definition.id + "/hasReceipt").gameObject.SetActive (true);
				GameObject.Find ("UI/SettingsPanel/Header").transform.Find ("RemoveAds").gameObject.SetActive (false);
			}
			// The price is written only when a child named after the product ID exists under "Bg";
			// products without one are skipped.
			if (transform.Find ("Bg/" + item.definition.id)) {
				transform.Find ("Bg/" + item.definition.id + "/Price").GetComponent<Text> ().text = item.metadata.localizedPriceString;
			}
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		SetError("Error Initializing Store", true);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{
		if (string.Equals(args.purchasedProduct.definition.id, remove_ads, System.StringComparison.Ordinal))
		{
			// remove ads
			Prefs.member = false;
			transform.Find("Bg/remove_ads/hasReceipt").gameObject.SetActive (true);
			// The banner view is destroyed only if BannerAd holds one; then the banner and
			// interstitial objects are deactivated either way.
			if (GameObject.Find ("Assets/Ads").transform.Find ("Banner").GetComponent<BannerAd> ().bannerView != null) {
				GameObject.Find ("Assets/Ads").transform.Find ("Banner").GetComponent<BannerAd> ().bannerView.Destroy ();
			}
			GameObject.Find ("Assets/Ads").transform.Find ("Banner").gameObject.SetActive (false);
			GameObject.Find ("Assets/Ads").transform.Find ("Interstitial").gameObject.SetActive (false);
			// "Bg/Message" is shown only when the flag was still false before this call, so a
			// receipt already found in OnInitialized keeps it hidden.
			if (!removeAdshasReceipt) {
				transform.Find ("Bg/Message").gameObject.SetActive (true);
			}
			GameObject.Find ("UI/SettingsPanel/Header").transform.Find ("RemoveAds").gameObject.SetActive (false);
			removeAdshasReceipt = true;

		}
		else if (string.Equals(args.purchasedProduct.definition.id, coins_100, System.StringComparison.Ordinal))
		{
			// Each coin pack adds a fixed amount to Prefs.Money (100_coins adds 100000) and
			// redraws the balance text found under this object's parent.
			Prefs.Money += 100000f;
			transform.parent.Find ("Navigation/Panel/Profile/Panel/Balance").GetComponent<Text> ().text = TsTools.MoneyStr (Prefs.Money);
			transform.Find("Bg/Message").gameObject.SetActive (true);
		}
		else if (string.Equals(args.purchasedProduct.definition.id, coins_220, System.StringComparison.Ordinal))
		{
			Prefs.Money += 220000f;
			transform.parent.Find ("Navigation/Panel/Profile/Panel/Balance").GetComponent<Text> ().text = TsTools.MoneyStr (Prefs.Money);
			transform.Find("Bg/Message").gameObject.SetActive (true);
		}
		else if (string.Equals(args.purchasedProduct.definition.id, coins_450, System.StringComparison.Ordinal))
		{
			Prefs.Money += 450000f;
			transform.parent.Find ("Navigation/Panel/Profile/Panel/Balance").GetComponent<Text> ().text = TsTools.MoneyStr (Prefs.Money);
			transform.Find("Bg/Message").gameObject.SetActive (true);
		}
		else 
		{
			SetError("ProcessPurchase: FAIL. Unrecognized product", false);
		}

		// Complete is returned from every branch, including an unrecognized ID, telling the store
		// the purchase is finished.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) 
	{
		// Purchase failures show the error panel without the retry option.
		SetError("Error purchasing \r\n\r\n Reason : " + failureReason.ToString(), false);
	}

	// ERROR HANDLING ------------------------------------------------------------------ //
	public void SetError(string message, bool tryAgain)
	{
		// With tryAgain true, Close and Try are shown and CloseError is hidden; with false, only
		// CloseError is shown. The panel is activated after its contents are set.
		transform.Find ("Bg/Error/Text").GetComponent<Text> ().text = message;
		if (tryAgain) {
			transform.Find ("Bg/Error/Close").gameObject.SetActive (true);
			transform.Find ("Bg/Error/Try").gameObject.SetActive (true);
			transform.Find ("Bg/Error/CloseError").gameObject.SetActive (false);
		} else {
			transform.Find ("Bg/Error/Close").gameObject.SetActive (false);
			transform.Find ("Bg/Error/Try").gameObject.SetActive (false);
			transform.Find ("Bg/Error/CloseError").gameObject.SetActive (true);
		}
		transform.Find ("Bg/Error").gameObject.SetActive (true);
	}

}
