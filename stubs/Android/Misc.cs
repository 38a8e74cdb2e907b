// Stand-in for the Android OS API (Android.OS, Android.Runtime, Android.Views) that the game's Android files call.
namespace Android.OS
{
    /// <summary>
    /// Saved state handed to OnCreate; the host starts the app fresh, with none.
    /// </summary>
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// The resource ids in Resource.Designer.cs are already final here.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Views
{
    public class View
    {
    }
}
