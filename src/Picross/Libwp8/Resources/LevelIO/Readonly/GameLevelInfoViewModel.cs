/*
 * Holds one level's data and turns its pixel grid into a texture: GetTexture walks Field.Image,
 * packs each filled pixel's color with ColorToUInt, writes UNFILLED for the rest, and uploads the
 * flat array to a new Texture2D sized SizeX by SizeY.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Picross.Libwp8.Resources.LevelIO.Readonly
{
    public class GameLevelInfoViewModel
    {
        public string Id { get; set; }
        public Point Size { get; set; }
        public GameLevelImage Field { get; set; }
        public string PackId { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }

        public Texture2D GetTexture(GraphicsDevice dev)
        {
            // All bits set gives A, B, G and R of 255 each, which the ColorToUInt layout reads as
            // opaque white.
            uint UNFILLED = 0xFFFFFFFF;

            // Row-major buffer: pixel (x, y) goes to width * y + x, so in a 5-wide grid (2, 3)
            // lands at 17.
            var image = new uint[Field.SizeX * Field.SizeY];

            var height = Field.SizeY;
            var width = Field.SizeX;

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var pixel = Field.Image[x, y];
                    image[width * y + x] = pixel.IsFilled
                                            ? ColorToUInt(pixel.Color)
                                            : UNFILLED;
                }
            }

            var result = new Texture2D(dev, width, height);
            result.SetData(image);

            return result;
        }

        public GameLevelImage.Pixel[,] GetPixels()
        {
            return Field.Image;
        }

        /// <summary>
        /// Puts R in the low byte and A in the high byte, so opaque red (255, 0, 0, 255) becomes
        /// 0xFF0000FF.
        /// </summary>
        private uint ColorToUInt(Microsoft.Xna.Framework.Color color)
        {
            return (uint)color.A << 24
                | (uint)color.B << 16
                | (uint)color.G << 8
                | (uint)color.R << 0;
        }

        public LevelProgress LevelProgress { get; set; }

        public string AnimationScriptName { get; set; }
    }
}
