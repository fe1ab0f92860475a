/*
 * Sells three consumable diamond packs through the Android in-app purchase plugin and credits them
 * to the diamond count saved in PlayerPrefs. init subscribes to the plugin's purchase, consume and
 * setup events once, then connects; isInited turns true only when that setup succeeds. A sale runs
 * purchase(SKU), then OnProductPurchased consumes the product, then OnProductConsumed adds the
 * diamonds, so diamonds are granted only after a successful consume.
 */
using UnityEngine;
using System.Collections.Generic;

public class CyvotorBilling : MonoBehaviour {

    /// <summary>
    /// Product IDs passed to purchase; the case labels in OnProcessingConsumeProduct repeat these
    /// values, so a changed ID must change in both places.
    /// </summary>
    public static string INAPP_CASH_4900_DIA_20 = "civilizationwars4900";
    public static string INAPP_CASH_9900_DIA_44 = "civilizationwars9900";
    public static string INAPP_CASH_49000_DIA_255 = "civilizationwars49000";

    static bool _isInited = false;
    static bool ListnersAdded = false;

    static Dictionary<string, int> tb;

    public static void init() {
        // Guards against subscribing twice, which would run each handler, and so each diamond
        // credit, twice per event.
        if (ListnersAdded)
            return;

        AndroidInAppPurchaseManager.ActionProductPurchased +=OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

        AndroidInAppPurchaseManager.Client.Connect();

        ListnersAdded = true;
    }

    public static void purchase(string SKU) {
        AndroidInAppPurchaseManager.Client.Purchase(SKU);
    }

    public static void consume(string SKU) {
        AndroidInAppPurchaseManager.Client.Consume(SKU);
    }

    public static bool isInited {
        get {
            return _isInited;
        }
    }

    private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
        consume(purchase.SKU);
    }

    private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
        // An SKU matching no case grants nothing. GetInt gives 0 for a missing key, so 0 diamonds
        // plus civilizationwars9900 saves 44, and 100 becomes 144.
        switch(purchase.SKU) {
            case "civilizationwars4900":
                int Ndia = PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS);
                PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, Ndia + 20);
            break;
            case "civilizationwars9900":
                int dia = PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS);
                PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, dia + 44);
            break;
            case "civilizationwars49000":
                int mDia = PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS);
                PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, mDia + 255);
            break;
        }
    }

    private static void OnProductPurchased(BillingResult result) {
        if(result.IsSuccess) {
            OnProcessingPurchasedProduct(result.Purchase);
        } else {
            Debug.Log("Product Purchase Failed - " + result.Response.ToString() + " " + result.Message);
        }
        // Logged for every result, so a failure is logged twice.
        Debug.Log("Purchased Responce: " + result.Response.ToString() + " " + result.Message);
    }

    private static void OnProductConsumed(BillingResult result) {
        if(result.IsSuccess) {
            OnProcessingConsumeProduct(result.Purchase);
        } else {
            Debug.Log("Product Cousume Failed - " + result.Response.ToString() + " " + result.Message);
        }
        Debug.Log("Cousume Responce: " + result.Response.ToString() + " " + result.Message);
    }

    private static void OnBillingConnected(BillingResult result) {
        // Unsubscribes itself, so only the first setup result sets _isInited.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        _isInited = result.IsSuccess;

        Debug.Log("Connection Responce: " + result.Response.ToString() + " " + result.Message);
    }

    private static void UpdateStoreData() {
        foreach (GoogleProductTemplate item in AndroidInAppPurchaseManager.Client.Inventory.Products){
            Debug.Log("Loaded product: " + item.Title);
        }
    }
}
