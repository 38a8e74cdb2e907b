/*
 * Keeps known products and purchases in a JSON file in isolated storage and turns them into pack
 * license records. The constructor loads the file, or uses a fresh empty data set when the file is
 * missing or unreadable. The update methods change only memory until SaveAll rewrites the file. A
 * purchase takes precedence over a product with the same id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using Newtonsoft.Json;
using Picross.Libwp8.Services;
using Xamarin.InAppBilling;

namespace Picross.Libwp8.Services
{
	public class LicensesStorage
	{
		private const string FileName = "picrosslicesesstorage.json";
		private readonly IsolatedStorageFile _storageFile;
		private readonly Data _data = new Data();

		public LicensesStorage()
		{
			_storageFile = IsolatedStorageFile.GetUserStoreForApplication();
			_data = LoadData();
		}

		private Data LoadData()
		{
			// When the file is missing, an empty data set is created and saved at once, so later
			// loads find a file.
			if (!_storageFile.FileExists(FileName)) { return WriteDefaultData(); }
			try
			{
				return ReadDataFromFile();
			}
			catch (Exception)
			{
				// Any read or parse failure overwrites the file with empty data, so what it held
				// is discarded.
				return WriteDefaultData();
			}
		}

		private Data WriteDefaultData()
		{
            var data = new Data();
			var stream = _storageFile.OpenFile(FileName, FileMode.Create);
			using (var dataFile = new StreamWriter(stream))
			{
				dataFile.Write(JsonConvert.SerializeObject(data));
			}
			return data;
		}

		private Data ReadDataFromFile()
		{
			Data deserealizedData;
			var stream = _storageFile.OpenFile(FileName, FileMode.Open);
			using (var dataFile = new StreamReader(stream))
			{
				deserealizedData = JsonConvert.DeserializeObject<Data>(dataFile.ReadToEnd());
			}
			return deserealizedData;
		}

		public void SaveAll()
		{
			// FileMode.Create truncates, so each call rewrites the whole file from the current
			// in-memory data.
			var stream = _storageFile.OpenFile(FileName, FileMode.Create);
			using (var dataFile = new StreamWriter(stream))
			{
				dataFile.Write(JsonConvert.SerializeObject(_data));
			}
		}

		public Product GetProduct(string key)
		{
			Product p = null;
			_data.AvailableProducts.TryGetValue(key, out p);
			return p;
		}

		public Dictionary<string, PackLicenseInformation> PacksLicensesGet()
		{
			var result = new Dictionary<string, PackLicenseInformation>();
			// Purchases are added first and products with the same key are skipped below, so a
			// pack that is both listed and bought shows as purchased with price "0".
			foreach (var item in _data.PurchasedProducts)
			{
				result.Add(item.Key, Purchase2License(item.Value));
			}
			foreach (var item in _data.AvailableProducts)
			{
				if (!result.ContainsKey(item.Key))
				{
					result.Add(item.Key, Product2License(item.Value));
				}
			}
			return result;
		}

		public PackLicenseInformation PackLicenseGet(string key)
		{
			return GetLicenseFromProductsAndPurchases(key);
		}

		public void UpdatOrAddLicese(Product product)
		{
			// Entries are keyed by ProductId and an existing one is replaced; nothing is persisted
			// until SaveAll.
			if (_data.AvailableProducts.ContainsKey(product.ProductId))
			{
				_data.AvailableProducts[product.ProductId] = product;
			}
			else
			{
				_data.AvailableProducts.Add(product.ProductId, product);
			}
		}

		public void UpdatOrAddLicese(Purchase purchase)
		{
			if (_data.PurchasedProducts.ContainsKey(purchase.ProductId))
			{
                _data.PurchasedProducts[purchase.ProductId] = purchase;
			}
			else
			{
				_data.PurchasedProducts.Add(purchase.ProductId, purchase);
			}
		}

		private PackLicenseInformation GetLicenseFromProductsAndPurchases(string key)
		{
			Purchase p = null;
            _data.PurchasedProducts.TryGetValue(key, out p);
			// The purchase is checked before the product, as in PacksLicensesGet; null means the
			// key is in neither.
			if (p != null) { return Purchase2License(p); }
			Product t = null;
            _data.AvailableProducts.TryGetValue(key, out t);
			if (t != null) { return Product2License(t); }
			return null;
		}

	    private PackLicenseInformation Purchase2License(Purchase purchase)
	    {
	        // A purchased pack is reported as no longer available and free.
	        return new PackLicenseInformation() {Available = false, Purchased = true, Price = "0", Key = purchase.ProductId};
	    }

	    private PackLicenseInformation Product2License(Product product)
	    {
	        return new PackLicenseInformation() {Available = true, Purchased = false, Price = product.Price, Key = product.ProductId, Description = product.Description};
	    }
	}
}
