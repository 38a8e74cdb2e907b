/*
 * Keeps the screen stack's saved state in a key/value dictionary owned by the caller. Each
 * ForScreen call appends that screen's full type name in call order and returns a per-screen
 * memento. End writes the ordered names under "Screens" and sets the "thombstoned" key, which
 * WasThombstoned checks. GetScreensList later turns the names back into types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Picross.Screens.Base
{
    public class ScreensMemento
    {
        private readonly IDictionary<string, object> _stateStorage;
        private List<string> _screens = new List<string>();

        public ScreensMemento(IDictionary<string, object> stateStorage)
        {
            _stateStorage = stateStorage;
        }

        public bool WasThombstoned
        {
            get { return _stateStorage != null && _stateStorage.ContainsKey("thombstoned"); }
        }

        public IScreenMemento ForScreen(GameScreen gameScreen)
        {
            _screens.Add(gameScreen.GetType().FullName);
            return new ScreenMemento(gameScreen.GetType().FullName, this);
        }

        public void Store(string key, object value)
        {
            _stateStorage[key] = value;
        }

        public T Read<T>(string key)
        {
            return (T)_stateStorage[key];
        }

        public IEnumerable<Type> GetScreensList()
        {
            IEnumerable<string> screens = (IEnumerable<string>)_stateStorage["Screens"];
            // Type.GetType with throwOnError true throws for any stored name that cannot be
            // resolved, instead of yielding null.
            return screens.Select(q => Type.GetType(q, true)).ToList();
        }

        public void Begin()
        {
        }

        public void End()
        {
            _stateStorage["Screens"] = _screens;
            _stateStorage["thombstoned"] = true;
        }
    }
}
