/*
 * Wraps another factory and replaces the new field's player grid with a saved one, sharing that
 * array. It then recomputes the clue statuses and the solved flag so they agree with the saved
 * grid.
 */
namespace PicrossLib
{
	public class GameFieldFactoryWithState: IGameFieldFactory
	{
		private readonly IGameFieldFactory _factory;
		private readonly GameField.CellState[,] _state;

		public GameFieldFactoryWithState (IGameFieldFactory factory, GameField.CellState[,] state)
		{
			_factory = factory;
			_state = state;
		}

		public GameField CreateGameField ()
		{
			var field = _factory.CreateGameField ();
			field.UserField = _state;
			field.UpdateHintsStates();
			field.UpdateSolvedFlag ();
			return field;
		}
	}
}
