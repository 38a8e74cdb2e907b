/*
 * Holds the instant-hint switch in a field. Each assignment to InstantHint stores the value and
 * then calls SaveAll.
 */
using System.IO.IsolatedStorage;

namespace Picross.Libwp8.Resources.LevelIO.Volatile
{
    public class UserSettings
    {
        private bool _instantHint;

        private const string SettingInstanthint = "setting_instantHint";

        private void SaveAll()
        {
        }
        
        public bool InstantHint
        {
            get { return _instantHint; }
            set
            {
                _instantHint = value;
                SaveAll();
            }
        }
    }
}
