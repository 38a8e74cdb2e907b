/*
 * Holds only a settable board position for a cell element.
 */
using Microsoft.Xna.Framework;

namespace PicrossLib.UiFramework
{
    public class BoardCellUiElement
    {
        public Point BoardPosition { get; set; }
    }
}
