// Stand-in for the OpenIAB in-app billing plug-in (namespace OnePF), a billing service that is
// not rebuilt: billing is supported, but nothing is paid here. A purchase is refused unless a
// test's own call sets paymentApproved. The inventory holds what was bought since init: no
// purchase is kept across starts (the game remembers its own through its saved values).
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_ONLY_KNOWN }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames;
        public Dictionary<string, string> storeKeys;
    }

    public class Purchase
    {
        public string Sku { get; internal set; }
    }

    public class Inventory
    {
        private readonly HashSet<string> purchases;

        internal Inventory(HashSet<string> purchases)
        {
            this.purchases = purchases;
        }

        public bool HasPurchase(string sku)
        {
            return purchases.Contains(sku);
        }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "google";
        public const string STORE_NOKIA = "nokia";
        public const string STORE_YANDEX = "yandex";
    }

    public static class OpenIAB_iOS
    {
        public const string STORE = "appstore";
    }

    public static class OpenIAB
    {
        /// <summary>Only a test sets it: the store then takes the payment.</summary>
        public static bool paymentApproved;
        private static readonly HashSet<string> purchases = new HashSet<string>();

        public static void mapSku(string sku, string storeName, string storeSku)
        {
        }

        public static void init(Options options)
        {
            purchases.Clear();
            OpenIABEventManager.billingSupportedEvent?.Invoke();
        }

        public static void queryInventory()
        {
            OpenIABEventManager.queryInventorySucceededEvent?.Invoke(new Inventory(purchases));
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (paymentApproved)
            {
                purchases.Add(sku);
                OpenIABEventManager.purchaseSucceededEvent?.Invoke(new Purchase { Sku = sku });
            }
            else
            {
                Console.WriteLine("Billing: purchase of " + sku + " refused (no payment is taken here)");
                OpenIABEventManager.purchaseFailedEvent?.Invoke(6, "payment refused");
            }
        }

        public static void unbindService()
        {
            Console.WriteLine("Billing: service unbound");
        }
    }

    public static class OpenIABEventManager
    {
        public static Action billingSupportedEvent;
        public static Action<string> billingNotSupportedEvent;
        public static Action<Inventory> queryInventorySucceededEvent;
        public static Action<string> queryInventoryFailedEvent;
        public static Action<Purchase> purchaseSucceededEvent;
        public static Action<int, string> purchaseFailedEvent;
        public static Action<Purchase> consumePurchaseSucceededEvent;
        public static Action<string> consumePurchaseFailedEvent;
    }
}
