/*
 * Lets platform code show a browser at a URL and hide it again.
 */
namespace PicrossWP8.PlatformSpecific
{
    public interface IBrowserPlatfomService
    {
        void ShowAndNavigateTo(string url);
        void Hide();
    }
}
