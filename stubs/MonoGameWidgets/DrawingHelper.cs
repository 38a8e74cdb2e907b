// Working replacement for the widget library MonoGameWidgets that the screens use.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGameWidgets
{
    internal static class DrawingHelper
    {
        /// <summary>
        /// Draws the whole texture stretched over the box at position (top-left) of size, scaled
        /// by scale about the box's centre.
        /// </summary>
        public static void DrawInBox(this SpriteBatch sb, Texture2D texture, Vector2 position, Vector2 size, Color color, float scale = 1f)
        {
            var textureSize = new Vector2(texture.Width, texture.Height);
            sb.Draw(texture, position + size / 2, null, color, 0f, textureSize / 2, size / textureSize * scale, SpriteEffects.None, 0f);
        }
    }
}
