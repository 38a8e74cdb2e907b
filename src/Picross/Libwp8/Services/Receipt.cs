/*
 * Holds the pack key, transaction id and price of a purchase for analytics logging.
 */
namespace Picross.Libwp8.Services
{
    public class Receipt
    {
        public string Key;
        public string Guid;
        public double Price;

        public Receipt(string key, string guid, double price)
        {
            Key = key;
            Guid = guid;
            Price = price;
        }
    }
}
