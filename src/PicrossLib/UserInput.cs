/*
 * Follows one touch at a time and turns it into handler calls: the first Pressed touch starts
 * tracking and calls OnPressed, later states of that id call OnMoved or OnReleased, and tracking
 * ends on release, on an invalid state, or when the id disappears.
 */
using Microsoft.Xna.Framework.Input.Touch;
using MonoGameWidgets.Utils;

namespace PicrossLib
{
    public interface IUserInputHandler
    {
        void OnPressed(TouchLocation touch);
        void OnReleased(TouchLocation touch);
        void OnMoved(TouchLocation touch);
        IUserInputHandler NextHandler { set; }
        void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch);
        void Update(System.TimeSpan time, System.TimeSpan elapsedTime);
        IUserInputHandler Than(IUserInputHandler h);
    }

    public class UserInput
    {
        #region Private members

        /// <summary>
        /// Id of the touch being followed; null means idle, and only then are new presses searched
        /// for.
        /// </summary>
        private int? _currentTouchId;
        
        #endregion

        #region Public functions

        public void Update(IUserInputHandler h, ITouchCollection touchCollection)
        {
            TouchLocation touch;
            if (_currentTouchId != null)
            {
                // We are in some state, process current touch
                if (touchCollection.FindById(_currentTouchId.Value, out touch))
                {
                    // Stationary or repeated Pressed states of the tracked id call no handler.
                    if (touch.State == TouchLocationState.Moved)
                        h.OnMoved(touch);
                    else if (touch.State == TouchLocationState.Released)
                        h.OnReleased(touch);

                    // Invalid ends tracking without any handler call, so OnPressed is not always
                    // followed by OnReleased.
                    if (touch.State == TouchLocationState.Released || touch.State == TouchLocationState.Invalid)
                        _currentTouchId = null;
                }
                else
                {
                    // The touch is gone without a release (e.g. the app was left mid-touch).
                    _currentTouchId = null;
                }
            }
            else
            {
                // We are in idle state, find new touch
                foreach (var item in touchCollection)
                {
                    // Takes the first Pressed touch in collection order; other presses that arrive
                    // during tracking are ignored, not queued.
                    if (item.State == TouchLocationState.Pressed)
                    {
                        _currentTouchId = item.Id;
                        h.OnPressed(item);
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
