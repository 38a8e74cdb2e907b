/*
 * Licenses level packs on Android through an in-app billing connection. Initialize creates the
 * connection and an IAPServiceAndroid, and every other call goes to that service. _simulationMode
 * chooses between simulated loading and buying and a real store connection. Buy sends a
 * transaction to analytics only when a receipt comes back. The activity forwards billing results
 * through OnActivityResult and closes the connection through Disconnect.
 */
using Android.App;
using Android.Content;
using MobilePlatformSpecific;

using Xamarin.InAppBilling;
using Xamarin.InAppBilling.Utilities;
using System.Threading.Tasks;
using Android.Runtime;
using System;

namespace Picross.Libwp8.Services
{
    public class PackLicensingServiceAndroid : PackLicensingServiceBase
    {
        private InAppBillingServiceConnection _serviceConnection;
        private IAPServiceAndroid IAPService;

        /// <summary>
        /// Passed to IAPServiceAndroid in Initialize. LoadListOfItems and BuyProduct also read it
        /// to pick the simulated path.
        /// </summary>
        private bool _simulationMode = false;

        public void OnActivityResult(Intent data)
        {
            IAPService.OnActivityResult(data);
        }

        /// <summary>
        /// Exposed so the activity can hand billing results to the connection's handler.
        /// </summary>
        public InAppBillingServiceConnection ServiceConnection
        {
            get
            {
                return _serviceConnection;
            }
        }

        public PackLicensingServiceAndroid(Activity activity)
        {
            Initialize(activity);
        }

        /// <summary>
        /// The constructor calls this. Each call replaces both the connection and the IAP service.
        /// </summary>
        public override void Initialize(Activity activity)
        {
            string licenseKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
            _serviceConnection = new InAppBillingServiceConnection(activity, licenseKey);
            IAPService = new IAPServiceAndroid(_serviceConnection, activity, _simulationMode);
        }

        public override async Task<bool> LoadListOfItems()
        {
            if (_simulationMode)
            {
                // The simulated load always reports success.
                await IAPService.SimulateLoadListOfItems();
                return true;
            }

            //We make the actual connection to store guide
            return await IAPService.ConnectAndLoadListOfItems();
        }

        public override PackLicenseInformation GetPackLicense(string packId)
        {
            // A null pack id is replaced by an empty string before the lookup.
            return IAPService.GetPackLicense(packId ?? "");
        }

        public override async Task Buy(string key)
        {
            Receipt receipt = await BuyProduct(key);

            // A null receipt logs nothing. Otherwise its key, guid and price go to
            // Singletons.Analytics.
            if (receipt != null)
            {
                Singletons.Analytics.LogTransaction(receipt.Key, receipt.Guid, receipt.Price);
            }
        }

        private async Task<Receipt> BuyProduct(string key)
        {
            //If Simulating we return the purchase
            if (_simulationMode)
            {
                return await IAPService.SimulateBuyProduct(key);
            }

            return await IAPService.ConnectAndBuyProduct(key);
        }

        public override PackLicenseInformation[] GetPacksAvailableForPurchase()
        {
            return IAPService.GetPacksLicensesAvailableForPurchase();
        }

        public void Disconnect()
        {
            // Disconnects only while connected, so calling it after the connection has dropped
            // does nothing.
            if (_serviceConnection.Connected)
            {
                _serviceConnection.Disconnect();
            }

        }

    }
}
