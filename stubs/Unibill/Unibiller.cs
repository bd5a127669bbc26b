// Stand-in for the Unibill billing plug-in; the billing service is not rebuilt. It takes its items and prices
// from the inventory in Resources and answers unpaid: a purchase fails unless a test's own call sets AcceptsPayment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Initialise reads the inventory as a JSON array of id, title, description, currency and price
/// entries and raises onBillerReady with SUCCESS, or with CRIPPLED and no items when the asset is
/// absent; initiatePurchase raises onPurchaseFailed while AcceptsPayment is false, and otherwise
/// counts the purchase per id and raises onPurchaseCompleteEvent with a receipt of the id, "#" and
/// that count.
/// </summary>
public enum UnibillState
{
    SUCCESS,
    CRIPPLED
}

public class PurchasableItem
{
    public string Id;
    public string name;
    public bool AvailableToPurchase;
    public string localizedTitle;
    public string localizedDescription;
    public string isoCurrencySymbol;
    public decimal priceInLocalCurrency;
    public string localizedPriceString;
}

public static class Unibiller
{
    public static bool AcceptsPayment;
    public static bool Initialised;
    public static PurchasableItem[] AllPurchasableItems = new PurchasableItem[0];
    private static Dictionary<string, int> purchases = new Dictionary<string, int> ();

    public static event Action<UnibillState> onBillerReady;
    public static event Action<bool> onTransactionsRestored;
    public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;
    public static event Action<Unibill.PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchasableItem> onPurchaseDeferred;

    public static void Initialise ()
    {
        TextAsset inventory = Resources.Load ("unibillInventory.json") as TextAsset;
        if (inventory == null)
        {
            onBillerReady?.Invoke (UnibillState.CRIPPLED);
            return;
        }
        AllPurchasableItems = JsonDocument.Parse (inventory.text).RootElement.EnumerateArray ().Select (Item).ToArray ();
        Initialised = true;
        onBillerReady?.Invoke (UnibillState.SUCCESS);
    }

    // For the tests: a fresh biller, with no handlers, items or purchases, that answers unpaid.
    public static void Reset ()
    {
        onBillerReady = null;
        onTransactionsRestored = null;
        onPurchaseFailed = null;
        onPurchaseCompleteEvent = null;
        onPurchaseDeferred = null;
        AcceptsPayment = false;
        Initialised = false;
        AllPurchasableItems = new PurchasableItem[0];
        purchases.Clear ();
    }

    public static void initiatePurchase (string purchasableId, string developerPayload)
    {
        PurchasableItem item = GetPurchasableItemById (purchasableId);
        if (!AcceptsPayment)
        {
            onPurchaseFailed?.Invoke (new Unibill.PurchaseFailedEvent { PurchasedItem = item, Reason = "Payment declined" });
            return;
        }
        purchases [purchasableId] = GetPurchaseCount (item) + 1;
        onPurchaseCompleteEvent?.Invoke (new Unibill.PurchaseEvent { PurchasedItem = item, Receipt = purchasableId + "#" + purchases [purchasableId] });
    }

    public static PurchasableItem GetPurchasableItemById (string purchasableId)
    {
        return AllPurchasableItems.FirstOrDefault (item => item.Id == purchasableId);
    }

    public static int GetPurchaseCount (PurchasableItem item)
    {
        return purchases.GetValueOrDefault (item.Id);
    }

    private static PurchasableItem Item (JsonElement entry)
    {
        PurchasableItem item = new PurchasableItem ();
        item.Id = entry.GetProperty ("id").GetString ();
        item.name = item.localizedTitle = entry.GetProperty ("title").GetString ();
        item.localizedDescription = entry.GetProperty ("description").GetString ();
        item.isoCurrencySymbol = entry.GetProperty ("currency").GetString ();
        item.priceInLocalCurrency = entry.GetProperty ("price").GetDecimal ();
        item.localizedPriceString = item.priceInLocalCurrency.ToString (CultureInfo.InvariantCulture) + " " + item.isoCurrencySymbol;
        item.AvailableToPurchase = true;
        return item;
    }
}

namespace Unibill
{
    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem;
        public string Receipt;
    }

    public class PurchaseFailedEvent
    {
        public PurchasableItem PurchasedItem;
        public string Reason;
    }
}
