/*
 * Builds a fresh GameField from a level image by working out the clue numbers for every row and
 * column. The returned field has every clue status Unknown, a player grid of all None, and its
 * Solved flag left false.
 */
using Picross.Libwp8.Resources.LevelIO.Readonly;
using PicrossLib;
using PicrossLib.UiFramework;
using System;
using System.Linq;
using System.Collections.Generic;

namespace PicrossLib
{
	public class GameFieldFactory: IGameFieldFactory
	{
		readonly GameLevelImage _field;

		public GameFieldFactory(GameLevelImage field)
		{
			_field = field;
		}

		public GameField CreateGameField()
		{
			return Init ();
		}

		private int[] CalculateHintsForSequence (IEnumerable<bool> seq)
		{
			// The last entry is the run currently being counted. Example: true, true, false, true,
			// false, false gives 1, then 2, then a new 0, then 1, then a new 0. The final false
			// adds nothing because the last entry is already 0. Removing the single trailing 0
			// leaves 2, 1.
			var res = new List<int>{0};
			foreach (var b in seq) 
			{
				if (b)
				{
					res [res.Count - 1]++;
				}
				else if (res[res.Count -1] != 0)
				{
					res.Add (0);
				}
			}
			res.Remove (0);
			// A line that is empty or has no filled cells gets a single clue of 0.
			if (!res.Any ())
				res.Add (0);
			return res.ToArray ();
		}

		private GameField Init ()
		{
			var res = new GameField ();
			var image = _field.Image;
			var rowsSource =
				from y in Enumerable.Range (0, _field.SizeY) //rows
				select from x in Enumerable.Range (0, _field.SizeX) //columns
					   select image [x, y].IsFilled;

			var columnsSource =
				from x in Enumerable.Range (0, _field.SizeX) //columns
				select 
					   from y in Enumerable.Range (0, _field.SizeY) //rows
					   select image [x, y].IsFilled;

			res.Field = _field;
			res.RowHints = rowsSource.Select (CalculateHintsForSequence).ToArray ();
			res.ColHints = columnsSource.Select (CalculateHintsForSequence).ToArray ();

			res.RowHintsState = res.RowHints.Select (h => h.Select (h1 => GameField.HintState.Unknown).ToArray ()).ToArray ();
			res.ColHintsState = res.ColHints.Select (h => h.Select (h1 => GameField.HintState.Unknown).ToArray ()).ToArray ();

			res.UserField = new GameField.CellState[_field.SizeX, _field.SizeY];
			return res;
		}
	}
}
