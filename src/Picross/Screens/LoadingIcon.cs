/*
 * The constructor loads the frames through the dialog and finds the spinner's placement in the
 * dialog's screen map built for the current viewport. On restarts the animation, Off hides it, and
 * the caller's per-frame Update and Draw move and show it. Off keeps the current frame, but On
 * resets it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Picross.Libwp8.Services;
using Picross.Screens.ScreenMaps;

namespace Picross.Screens
{
    /// <summary>
    /// Spinner over a dialog: while on, it cycles the eight loading frames in the centre of the
    /// screen and keeps the screen manager drawing.
    /// </summary>
    public class LoadingIcon
    {
        /// <summary>
        /// Milliseconds each frame stays; the eight frames make one turn in a bit over 1.2 s (8 ×
        /// 150).
        /// </summary>
        private const int OneFrameShowingTime = 150;
        private readonly ScreenManager _screenManager;
        private readonly ModalDialog _dialog;
        private readonly Texture2D[] _frames;
        private readonly ElementPlacementInfo _placement;
        private int _currentFrame;
        private DateTime _lastFrameChanging;
        private bool _on;

        public LoadingIcon(ScreenManager screenManager, TextModalDialog dialog)
        {
            _screenManager = screenManager;
            _dialog = dialog;

            var textures = Singletons.ResourcesStrings.SharedTextures;
            _frames = new[]
            {
                dialog.LoadTexture(textures.LoadingFrame1), dialog.LoadTexture(textures.LoadingFrame2),
                dialog.LoadTexture(textures.LoadingFrame3), dialog.LoadTexture(textures.LoadingFrame4),
                dialog.LoadTexture(textures.LoadingFrame5), dialog.LoadTexture(textures.LoadingFrame6),
                dialog.LoadTexture(textures.LoadingFrame7), dialog.LoadTexture(textures.LoadingFrame8)
            };

            var viewport = screenManager.GraphicsDevice.Viewport;
            // The map is built for the real viewport size, so the placement matches this device's
            // screen.
            _placement = new TextModalDialogMap(new Vector2(viewport.Width, viewport.Height)).Build()["loadong_circle"];
        }

        public void On()
        {
            _on = true;
            // Each show starts at frame 0, and that frame stays the full 150 ms before the first
            // change.
            _currentFrame = 0;
            _lastFrameChanging = DateTime.Now;
        }

        public void Off()
        {
            _on = false;
        }

        public void Update()
        {
            if (!_on)
            {
                return;
            }

            // Wall-clock time, as in MorePacksScreen, so the frame rate does not change the speed.
            if (DateTime.Now.Subtract(_lastFrameChanging).TotalMilliseconds > OneFrameShowingTime)
            {
                _lastFrameChanging = DateTime.Now;
                // The modulo wraps from frame 7 back to frame 0.
                _currentFrame = (_currentFrame + 1) % _frames.Length;
            }

            // This is set on every Update while on, not only when a frame changes.
            _screenManager.ActivityDetected = true;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (_on)
            {
                // The frame is scaled by the dialog's alpha coefficient, so the spinner fades in
                // and out with the dialog.
                spriteBatch.Draw(_frames[_currentFrame], _placement, Color.White * _dialog.DrawColorAlphaCoef);
            }
        }
    }
}
