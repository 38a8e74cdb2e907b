/*
 * Wraps an in-app billing connection to load the store catalogue, buy level packs and keep local
 * pack licences in step, with a simulation path that uses dialogs and mock products instead. Async
 * methods start a connection or purchase and then wait on a SemaphoreSlim. Connection,
 * billing-handler and error callbacks release that semaphore, and the waiting call then reads the
 * shared ServiceError, _productPurchased and _sku fields. Product and purchase data flow into
 * LicensesStorage, which is saved after each update and queried for pack licences.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Picross.Libwp8.Resources.LevelIO.Readonly;
using Xamarin.InAppBilling;
using Xamarin.InAppBilling.Utilities;

namespace Picross.Libwp8.Services
{
    public class IAPServiceAndroid
    {
        /// <summary>
        /// Only connection-level events are hooked in the constructor; BillingHandler events are
        /// attached once the connection reports it is connected.
        /// </summary>
        private InAppBillingServiceConnection _serviceConnection;
        /// <summary>
        /// When true, RestorePurchasedPacks skips the service and LicensesFirstInitSimulate fills
        /// storage with mock products.
        /// </summary>
        private bool _simulationMode;
        /// <summary>
        /// Created with count 0 and max 1 just before Connect, so the caller blocks until
        /// ServiceOnConnected or OnError releases it; left null when the connection was already up.
        /// </summary>
        private SemaphoreSlim _signalConnected;
        /// <summary>
        /// Purchase wait signal, released by OnActivityResult, ServiceOnPurchaseFailedValidation or
        /// OnError.
        /// </summary>
        private SemaphoreSlim _signalPurchased;
        private SemaphoreSlim _signalDialogHidden;
        private Activity _activity;
        /// <summary>
        /// Set by every OnError path and reset at the start of each connect method, so callers
        /// check it after each await to learn whether a callback failed.
        /// </summary>
        private bool _serviceError;
        /// <summary>
        /// Becomes true only when OnActivityResult reads an OK response code; ConnectAndBuyProduct
        /// needs it to issue a receipt.
        /// </summary>
        private bool _productPurchased;
        /// <summary>
        /// Store-reported SKU of the last purchase, cleared before each purchase and passed into
        /// the Receipt.
        /// </summary>
        private string _sku;

        private readonly LicensesStorage _licensesStorage = new LicensesStorage();

        private bool ServiceError
        {
            get { return _serviceError; }
            set { _serviceError = value; }
        }

        /// <summary>
        /// Creates an instance of the service and sets up events handlers
        /// </summary>
        /// <param name="serviceConnection">Service connection.</param>
        public IAPServiceAndroid(InAppBillingServiceConnection serviceConnection, Activity activity, bool simulationMode)
        {
            _activity = activity;
            _simulationMode = simulationMode;

            _serviceConnection = serviceConnection;
            _serviceConnection.OnInAppBillingError += OnError;
            _serviceConnection.OnConnected += ServiceOnConnected;
            _serviceConnection.OnDisconnected += ServiceOnDisconnected;
        }

        /// <summary>
        /// Attaches the billing handler events first, then releases the connect signal so the
        /// waiting connect method resumes with the handlers in place.
        /// </summary>
        private void ServiceOnConnected()
        {
            _serviceConnection.BillingHandler.OnProductPurchased += ServiceOnProductPurchased;
            _serviceConnection.BillingHandler.OnProductPurchaseCompleted += ServiceOnProductPurchaseCompleted;
            _serviceConnection.BillingHandler.OnPurchaseFailedValidation += ServiceOnPurchaseFailedValidation;
            _serviceConnection.BillingHandler.OnProductPurchasedError += OnError;
            _serviceConnection.BillingHandler.OnGetProductsError += OnError;
            _serviceConnection.BillingHandler.OnInvalidOwnedItemsBundleReturned += OnError;

            _signalConnected.Release();
        }

        /// <summary>
        /// Detaches the same handlers so that a later reconnect does not subscribe them a second
        /// time.
        /// </summary>
        private void ServiceOnDisconnected()
        {
            if (_serviceConnection == null || _serviceConnection.BillingHandler == null)
            {
                return;
            }

            _serviceConnection.BillingHandler.OnProductPurchased -= ServiceOnProductPurchased;
            _serviceConnection.BillingHandler.OnProductPurchaseCompleted -= ServiceOnProductPurchaseCompleted;
            _serviceConnection.BillingHandler.OnPurchaseFailedValidation -= ServiceOnPurchaseFailedValidation;
            _serviceConnection.BillingHandler.OnProductPurchasedError -= OnError;
            _serviceConnection.BillingHandler.OnGetProductsError -= OnError;
            _serviceConnection.BillingHandler.OnInvalidOwnedItemsBundleReturned -= OnError;
        }

        /// <summary>
        /// The overloads adapt each event signature to the central OnError; those without a
        /// response code pass -1, which falls to the generic message.
        /// </summary>
        private void OnError(int responseCode, string sku)
        {
            OnError(responseCode);
        }

        private void OnError(int responseCode, Bundle ownedItems)
        {
            OnError(responseCode);
        }

        private void OnError(Bundle ownedItems)
        {
            OnError(-1);
        }

        private void OnError(InAppBillingErrorType error, string message)
        {
            OnError(-1);
        }

        /// <summary>
        /// Logs the exception to analytics before taking the common error path.
        /// </summary>
        private void OnError(System.Exception e)
        {
            Singletons.Analytics.LogException(e);
            OnError(-1);
        }

        /// <summary>
        /// Flags the error, shows an alert where needed and releases both waits. For example, code
        /// 1 (user cancelled) sets ServiceError without a dialog; 4 and 7 show their specific
        /// messages; any other code, including -1, shows the generic connection message.
        /// </summary>
        private void OnError(int responseCode = -1)
        {
            ServiceError = true;

            var msg = string.Empty;
            const int itemUnavailable = 4;
            const int userCanceled = 1;
            const int itemAlreadyOwned = 7;
            switch (responseCode)
            {
                case itemUnavailable:
                    msg = "Requested product is not available for purchase";
                    break;
                case itemAlreadyOwned:
                    msg = "Failure to purchase since item is already owned";
                    break;
                case userCanceled:
                    break;
                default:
                    msg = "Unknown error error just happend. Please check your Internet connection.";
                    break;
            }

            // An empty message means the user cancelled, so no dialog is shown.
            if (msg != string.Empty)
            {
                var alert = new AlertDialog.Builder(_activity);
                alert.SetMessage(msg);
                alert.Show();
            }

            // Releasing here lets any pending connect or purchase resume, after which it sees
            // ServiceError and returns a failure.
            if (_signalConnected != null)
            {
                _signalConnected.Release();
            }

            if (_signalPurchased != null)
            {
                _signalPurchased.Release();
            }
        }

        /// <summary>
        /// Ends the purchase wait without setting _productPurchased, so ConnectAndBuyProduct
        /// returns no receipt.
        /// </summary>
        private void ServiceOnPurchaseFailedValidation(Purchase purchase)
        {
            _signalPurchased.Release();
        }


        /// <summary>
        /// Connects to service and loads a list of available items
        /// </summary>
        public async Task<bool> ConnectAndLoadListOfItems()
        {
            // Clears state from a previous call so a stale semaphore or error flag is not reused.
            _signalConnected = null;
            ServiceError = false;

            try
            {
                if (!_serviceConnection.Connected)
                {
                    _serviceConnection.Connect();
                    _signalConnected = new SemaphoreSlim(0, 1);
                }
                else
                {
                    return await LoadListOfItemsOnConnected();
                }
            }
            catch (System.Exception e)
            {
                OnError(e);
                return false;
            }

            // Waits only if the connection has not already come up by the time Connect returns.
            if (_signalConnected != null && !_serviceConnection.Connected)
            {
                await _signalConnected.WaitAsync();
            }

            // The && short-circuits, so an error reported during connection skips the catalogue
            // load.
            return !ServiceError && await LoadListOfItemsOnConnected();
        }

        /// <summary>
        /// Reads owned purchases, queries inventory for "buy_all" plus each non-free pack id, and
        /// writes both into storage. Any exception is logged and yields false.
        /// </summary>
        private async Task<bool> LoadListOfItemsOnConnected()
        {
            try
            {
                var purchases = _serviceConnection.BillingHandler.GetPurchases(ItemType.Product);

                var ids = new List<string>();
                ids.Add("buy_all");
                ids.AddRange(Singletons.LevelsRepository.GetLevelPacks().Where(pack => !pack.IsFreePack).Select(pack => pack.PackId));


                var products = await _serviceConnection.BillingHandler.QueryInventoryAsync(ids, ItemType.Product);

                UpdateAndSaveLocalLicenses(products, purchases);
            }
            catch (System.Exception e)
            {
                Singletons.Analytics.LogException(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Products are applied before purchases, so for the same id the purchase entry is written
        /// after the product entry. Null lists are skipped, and storage is saved once at the end.
        /// </summary>
        private void UpdateAndSaveLocalLicenses(IList<Product> availableProducts, IList<Purchase> purchases)
        {
            if (availableProducts != null)
            {
                for (var i = 0; i < availableProducts.Count; i++)
                {
                    _licensesStorage.UpdatOrAddLicese(availableProducts[i]);
                }
            }

            if (purchases != null)
            {
                for (var i = 0; i < purchases.Count; i++)
                {
                    _licensesStorage.UpdatOrAddLicese(purchases[i]);
                }
            }

            _licensesStorage.SaveAll();
        }


        /// <summary>
        /// Connects to service and initiates purchase process for the given product
        /// </summary>
        public async Task<Receipt> ConnectAndBuyProduct(string key)
        {
            _signalConnected = null;
            ServiceError = false;

            Receipt result = null;

            try
            {
                if (!_serviceConnection.Connected)
                {
                    _serviceConnection.Connect();
                    _signalConnected = new SemaphoreSlim(0, 1);
                }
            }
            catch (System.Exception e)
            {
                OnError(e);
                return null;
            }

            // Unlike ConnectAndLoadListOfItems, this waits whenever a new connect signal was
            // created.
            if (_signalConnected != null)
            {
                await _signalConnected.WaitAsync();
            }

            // The product comes from local storage, so a catalogue load must already have stored
            // it.
            var product = _licensesStorage.GetProduct( key );

            if (product != null)
            {
                // Resets the per-purchase state that the callbacks fill in.
                _signalPurchased = null;
                _productPurchased = false;
                _sku = "";

                try
                {
                    _serviceConnection.BillingHandler.BuyProduct(product);

                    // Checked after BuyProduct is launched; when offline the method returns null
                    // without creating a purchase wait.
                    var cm = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
                    var activeNetwork = cm.ActiveNetworkInfo;
                    if (activeNetwork == null || !activeNetwork.IsConnected)
                    {
                        return null;
                    }

                    _signalPurchased = new SemaphoreSlim(0, 1);
                }
                catch (System.Exception e)
                {
                    OnError(e);
                    return null;
                }

                // Catches an error raised by a callback during BuyProduct.
                if (ServiceError)
                {
                    return null;
                }

                // Skips the wait if OnActivityResult has already confirmed the purchase.
                if (_signalPurchased != null && !_productPurchased)
                {
                    await _signalPurchased.WaitAsync();
                }

                // Re-read after the wait because OnActivityResult reloads the catalogue and
                // purchases into storage before releasing the signal.
                var license = _licensesStorage.PackLicenseGet(key);

                if (_productPurchased && license != null && license.Purchased)
                {
                    var priceValue = 0.0;

                    try
                    {
                        // For a price string like "$2.99", the match is "2.99" because the class
                        // range from '+' to '/' includes '.'; the invariant culture then parses it
                        // as 2.99.
                        var justNumbers = Regex.Match(product.Price, @"\d+[+-/*]\d+|\d+").Value;
                        priceValue = double.Parse(justNumbers, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (System.Exception e)
                    {
                        Singletons.Analytics.LogException(e);
                        return null;
                    }

                    if (ServiceError)
                    {
                        return null;
                    }

                    result = new Receipt(key, _sku, priceValue);
                }
            }

            return result;
        }

        private void ServiceOnProductPurchased(string sku)
        {
            _sku = sku;
        }


        /// <summary>
        /// Triggerred after OnActivityResult event which contains response from play app
        /// </summary>
        /// <param name="data"></param>
        public async void OnActivityResult(Intent data)
        {
            await ConnectAndLoadListOfItems();
            int responseCode = -1;

            try
            {
                responseCode = data.GetReponseCodeFromIntent();
                if (responseCode == (int)BillingResult.OK)
                {
                    _productPurchased = true;
                }
            }
            catch
            {
            }
            finally
            {
                if (_signalPurchased != null)
                {
                    _signalPurchased.Release();
                }
            }
        }

        private void ServiceOnProductPurchaseCompleted(int response, Purchase purchase)
        {
        }


        /// <summary>
        /// Never returns null: an unknown key yields a licence that is not purchased, has price "0"
        /// and is available.
        /// </summary>
        public PackLicenseInformation GetPackLicense(string key)
        {
            var licenseInformation = _licensesStorage.PackLicenseGet(key);

            if (licenseInformation == null)
            {
                licenseInformation = new PackLicenseInformation
                    {
                        Purchased = false, Price = "0", Key = key, Available = true
                    };
            }

            return licenseInformation;
        }

        /// <summary>
        /// Keeps licences that are available and not yet purchased.
        /// </summary>
        public PackLicenseInformation[] GetPacksLicensesAvailableForPurchase()
        {
            var licenses = _licensesStorage.PacksLicensesGet();
            var result = licenses.Where(item => item.Value.Available && !item.Value.Purchased).Select(item => item.Value).ToArray();
            return result.Length == 0 ? new PackLicenseInformation[0] : result;
        }


        /// <summary>
        /// Reloads the licenses from the service unless simulating, then saves them
        /// </summary>
        public async Task RestorePurchasedPacks()
        {
            if (!_simulationMode)
            {
                var isConnected = await ConnectAndLoadListOfItems();
            }

            _licensesStorage.SaveAll();
        }


        /// <summary>
        /// Runs only in simulation mode. It registers mock products for every pack id, free packs
        /// included, plus "buy_all", then saves.
        /// </summary>
        private void LicensesFirstInitSimulate()
        {
            if (!_simulationMode)
            {
                return;
            }

            var ids = Singletons.LevelsRepository.GetLevelPacks().Select(pack => pack.PackId).ToArray();
            var availableItems = AddMockAvailableItems(ids);
            foreach (var product in availableItems)
            {
                _licensesStorage.UpdatOrAddLicese(product);
            }

            _licensesStorage.SaveAll();
        }

        /// <summary>
        /// Mock catalogue: "buy_all" at "2.99" and each given id at "0.99"; a null id becomes an
        /// empty string.
        /// </summary>
        private List<Product> AddMockAvailableItems(params string[] productId)
        {
            var result = new List<Product>();
            result.Add(new Product
                            {
                                Price = "2.99",
                                ProductId = "buy_all"
                            });

            foreach (string s in productId)
            {
                result.Add(new Product
                {
                    Price = "0.99",
                    ProductId = s ?? ""
                });
            }

            return result;
        }

        /// <summary>
        /// Fills storage with mock licences, then waits 500 ms before completing.
        /// </summary>
        public async Task SimulateLoadListOfItems()
        {
            LicensesFirstInitSimulate();
            await Task.Delay(500);
        }

        /// <summary>
        /// Shows a yes/no dialog and waits on a semaphore that either button releases. On yes, it
        /// records a purchase for the key, parses the price from the stored licence, builds a
        /// receipt with a fixed transaction id and reloads the mock catalogue. On no, it returns
        /// null.
        /// </summary>
        public async Task<Receipt> SimulateBuyProduct(string key)
        {
            Receipt result = null;
            var alert = new AlertDialog.Builder(_activity);
            alert.SetTitle("Simulating purchase");
            alert.SetMessage(string.Format("Do you want to buy this item ({0})?", key));
            var yes = false;
            _signalDialogHidden = new SemaphoreSlim(0, 1);
            alert.SetPositiveButton("YES",
                                    (s, e) =>
                                        {
                                            yes = true;
                                            _signalDialogHidden.Release();
                                        });
            alert.SetNegativeButton("NO", (s, e) => _signalDialogHidden.Release());
            
            alert.Show();
            await _signalDialogHidden.WaitAsync();

            if (yes)
            {
                var pack = _licensesStorage.PackLicenseGet(key);
                // A Purchase carrying only the product id is enough for storage to mark the pack
                // as bought.
                _licensesStorage.UpdatOrAddLicese(new Purchase {ProductId = key});

                double priceValue;
                try
                {
                    var justNumbers = Regex.Match(pack.Price, @"\d+[+-/*]\d+|\d+").Value;
                    priceValue = double.Parse(justNumbers, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (System.Exception e)
                {
                    throw e;
                }

                result = new Receipt(key, "SimulatedGuid1234567890", priceValue);
                await SimulateLoadListOfItems();
            }

            // Both outcomes wait 200 ms before returning.
            await Task.Delay(200);

            return result;
        }
    }
}
