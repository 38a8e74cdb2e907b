namespace Picross.Screens.Base
{
    /// <summary>
    /// One screen's keyed state store, used to save a screen and to restore it.
    /// </summary>
    public interface IScreenMemento
    {
        void Store<T>(string key, T value);

        T Read<T>(string key);
    }
}
