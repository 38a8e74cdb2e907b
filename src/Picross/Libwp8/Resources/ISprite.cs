using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Picross.Libwp8.Resources
{
    /// <summary>
    /// Something drawn into a board cell, either into a rectangle or at a position with a size.
    /// </summary>
    public interface ISprite
    {
        void DrawOn(SpriteBatch spriteBatch, Rectangle pos, float colorAlphaCoef);
        void DrawOn(SpriteBatch spriteBatch, Vector2 pos, Vector2 size, float colorAlphaCoef);
        Vector2? Size();
    }
}
