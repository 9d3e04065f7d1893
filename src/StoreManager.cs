/*
 * Registers the PurchaseSKUs with the Android in-app purchase client, loads the store and listens
 * for purchases, then records the "monstersar_removeads" product as owned by setting the NoAds
 * pref and hiding the remove-ads and restore buttons. The object persists across scenes so the map
 * and options screens can find it by name. A successful billing setup triggers a product detail
 * request, and each setup or retrieve handler unsubscribes itself so it runs once. RemoveAds and
 * RestoreAds check the inventory first; only RemoveAds starts a purchase when the product is not
 * owned.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages the transaction of buying an ad-free game.
/// </summary>
public class StoreManager : MonoBehaviour {

    public bool BillingLive = false;

    /// <summary>
    /// These are the product keys for each item on the store. This needs to also be set on the developer portal for each item.
    /// </summary>
    public string[] PurchaseSKUs;

    private Text debugLabel;
    public static GoogleMobileAdBanner TopBanner; //Google Ads

    void Start ()
    {
        // make sure this stays alive in the map scene
        DontDestroyOnLoad(gameObject);

        for (int i=0; i < PurchaseSKUs.Length; i++) {
            AndroidInAppPurchaseManager.Client.AddProduct(PurchaseSKUs[i]);
        }

        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        AndroidInAppPurchaseManager.Client.LoadStore(); // Load the entire storefront
    }

    static void OnBillingConnected(BillingResult result) {

        // Unsubscribing here means a later billing setup won't reach this handler again.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        if (result.IsSuccess) {
            AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
        }
	
        Debug.Log("Connection Responce: " + result.Response.ToString() + " " + result.Message);
    }

    static void OnRetriveProductsFinised(BillingResult result) {

        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
        Debug.Log("Connection Responce: " + result.Response.ToString() + " " + result.Message);
    }

    static void OnProductPurchased(BillingResult result) {
        if (result.IsSuccess) {
            // Only successful results are handled, and HandleCompletedPurchase ignores any SKU
            // except the remove-ads one.
            HandleCompletedPurchase(result.Purchase.SKU);
        }
    }

    private void ShowDebugText(string debugText) {
        // The label is looked up once and cached; when no "Debug Label" object exists the text
        // goes only to the console.
        if (!debugLabel && GameObject.Find("Debug Label")) {
            debugLabel = GameObject.Find("Debug Label").GetComponent<Text>();
        }

        if (debugLabel) {
            debugLabel.text += string.Format("{0}\n", debugText);
        }

        Debug.Log(debugText);
    }
    public static void HandleCompletedPurchase(string purchaseId) {
        if (purchaseId == "monstersar_removeads") {
            AdsSuccessfullyRemoved();
        }
    }

    private static void AdsSuccessfullyRemoved() {
        PlayerPrefs.SetInt("NoAds", 1);
        // The buttons exist only in some scenes; this check avoids touching them elsewhere.
        if (GameObject.Find("Button Remove Ads")) {
            GameObject.Find("Button Remove Ads").SetActive(false);
            GameObject.Find("Button Restore").SetActive(false);
        }
    }

    //---------------------------------------

    public void RemoveAds() {
        ShowDebugText("Clicked button.");
        // An owned product is applied locally without starting a new purchase.
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("monstersar_removeads")) {
            HandleCompletedPurchase("monstersar_removeads");
        }
        else {
            AndroidInAppPurchaseManager.Client.Purchase("monstersar_removeads");
        }
    }
	
    public void RestoreAds() {
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("monstersar_removeads")) {
            HandleCompletedPurchase("monstersar_removeads");
        }
    }

}
