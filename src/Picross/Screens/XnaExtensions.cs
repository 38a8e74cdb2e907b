using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Picross.Libwp8.Services;
using Picross.Screens.ScreenMaps;

namespace Picross.Screens
{
    /// <summary>
    /// SpriteBatch helpers the screens draw with: placements, centred and scaled texts, and the
    /// XNA calls MonoGame no longer has.
    /// </summary>
    public static class XnaExtensions
    {
        #region Begin

        public static void BeginP(this SpriteBatch spriteBatch, SpriteSortMode sortMode = SpriteSortMode.Deferred,
            BlendState blendState = null, SamplerState samplerState = null, DepthStencilState depthStencilState = null,
            RasterizerState rasterizerState = null, Effect effect = null, Matrix? transformMatrix = null)
        {
            spriteBatch.Begin(sortMode, blendState, samplerState, depthStencilState, rasterizerState, effect, transformMatrix);
        }

        /// <summary>
        /// Same as above, for callers that name the matrix transformation.
        /// </summary>
        public static void BeginP(this SpriteBatch spriteBatch, Matrix? transformation)
        {
            spriteBatch.Begin(transformMatrix: transformation);
        }

        /// <summary>
        /// Same as above, for callers that name the matrix scaleMatrix.
        /// </summary>
        public static void BeginP(this SpriteBatch spriteBatch, Matrix? scaleMatrix, RasterizerState rasterizerState = null, SamplerState samplerState = null)
        {
            spriteBatch.Begin(samplerState: samplerState, rasterizerState: rasterizerState, transformMatrix: scaleMatrix);
        }

        #endregion

        #region Textures

        public static Vector2 Size(this Texture2D texture)
        {
            return new Vector2(texture.Width, texture.Height);
        }

        public static Vector2 GetCenter(this Rectangle rectangle)
        {
            return new Vector2(rectangle.X + rectangle.Width / 2f, rectangle.Y + rectangle.Height / 2f);
        }

        /// <summary>
        /// Stretches the whole texture over the placement. The origin, in texture pixels, lands on
        /// the placement's position and is the pivot of the rotation.
        /// </summary>
        public static void Draw(this SpriteBatch spriteBatch, Texture2D texture, ElementPlacementInfo placement, Color? color = null, float rotation = 0, Vector2? origin = null)
        {
            spriteBatch.Draw(texture, placement.Position, null, color ?? Color.White, rotation, origin ?? Vector2.Zero, placement.Size / texture.Size(), SpriteEffects.None, 0);
        }

        /// <summary>
        /// Draws over the placement moved by offset and scaled by scale about its centre.
        /// </summary>
        public static void Draw(this SpriteBatch spriteBatch, Texture2D texture, ElementPlacementInfo placement, Vector2 offset, float scale, Color? color = null)
        {
            var size = placement.Size * scale;
            spriteBatch.Draw(texture, new ElementPlacementInfo(size, placement.Position + offset + (placement.Size - size) / 2), color);
        }

        /// <summary>
        /// The XNA form: a destination rectangle, when given, wins over position and scale.
        /// </summary>
        public static void Draw(this SpriteBatch spriteBatch, Texture2D texture, Vector2? position, Rectangle? destinationRectangle,
            Rectangle? sourceRectangle, Vector2? origin, float rotation, Vector2? scale, Color? color)
        {
            if (destinationRectangle.HasValue)
            {
                spriteBatch.Draw(texture, destinationRectangle.Value, sourceRectangle, color ?? Color.White, rotation, origin ?? Vector2.Zero, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(texture, position ?? Vector2.Zero, sourceRectangle, color ?? Color.White, rotation, origin ?? Vector2.Zero, scale ?? Vector2.One, SpriteEffects.None, 0);
            }
        }

        #endregion

        #region Texts

        /// <summary>
        /// Texts are drawn with the screen's vertical factor, so glyphs keep their proportions
        /// under a scale matrix that stretches one axis more than the other.
        /// </summary>
        private static Vector2 TextScale
        {
            get { return new Vector2(1, Singletons.Screen.ScaleY); }
        }

        public static void DrawStringScaled(this SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color color)
        {
            spriteBatch.DrawString(font, text, position, color, 0, Vector2.Zero, TextScale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Centres the text as one block in the placement; a zero size centres it on the position.
        /// </summary>
        public static void DrawStringCentered(this SpriteBatch spriteBatch, SpriteFont font, string text, ElementPlacementInfo placement, Color color)
        {
            var size = font.MeasureString(text) * TextScale;
            spriteBatch.DrawStringScaled(font, text, placement.Position + (placement.Size - size) / 2, color);
        }

        /// <summary>
        /// Like DrawStringCentered, but each line is centred on its own.
        /// </summary>
        public static void DrawSplittedStringCentered(this SpriteBatch spriteBatch, SpriteFont font, string text, ElementPlacementInfo placement, Color color)
        {
            var scale = TextScale;
            var y = placement.Position.Y + (placement.Size.Y - font.MeasureString(text).Y * scale.Y) / 2;

            foreach (var line in text.Split('\n'))
            {
                var width = font.MeasureString(line).X * scale.X;
                spriteBatch.DrawStringScaled(font, line, new Vector2(placement.Position.X + (placement.Size.X - width) / 2, y), color);
                y += font.LineSpacing * scale.Y;
            }
        }

        #endregion
    }
}
