// Stand-in for the store billing service (Xamarin.InAppBilling) that IAPServiceAndroid buys packs through.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.InAppBilling.Utilities;

namespace Xamarin.InAppBilling
{
    /// <summary>
    /// The connection to the store. The store here answers as it would for a user who pays
    /// nothing, and it never fails.
    /// </summary>
    public class InAppBillingServiceConnection
    {
        public InAppBillingServiceConnection(Activity activity, string publicKey)
        {
            BillingHandler = new InAppBillingHandler(activity);
        }

        public event Action OnConnected;
        public event Action OnDisconnected;
        public event Action<InAppBillingErrorType, string> OnInAppBillingError;

        public bool Connected { get; private set; }

        public InAppBillingHandler BillingHandler { get; private set; }

        /// <summary>
        /// The store answers later, as a bound service does, never inside this call.
        /// </summary>
        public void Connect()
        {
            Post(() =>
            {
                Connected = true;
                if (OnConnected != null)
                {
                    OnConnected();
                }
            });
        }

        public void Disconnect()
        {
            Connected = false;
            if (OnDisconnected != null)
            {
                OnDisconnected();
            }
        }

        /// <summary>
        /// Runs the action later on the game's thread (the context the caller runs in).
        /// </summary>
        internal static void Post(Action action)
        {
            (SynchronizationContext.Current ?? new SynchronizationContext()).Post(state => action(), null);
        }
    }

    public class InAppBillingHandler
    {
        private const int PurchaseRequestCode = 1001;
        private const string PurchaseScreen = "com.android.vending.billing.PURCHASE";
        private const string ProductIdExtra = "PRODUCT_ID";

        private readonly Activity _activity;
        private readonly List<Purchase> _purchases = new List<Purchase>();
        private bool _answerNextPurchaseOk;

        internal InAppBillingHandler(Activity activity)
        {
            _activity = activity;
        }

        public event Action<string> OnProductPurchased;
        public event Action<int, Purchase> OnProductPurchaseCompleted;
        public event Action<Purchase> OnPurchaseFailedValidation;
        public event Action<int, string> OnProductPurchasedError;
        public event Action<int, Bundle> OnGetProductsError;
        public event Action<Bundle> OnInvalidOwnedItemsBundleReturned;

        /// <summary>
        /// For tests only: the user pays on the next purchase screen, so it answers OK and the
        /// store records the purchase. Otherwise every purchase screen answers "cancelled".
        /// </summary>
        public void AnswerNextPurchaseOk()
        {
            _answerNextPurchaseOk = true;
        }

        /// <summary>
        /// The purchases the store holds for this user.
        /// </summary>
        public IList<Purchase> GetPurchases(string itemType)
        {
            return _purchases.ToList();
        }

        /// <summary>
        /// Answers every asked id from the store's price list: all packs at once cost more than
        /// one. Each product carries the description the store shows with it.
        /// </summary>
        public async Task<IList<Product>> QueryInventoryAsync(List<string> skuList, string itemType)
        {
            await Task.Yield();
            return skuList.Select(sku => sku == "buy_all"
                ? new Product { ProductId = sku, Price = "$2.99", Description = "Every level pack" }
                : new Product { ProductId = sku, Price = "$0.99", Description = "A pack of new puzzles" }).ToList();
        }

        /// <summary>
        /// Opens the store's purchase screen through the activity; the screen answers later on
        /// the game's thread with OnActivityResult.
        /// </summary>
        public void BuyProduct(Product product)
        {
            bool paid = _answerNextPurchaseOk;
            _answerNextPurchaseOk = false;

            _activity.StartActivityForResult(new Intent(PurchaseScreen).PutExtra(ProductIdExtra, product.ProductId), PurchaseRequestCode);

            InAppBillingServiceConnection.Post(() =>
            {
                if (paid)
                {
                    _purchases.Add(new Purchase { ProductId = product.ProductId });
                }

                Intent data = new Intent()
                    .PutExtra(IntentExtensions.ResponseCode, (int)(paid ? BillingResult.OK : BillingResult.UserCancelled))
                    .PutExtra(ProductIdExtra, product.ProductId);
                _activity.DispatchActivityResult(PurchaseRequestCode, paid ? Result.Ok : Result.Canceled, data);
            });
        }

        /// <summary>
        /// Reports a paid purchase; a cancelled one is left to the caller, who reads the
        /// response code itself.
        /// </summary>
        public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode != PurchaseRequestCode || data.GetReponseCodeFromIntent() != (int)BillingResult.OK)
            {
                return;
            }

            string productId = data.GetStringExtra(ProductIdExtra);
            if (OnProductPurchased != null)
            {
                OnProductPurchased(productId);
            }

            if (OnProductPurchaseCompleted != null)
            {
                OnProductPurchaseCompleted((int)BillingResult.OK, _purchases.Find(purchase => purchase.ProductId == productId));
            }
        }
    }

    public class Product
    {
        public string ProductId { get; set; }
        public string Price { get; set; }
        public string Description { get; set; }
    }

    public class Purchase
    {
        public string ProductId { get; set; }
    }

    public static class ItemType
    {
        public const string Product = "inapp";
    }

    public enum BillingResult
    {
        OK = 0,
        UserCancelled = 1
    }

    /// <summary>
    /// The store here never fails, so no error is ever reported.
    /// </summary>
    public enum InAppBillingErrorType
    {
    }
}

namespace Xamarin.InAppBilling.Utilities
{
    public static class IntentExtensions
    {
        public const string ResponseCode = "RESPONSE_CODE";

        /// <summary>
        /// The store's answer (a BillingResult) in an intent from its purchase screen.
        /// </summary>
        public static int GetReponseCodeFromIntent(this Intent intent)
        {
            return intent.GetIntExtra(ResponseCode, -1);
        }
    }
}
