/*
 * Holds one level's saved board cells and undo history. The State property reads and writes
 * through StateStore on every access, so StateStore is the field that actually holds the cells.
 */
using static PicrossLib.GameField;
using PicrossLib.Selection;
using PicrossLib.UiFramework;

namespace Picross.Libwp8.Resources.LevelIO.Volatile
{
    public class UserGameProgressRow
    {
        public string LevelId { get; set; }

        public CellState[][] StateStore;
        public CellState[,] State
        {
            get { return StateStore.ToMultidimentional(); }
            set { StateStore = value.ToJagged(); }
        }
        public BoardCommandMemento[] UndoQueue { get; set; }
    }
}
