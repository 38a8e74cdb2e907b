/*
 * Represents one undoable change of a rectangle of cells on the user's board, keeping the cells'
 * previous states, the rectangle and the target state. Apply writes the change, starts the paint
 * animation and reports a solved level. Undo copies the saved cells back and refreshes the solved
 * flag and hints. GetMemento and RestoreFromMemento convert to and from a serializable form, with
 * the old cells stored as a jagged array.
 */
using static PicrossLib.GameField;
using Microsoft.Xna.Framework;
using PicrossLib.UiFramework;
using ST = Picross.Libwp8.Services.Singletons;

namespace PicrossLib.Selection
{
    public class BoardCommand
    {
        public static BoardCommand RestoreFromMemento(BoardCommandMemento m){
            return new BoardCommand(m.OldState.ToMultidimentional(), m.Rect, m.NewState);
        }

        public BoardCommandMemento GetMemento()
        {
            return new BoardCommandMemento()
                       {
                           NewState = _newState,
                           OldState = _oldState.ToJagged(),
                           Rect = _rect
                       };
        }

        private readonly CellState[,] _oldState;

        private readonly Rectangle _rect;

        private readonly CellState _newState;

        public BoardCommand(CellState[,] oldState, Rectangle rect, CellState newState)
        {
            _oldState = oldState;
            _rect = rect;
            _newState = newState;
        }

        public void Apply(GameContext ctx)
        {
            GameField field = ctx.GameField;
            // With instant hint on, each cell in the rectangle gets its solution value (Painted if
            // the image cell is filled, otherwise White), one cell at a time, and _newState is
            // ignored.
            if(ST.UserSetting.InstantHint)
            {
                for (int x = _rect.Left; x < _rect.Right; x++)
                {
                    for (int y = _rect.Top; y < _rect.Bottom; y++)
                    {
                        field.SetCellStateRect(ctx.GameField.Field.Image[x, y].IsFilled ? CellState.Painted : CellState.White, new Rectangle(x, y, 1, 1));
                    }
                }
            }
            else
            {
                field.SetCellStateRect(_newState, _rect);
            }

            // The animation depends on _newState, even when instant hint wrote different values.
            if (_newState == CellState.Painted)
            {
                ctx.CellAnimationHandler.StartAnimation(_rect, _newState);
            }
            if (field.Solved)
                ctx.Helper.OnLevelSolved();
        }

        public void Undo(GameContext ctx)
        {
            GameField field = ctx.GameField;
            for (int x = _rect.Left; x < _rect.Right; x++)
            {
                for (int y = _rect.Top; y < _rect.Bottom; y++)
                {
                    CellState ns = field.UserField[x, y];
                    // Cells painted now but holding a different saved state are about to lose
                    // their paint, so each starts its own one-cell animation.
                    if (ns != _oldState[x - _rect.X, y - _rect.Y] && ns == CellState.Painted)
                        ctx.CellAnimationHandler.StartAnimation(new Rectangle(x, y, 1, 1), CellState.None);

                }
            }
            
            // _oldState is indexed relative to the rectangle, so its whole area is copied to the
            // rectangle's origin. For rect (3,2,2,2), cell (4,3) gets _oldState[1,1]. This copy
            // must happen before the flags and hints are recomputed.
            _oldState.CopyTo2D(field.UserField, new Rectangle(0, 0, _rect.Width, _rect.Height),new Point(_rect.X,_rect.Y));
            field.UpdateSolvedFlag();
            field.UpdateHintsStates();
        }
    }
}
