/*
 * Builds board commands by first copying the user's current cells inside the rectangle into a
 * rectangle-sized array, so each command can later restore exactly what it overwrote.
 */
using Microsoft.Xna.Framework;
using PicrossLib.UiFramework;

namespace PicrossLib.Selection
{
	public class BoardCommandFactory
	{
	    private readonly GameField _field;
		public BoardCommandFactory(GameField field)
		{
			_field = field;
		}

		public BoardCommand CreateChangeStateCommand(Rectangle rect, GameField.CellState newState)
		{
            GameField.CellState[,] state = new GameField.CellState[rect.Width, rect.Height];
		    
            _field.UserField.CopyTo2D(state, rect, Point.Zero);

            return new BoardCommand(state, rect, newState);
		}
	}
}
