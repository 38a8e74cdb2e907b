// Working replacement for the widget library MonoGameWidgets that the screens use.
namespace MonoGameWidgets.Animation
{
    /// <summary>
    /// A flag shared by animations: once fired, every animation made with it ends at once.
    /// </summary>
    public class CancelationToken
    {
        public bool Fired { get; private set; }

        public void Fire()
        {
            Fired = true;
        }

        public void Reset()
        {
            Fired = false;
        }
    }
}
