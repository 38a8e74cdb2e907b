/*
 * Decides whether to show an after-update message. On first run or an unchanged version it records
 * the current version as dismissed and returns null. Otherwise it returns text only when the last
 * dismissed version is 1020 or lower, and dismisses in every other case.
 */
using System.Text;
using Picross.Libwp8.Services;

namespace Picross.Libwp8.Resources.LevelIO.Volatile
{
    public class MessageProvider
    {
        public string GetMessage()
        {
            var _ = Singletons.UserProgressRepository;
            var lastWelcomeDissmissed = Singletons.IsolatedStorage.VersionOfAppWhenWelcomeMessageBeenDismissed();
            if (lastWelcomeDissmissed == null || lastWelcomeDissmissed == Singletons.IsolatedStorage.CurrentAppVersion)
            {
                DismissMessage();
                return null;
            }

            var sb = new StringBuilder();
            
            // Versions are compared as the dot-stripped numbers from CurrentAppVersion: a last
            // dismissal at 1015 shows the pack message, and one at 1025 produces nothing.
            if (lastWelcomeDissmissed <= 1020)
            {
                sb.AppendLine("New puzzle pack is available");
            }

            if (sb.Length == 0)
            {
                DismissMessage();
                return null;
            }
            return sb.ToString();
        }

        public void DismissMessage()
        {
            var _ = Singletons.UserProgressRepository;
            Singletons.IsolatedStorage.DismissMessage(Singletons.IsolatedStorage.CurrentAppVersion);
        }
    }
}
