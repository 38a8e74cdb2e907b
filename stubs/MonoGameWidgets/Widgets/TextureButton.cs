// Working replacement for the widget library MonoGameWidgets that the screens use.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGameWidgets.Utils;

namespace MonoGameWidgets.Widgets
{
    /// <summary>
    /// A texture stretched over the button's box (Position plus Offset, Size), with the backlight
    /// drawn over it in the same box while highlighted.
    /// </summary>
    public class TextureButton : ButtonBase
    {
        protected readonly Texture2D Texture;
        protected readonly Texture2D Backlight;
        protected readonly SpriteBatch SpriteBatch;
        private readonly bool _drawBacklight;
        private Vector2 _secondTexturePosition;

        public Vector2 Position { get; private set; }
        public Vector2 Size { get; set; }
        public Vector2 Offset { get; private set; }

        /// <summary>
        /// Drawn at its own size at the place given by UpdateSecondTexturePosition while
        /// ShowSecondTexture is set (a mark such as "new").
        /// </summary>
        public Texture2D SecondTexture { get; set; }
        public bool ShowSecondTexture { get; set; }

        /// <summary>
        /// scaleOnHighlight shrinks the button a little while highlighted; drawBacklight false never
        /// shows the backlight; captureInputEvenIfNotPainted keeps it taking touches while drawn
        /// fully transparent. A button that is never drawn still takes touches: it can cover a
        /// place so that nothing under it gets them.
        /// </summary>
        public TextureButton(Texture2D texture, Texture2D backlight, Vector2 position, Vector2 size, SpriteBatch spriteBatch,
                             bool scaleOnHighlight = false, bool drawBacklight = true, bool captureInputEvenIfNotPainted = false)
            : base(captureInputEvenIfNotPainted)
        {
            Texture = texture;
            Backlight = backlight;
            Position = position;
            Size = size;
            SpriteBatch = spriteBatch;
            ScaleOnHighlight = scaleOnHighlight;
            _drawBacklight = drawBacklight;
        }

        public void UpdatePosition(Vector2 position)
        {
            Position = position;
        }

        public void UpdateSecondTexturePosition(Vector2 position)
        {
            _secondTexturePosition = position;
        }

        public override void SetDrawOffset(Vector2 offset)
        {
            Offset = offset;
        }

        protected override bool InActiveArea(Vector2 position)
        {
            return new AABB(Position + Offset, Position + Offset + Size).Contains(position);
        }

        public override void Draw(GameTime gameTime)
        {
            Draw(gameTime, null);
        }

        public override void Draw(GameTime gameTime, Color? tintColor)
        {
            var color = tintColor ?? TintColor;
            SetPainted(color);
            SpriteBatch.DrawInBox(Texture, Position + Offset, Size, color, Scale);
            if (Highlighted && _drawBacklight && Backlight != null)
            {
                SpriteBatch.DrawInBox(Backlight, Position + Offset, Size, color, Scale);
            }
            if (ShowSecondTexture && SecondTexture != null)
            {
                SpriteBatch.Draw(SecondTexture, _secondTexturePosition, color);
            }
        }
    }

    /// <summary>
    /// A texture button that hangs from the middle of its top edge and turns about it by
    /// Rotation (radians), like a swinging sign.
    /// </summary>
    public class TextureButtonOriginTop : TextureButton
    {
        public float Rotation { get; set; }

        public TextureButtonOriginTop(Texture2D texture, Texture2D backlight, Vector2 position, Vector2 size, SpriteBatch spriteBatch)
            : base(texture, backlight, position, size, spriteBatch)
        {
        }

        public override void Draw(GameTime gameTime, Color? tintColor)
        {
            var color = tintColor ?? TintColor;
            SetPainted(color);
            var pivot = Position + Offset + new Vector2(Size.X / 2, 0);
            DrawHanging(Texture, pivot, color);
            if (Highlighted && Backlight != null)
            {
                DrawHanging(Backlight, pivot, color);
            }
        }

        private void DrawHanging(Texture2D texture, Vector2 pivot, Color color)
        {
            var scale = Size / new Vector2(texture.Width, texture.Height) * Scale;
            SpriteBatch.Draw(texture, pivot, null, color, Rotation, new Vector2(texture.Width / 2f, 0), scale, SpriteEffects.None, 0f);
        }
    }

    /// <summary>
    /// A line of text that is a button; its box is the text's measured size.
    /// </summary>
    public class TextButton : ButtonBase
    {
        private readonly SpriteBatch _spriteBatch;
        private readonly string _text;
        private readonly Vector2 _position;
        private readonly SpriteFont _font;
        private Vector2 _offset;

        public TextButton(SpriteBatch spriteBatch, string text, Vector2 position, SpriteFont font)
        {
            _spriteBatch = spriteBatch;
            _text = text;
            _position = position;
            _font = font;
            TintColor = Color.Black;
        }

        public override void SetDrawOffset(Vector2 offset)
        {
            _offset = offset;
        }

        protected override bool InActiveArea(Vector2 position)
        {
            return new AABB(_position + _offset, _position + _offset + _font.MeasureString(_text)).Contains(position);
        }

        public override void Draw(GameTime gameTime)
        {
            Draw(gameTime, null);
        }

        public override void Draw(GameTime gameTime, Color? tintColor)
        {
            var color = tintColor ?? TintColor;
            SetPainted(color);
            _spriteBatch.DrawString(_font, _text, _position + _offset, Highlighted ? Color.Lerp(color, Color.Gray, 0.5f) : color);
        }
    }
}
