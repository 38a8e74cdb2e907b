/*
 * Gives one screen its own key space in a shared ScreensMemento: Store and Read prefix each key
 * with the screen name and an underscore, so key "x" for screen "A" becomes "A_x".
 */
using Picross.Screens.Base;

namespace Picross.Screens
{
	public class ScreenMemento : IScreenMemento
	{
		private readonly ScreensMemento _screensMemento;
		private readonly string _screenName;

		public ScreenMemento(string screenName, ScreensMemento screensMemento)
		{
			_screenName = screenName;
			_screensMemento = screensMemento;
		}

		public void Store<T>(string key, T value)
		{
			_screensMemento.Store(_screenName + "_" + key, value);
		}

		public T Read<T>(string key)
		{
			return _screensMemento.Read<T>(_screenName + "_" + key);
		}
	}
}
