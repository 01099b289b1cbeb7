// Stand-in for the Soomla store SDK (Soomla.Store), a billing service. It answers unpaid: a purchase never
// completes and a balance stays 0. Only giving an item (the promo-code path) raises its balance.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public class PurchasableVirtualItem
    {
    }

    public class StoreEvents
    {
        public delegate void Action();

        public static Action OnSoomlaStoreInitialized = delegate { };
        public static System.Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
    }

    public class SoomlaStore
    {
        public static bool Initialized { get; private set; }

        public static void Initialize()
        {
            Initialized = true;
            StoreEvents.OnSoomlaStoreInitialized();
        }
    }

    public static class StoreInventory
    {
        private static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        public static int GetItemBalance(string itemId)
        {
            int balance;
            return balances.TryGetValue(itemId, out balance) ? balance : 0;
        }

        public static void GiveItem(string itemId, int amount) { balances[itemId] = GetItemBalance(itemId) + amount; }

        public static void BuyItem(string itemId)
        {
            Debug.Log("Store: no billing here, the purchase of " + itemId + " is not completed.");
        }
    }
}
