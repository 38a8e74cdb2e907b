/*
 * A texture-based button: it draws its texture in the rectangle set by SetDrawingRect, lays the
 * backlight texture over it while highlighted, and answers touch hit tests against that rectangle.
 * Highlighting uses a second, enlarged box computed at the same time, so a touch slightly outside
 * the button still keeps the backlight on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGameWidgets.Utils;
using Picross.Screens.ScreenMaps;
using PicrossLib;

namespace PicrossLib.UiFramework
{
    public class TextureUIElement : IMyUIElement
    {
        #region Private members

        private readonly Texture2D _texture;
        private readonly Texture2D _backlight;
        private bool _highlighted;
        private Rectangle _r;
        /// <summary>
        /// Drawing rectangle grown by Inflate(30, 30); both SetDrawingRect overloads rebuild it,
        /// and until one is called it keeps its default value.
        /// </summary>
        private AABB _activeBox;

        #endregion

        #region Public properties
        
        public bool Disabled { get; set; }

        #endregion

        #region Public interface

        public TextureUIElement(Texture2D texture, Texture2D backlight)
        {
            _texture = texture;
            _backlight = backlight;
        }
        
        public Vector2? Measure()
        {
            return new Vector2(_texture.Width, _texture.Height);
        }

        public void SetDrawingRect(Rectangle r)
        {
            _r = r;
            _activeBox = new AABB(
                new Vector2(_r.Left, _r.Top),
                new Vector2(_r.Right, _r.Bottom)).
                Inflate(new Vector2(30, 30));
        }

        public void SetDrawingRect(ElementPlacementInfo r)
        {
            // Float position and size are cast to int, so fractional parts are dropped toward
            // zero.
            _r = new Rectangle((int)r.Position.X, (int)r.Position.Y, (int)r.Size.X, (int)r.Size.Y);
            _activeBox = new AABB(
                new Vector2(_r.Left, _r.Top),
                new Vector2(_r.Right, _r.Bottom)).
                Inflate(new Vector2(30, 30));
        }

        public Rectangle GetDrawingRect()
        {
            return _r;
        }

        public void Draw(SpriteBatch sb)
        {
            // A disabled element draws nothing, not even the backlight.
            if (Disabled) return;
            sb.Draw(_texture, _r, Color.White);

            if (_backlight != null && _highlighted)
                sb.Draw(_backlight, _r, Color.White);
        }

        public IMyUIElement FindTouchedElement(Vector2 touchPoint)
        {
            // Tests the exact rectangle, not the enlarged active box used for the backlight.
            if (_r.Contains(touchPoint))
                return this;

            return null;
        }

        public int GetTouchDistance(Vector2 touchPoint)
        {
            // Returns int.MaxValue, the largest possible distance, for every point.
            return int.MaxValue;
        }

        public TextureUIElement Clone()
        {
            // Shares the same texture objects and copies the rectangle; in the copy, Disabled and
            // the highlight start at their defaults.
            var copy = new TextureUIElement(_texture, _backlight);
            copy.SetDrawingRect(_r);
            return copy;
        }

        public void ManageBackLight(Microsoft.Xna.Framework.Input.Touch.TouchLocation touch)
        {
            _highlighted = InActiveArea(touch.Position);            
        }
        
        public void ManageBackLight(bool highlight)
        {
            _highlighted = highlight;
        }
        #endregion

        #region Private functions

        protected bool InActiveArea(Vector2 position)
        {
            return _activeBox.Contains(position);
        }

        #endregion
    }
}
