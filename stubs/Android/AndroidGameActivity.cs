// Stand-in for MonoGame's Android activity (Microsoft.Xna.Framework.AndroidGameActivity) that Activity1 derives from.
using Android.App;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// On the desktop the game opens its own window, so this activity adds nothing to Activity.
    /// </summary>
    public class AndroidGameActivity : Activity
    {
    }
}
