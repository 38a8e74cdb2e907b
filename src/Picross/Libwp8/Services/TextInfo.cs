/*
 * Value type that bundles the text, font, placement, color and centring flags for one piece of
 * text; Position simply reads the placement. SplitTextByWidth rewrites Text through the shared
 * text helper so that it fits within Width.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGameWidgets;
using Picross.Screens.ScreenMaps;

namespace Picross.Libwp8.Services
{
    public struct TextInfo
    {
        public string Text;
        public SpriteFont Font;
        public ElementPlacementInfo Placement;
        public Color Color;
        public float Width; //нужно при разбиении текста по ширине
        public bool DrawCentred;
        public bool DrawSplittedCentred;

        public TextInfo(ElementPlacementInfo placement, string text, SpriteFont font, Color color,
            float width = 0, bool drawCentred = false, bool drawSplittedCentred = false)
        {
            Text = text;
            Font = font;
            Placement = placement;
            Color = color;
            Width = width;
            DrawCentred = drawCentred;
            DrawSplittedCentred = drawSplittedCentred;
        }

        /// <summary>
        /// Because this is a struct, the call changes the variable it is made on and returns a
        /// copy, so new TextInfo(...).SplitTextByWidth() yields the split text directly. A Width of
        /// 0 throws; any other value, negative ones included, is passed on to the helper.
        /// </summary>
        public TextInfo SplitTextByWidth()
        {
            if (Width != 0)
                Text = MonoGameWidgets.Singletons.TextHelper.SplitTextByWidth(Text, Font, Width);
            else throw new Exception("Text width can't be 0 for splitting by width");
            return this;
        }

        public Vector2 Position
        {
            get { return Placement.Position; }
        }
    }
}
