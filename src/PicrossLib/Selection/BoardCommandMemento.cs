/*
 * Serializable record of one board command: previous cells as a jagged array, the rectangle and
 * the new state.
 */
using static PicrossLib.GameField;
using Microsoft.Xna.Framework;
using PicrossLib.UiFramework;

namespace PicrossLib.Selection
{
    public class BoardCommandMemento
    {
        public CellState[][] OldState { get; set; }

        public Rectangle Rect { get; set; }

        public CellState NewState { get; set; }
    }
}
