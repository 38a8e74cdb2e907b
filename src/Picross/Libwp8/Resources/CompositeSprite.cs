/*
 * Draws two sprites at the same place, bottom first and then top, so the top one is drawn over the
 * bottom one. Both get the same alpha factor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Picross.Libwp8.Resources
{
    public class CompositeSprite : ISprite
    {
        private ISprite _bottom;
        private ISprite _top;
        public CompositeSprite(ISprite bottom, ISprite top)
        {
            _bottom = bottom;
            _top = top;
        }

        public void DrawOn(SpriteBatch spriteBatch, Rectangle pos, float colorAlphaCoef)
        {
            _bottom.DrawOn(spriteBatch, pos, colorAlphaCoef);
            _top.DrawOn(spriteBatch, pos, colorAlphaCoef);
        }

        /// <summary>
        /// Only the top sprite's size is reported, so callers that scale by Size use the top
        /// layer's dimensions for both layers.
        /// </summary>
        public Vector2? Size() { return _top.Size();}

        public void DrawOn(SpriteBatch spriteBatch, Vector2 pos, Vector2 size, float colorAlphaCoef)
        {
            _bottom.DrawOn(spriteBatch, pos, size, colorAlphaCoef);
            _top.DrawOn(spriteBatch, pos, size, colorAlphaCoef);
        }
    }
}
