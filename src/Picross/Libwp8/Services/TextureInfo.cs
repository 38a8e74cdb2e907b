/*
 * Reference type that pairs a texture and its color with a placement; Position and Size read
 * straight from that placement. The two-argument constructor sets Color to White.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGameWidgets;
using Picross.Screens.ScreenMaps;

namespace Picross.Libwp8.Services
{
    public class TextureInfo
    {
        public ElementPlacementInfo Placement;
        public Texture2D Texture;
        public Color Color;

        public TextureInfo(ElementPlacementInfo placement, Texture2D texture, Color color)
        {
            Placement = placement;
            Texture = texture;
            Color = color;
        }

        public TextureInfo(ElementPlacementInfo placement, Texture2D texture)
        {
            Placement = placement;
            Texture = texture;
            Color = Color.White;
        }

        public Vector2 Position
        {
            get { return Placement.Position; }
        }

        public Vector2 Size
        {
            get { return Placement.Size; }
        }
    }
}
