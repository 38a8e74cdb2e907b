/*
 * Holds the data saved to JSON: known products and purchases, each keyed by product id.
 */
using System.Collections.Generic;
using Xamarin.InAppBilling;

namespace Picross.Libwp8.Services
{
    internal class Data
    {
        public Dictionary<string, Product> AvailableProducts = new Dictionary<string, Product>();
        public Dictionary<string, Purchase> PurchasedProducts = new Dictionary<string, Purchase>();
    }
}
