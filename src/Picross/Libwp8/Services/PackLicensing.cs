/*
 * Defines the abstract purchase service for level packs, which is set up with an Android Activity,
 * loads the items, looks up licenses and buys by key, together with the license data it returns
 * for each pack. Create does not build anything: it hands back whatever instance is stored in
 * Singletons.PackLicensingService, so it returns null until that field is assigned.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Picross.Libwp8.Services
{
    public abstract class PackLicensingServiceBase
    {
        public static PackLicensingServiceBase Create()
        {
            return Singletons.PackLicensingService;
        }        
        
        public abstract void Initialize(Activity activity);
        public abstract Task<bool> LoadListOfItems();
        public abstract PackLicenseInformation GetPackLicense(string packId);

        public abstract Task Buy(string key);

        public abstract PackLicenseInformation[] GetPacksAvailableForPurchase();

        public virtual event EventHandler OnLicensesCached;
    }

    public class PackLicenseInformation
    {
        #region fields

        string _price;

        #endregion

        #region propreties

        public bool Available { get; set; }

        public bool Purchased { get; set; }

        public string Price
        {
            get { return _price; }
            set { _price = CleanPriceString(value); }
        }

        public string Key { get; set; }

        public string Description { get; set; }

        #endregion

        //удаленящие пробелы внутри через пробелы из 'Цена' могут быть пробелы знака неразрывного пробела (была такая ошибка в отображении)
        private string CleanPriceString(string price)    
        {
            if (price.Contains('\u00A0'))
                return price.Replace('\u00A0'.ToString(), "");
            return price;
        }
    }
}
