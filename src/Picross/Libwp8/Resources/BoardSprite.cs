/*
 * Draws one rectangular region of a texture, either stretched into a destination rectangle or
 * placed at a point and scaled to a requested size. Copies share texture and region but carry
 * their own tint, so each drawn cell can be coloured without changing the sprite it came from.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Picross.Libwp8.Services;

namespace Picross.Libwp8.Resources
{
    public class BoardSprite : ISprite
    {
        public Rectangle SourceRect { get; set; }
        public Texture2D Texture { get; set; }

        public void DrawOn(SpriteBatch spriteBatch, Rectangle pos, float colorAlphaCoef = 1f)
        {
            var rect = new Rectangle(pos.X, pos.Y, pos.Width, pos.Height);
            spriteBatch.Draw(Texture, rect, SourceRect, Color.White * colorAlphaCoef);
        }

        public void DrawOn(SpriteBatch spriteBatch, Vector2 pos, Vector2 size, float colorAlphaCoef = 1f)
        {
            // The scale is the target size divided by the source region size: an 80x80 region
            // drawn at size 40x40 gets a scale of 0.5 on each axis.
            spriteBatch.Draw(Texture, pos, SourceRect, _tintColor*colorAlphaCoef, 0, Vector2.Zero, size / Size().Value, SpriteEffects.None, 0);
        }

        public Vector2? Size()
        {
            return new Vector2(SourceRect.Width, SourceRect.Height);
        }

        /// <summary>
        /// Every new sprite starts with the marked-cell colour from the shared design; CloneWith is
        /// the only place that sets another tint.
        /// </summary>
        private Color _tintColor = Singletons.Design.CellMarked;
        public BoardSprite CloneWith(Color color)
        {
            return new BoardSprite { _tintColor = color, SourceRect = SourceRect, Texture = Texture };
        }
    }
}
