namespace Picross.Screens.Base
{
    /// <summary>
    /// A screen that saves its state when the app is put away and is rebuilt from it later.
    /// </summary>
    public interface IThombstonable<out T>
    {
        void Thombstone(IScreenMemento m);

        /// <summary>
        /// Called on a new instance; returns the screen to add to the stack.
        /// </summary>
        T Resurrect(IScreenMemento m);
    }
}
