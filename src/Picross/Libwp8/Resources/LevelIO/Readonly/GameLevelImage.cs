/*
 * A level picture as a grid of pixels, each with a filled flag and a colour. The binary format is
 * two Int32 sizes followed by the pixels with x in the outer loop and y in the inner. Each pixel
 * is one bool byte and then three bytes R, G, B. Read and Write must keep the same order. A 5x5
 * image therefore takes 8 + 25 × 4 = 108 bytes. GetBoolArray reduces the picture to the filled
 * mask.
 */
using System.IO;
using Microsoft.Xna.Framework;

namespace Picross.Libwp8.Resources.LevelIO.Readonly
{
    public class GameLevelImage
    {
        public struct Pixel
        {
            public readonly bool IsFilled;
            public readonly Color Color;
            public Pixel(bool filled, Color color)
            {
                IsFilled = filled;
                Color = color;
            }
        }

        public readonly Pixel[,] Image;

        internal GameLevelImage(Pixel[,] pixels)
        {
            Image = pixels;
        }

        public bool[,] GetBoolArray()
        {
            // The first index is x and the second is y, matching how Read fills the array.
            var img = new bool[SizeX, SizeY];
            for (var x = 0; x < SizeX; x++)
                for (var y = 0; y < SizeY; y++)
                    img[x, y] = Image[x, y].IsFilled;
            return img;
        }

        public int SizeX { get { return Image.GetLength(0); } }
        public int SizeY { get { return Image.GetLength(1); } }

        public static GameLevelImage Read(BinaryReader br)
        {
            var sizeX = br.ReadInt32();
            var sizeY = br.ReadInt32();

            var image = new Pixel[sizeX, sizeY];
            for (var x = 0; x < sizeX; x++)
            {
                for (var y = 0; y < sizeY; y++)
                {
                    var filled = br.ReadBoolean();
                    // C# evaluates arguments left to right, so the three bytes are read in the R,
                    // G, B order that Write uses. Alpha is not stored, and the byte constructor
                    // sets it to 255.
                    var color = new Color(br.ReadByte(), br.ReadByte(), br.ReadByte());
                    image[x, y] = new Pixel(filled, color);
                }
            }

            return new GameLevelImage(image);
        }

        public void Write(BinaryWriter bw)
        {
            var sizeX = Image.GetLength(0);
            var sizeY = Image.GetLength(1);

            bw.Write(sizeX);
            bw.Write(sizeY);
            for (var x = 0; x < sizeX; x++)
            {
                for (var y = 0; y < sizeY; y++)
                {
                    bw.Write(Image[x, y].IsFilled);
                    bw.Write(Image[x, y].Color.R);
                    bw.Write(Image[x, y].Color.G);
                    bw.Write(Image[x, y].Color.B);
                }
            }
        }

        public GameLevelImage Clone()
        {
            // Pixel is a struct, so cloning the array copies the pixel values and the copy is
            // independent of the original.
            return new GameLevelImage((Pixel[,]) Image.Clone());
        }
    }
}
