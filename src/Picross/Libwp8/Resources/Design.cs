/*
 * Holds the fixed colour palette for cells, fonts, backgrounds and borders as byte RGB values with
 * full opacity. BoardSprite takes CellMarked as its default tint. The red header and wrong-hint
 * colours share the same RGB value, as do several grey font colours.
 */
using Microsoft.Xna.Framework;

namespace Picross.Libwp8.Resources
{
    public class Design
    {
        public readonly Color CellMarked = new Color(252, 239, 215);
        public readonly Color CellPainted = new Color(0, 0, 0);
        public readonly Color FontPrimary = new Color(153, 152, 145);
        public readonly Color FontHeaderRed = new Color(242, 82, 45);
        public readonly Color FontHeaderGreen = new Color(27, 166, 140);
        public readonly Color FontHintWrong = new Color(242, 82, 45);
        public readonly Color FontHintRight = new Color(190, 190, 190);
        public readonly Color FontHintPrimary = new Color(102, 102, 102);
        public readonly Color FontHintHighlighted = new Color(255, 132, 0);
        public readonly Color FontLevelName = new Color(102, 102, 102);
        public readonly Color BackgroundPrimary = new Color(251, 253, 253);
        public readonly Color BackgroundRed = new Color(251, 249, 248);
        public readonly Color BackgroundGreen = new Color(244, 251, 250);
        public readonly Color BackgroundCell = Color.White;
        public readonly Color BackgroundLevelSelection = Color.White;
        public readonly Color BorderLevelSelection = new Color(240, 249, 249);
        public readonly Color BorderGameGrid = new Color(200, 200, 200);
    }
}
