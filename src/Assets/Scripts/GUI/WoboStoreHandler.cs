/*
 * Wraps the Soomla store for two item ids, more levels and removal of ads. An item counts as owned
 * when its balance is above zero. Purchase starts a store purchase, and Give adds one unit of an
 * item without buying it.
 */
using Soomla.Store;

namespace Assets.Scripts.GUI
{
    /// <summary>
    /// The game's items in the store: more levels and the removal of ads.
    /// </summary>
    public static class WoboStoreHandler
    {
        private const string MoreLevelsId = "wobo_more_levels";
        private const string RemoveAdsId = "wobo_remove_ads";

        public static void Initialize()
        {
            SoomlaStore.Initialize();
        }

        public static bool IsMoreLevelsPurchased()
        {
            // Reads the balance at each call, so it reflects ownership only as of that moment.
            return StoreInventory.GetItemBalance(MoreLevelsId) > 0;
        }

        public static bool IsRemoveAdsPurchased()
        {
            return StoreInventory.GetItemBalance(RemoveAdsId) > 0;
        }

        public static void PurchaseMoreLevels()
        {
            StoreInventory.BuyItem(MoreLevelsId);
        }

        public static void PurchaseRemoveAds()
        {
            StoreInventory.BuyItem(RemoveAdsId);
        }

        public static void GiveMoreLevels()
        {
            // Adds one unit directly to the inventory, with no purchase flow.
            StoreInventory.GiveItem(MoreLevelsId, 1);
        }

        public static void GiveRemoveAds()
        {
            StoreInventory.GiveItem(RemoveAdsId, 1);
        }
    }
}
