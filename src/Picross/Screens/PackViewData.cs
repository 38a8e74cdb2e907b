/*
 * Carries a pack identifier string between screens, with a settable property.
 */
namespace Picross.Screens
{
    public class PackViewData
    {
        public string PackId { get; set; }
    }
}
