/*
 * Holds one puzzle's target image, the player's cell grid, and the row and column clues with a
 * status for each clue. After a change to the grid, SetCellStateRect recomputes whether the grid
 * matches the image and the status of every clue. Code that assigns UserField directly must call
 * UpdateSolvedFlag and UpdateHintsStates itself. Grids are indexed [x, y].
 */
using Picross.Libwp8.Resources.LevelIO.Readonly;
using LevelCompressor.ConflictFinder;
using PicrossLib.UiFramework;
using System.Linq;
using Microsoft.Xna.Framework;

namespace PicrossLib
{
	public class GameField
	{
		public enum CellState
		{
			None,
			Painted,
			White,
			Marked,
		}

		public enum HintState
		{
			Unknown,
			Valid,
			BgHighlighted,
			Invalid,
			Blinking
		}

		public int[][] ColHints;
		public HintState[][] ColHintsState;
		public int[][] RowHints;
		public HintState[][] RowHintsState;
		public bool Solved;
		public GameLevelImage Field;
		public CellState[,] UserField;

		private void SetCellState (int x, int y, CellState state)
		{
			UserField [x, y] = state;
		}

		private bool IsSolved ()
		{
			for(int i=0;i<Field.SizeX;i++)
			{
				for(int j=0;j<Field.SizeY;j++)
				{
					bool gameFieldState = Field.Image[i,j].IsFilled;
					CellState userField = UserField[i,j];
					// Only Painted counts as filled. None, White and Marked are all treated as
					// empty, so a Marked cell over a blank image cell still counts as correct.
					if((gameFieldState && userField != CellState.Painted) || 
						(!gameFieldState && userField == CellState.Painted)) return false;
				}
			}
			return true;
		}

		public void UpdateSolvedFlag ()
		{
			Solved = IsSolved ();
		}

		/// <summary>
		/// Builds a new verifier chain on each call, and UpdateHintsStates asks for one for every
		/// row and every column.
		/// </summary>
		HintsVerifierBase GetVerifier()
		{
			return new MergeVerefier(
				new MergeVerefier(
					new GenericReverseVerifier<FirstFailureCoutner> (),
					new WhiteOnlyPositiveOnly(
						new GenericReverseVerifier<FirstFailureCoutner> ())),
						new TotalSumVerifier ());
		}



		public void UpdateHintsStates()
		{
			for (int i = 0; i < ColHints.Length; i++)
			{
				var verifier = GetVerifier ();
				verifier.SetHints (ColHints [i]);
				// The column is converted before validation: Painted becomes true, White false and
				// anything else unknown. ColHintsState[i] gets one entry per result that Validate
				// returns.
				verifier.SetLine (UserField.GetColumn(i).ToBools ());
				var res = verifier.Validate ();
				ColHintsState [i] = res.Select (ToState).ToArray();
			}

			for (int i = 0; i < RowHints.Length; i++)
			{
				var verifier = GetVerifier ();
				verifier.SetHints (RowHints [i]);
				verifier.SetLine (UserField.GetRow(i).ToBools ());
				var res = verifier.Validate ();
				RowHintsState [i] = res.Select (ToState).ToArray();
			}
		}

		/// <summary>
		/// Only Unknown, Valid and Invalid come from this mapping; it never produces BgHighlighted
		/// or Blinking.
		/// </summary>
		static HintState ToState (bool? state)
		{
			if (!state.HasValue)
				return HintState.Unknown;
			else 
				return state.Value ? HintState.Valid : HintState.Invalid;
		}

		/// <summary>
		/// The rectangle is in cell coordinates with exclusive right and bottom edges: (1, 2, 3, 1)
		/// sets cells x 1 to 3 on row 2.
		/// </summary>
		public void SetCellStateRect (CellState state, Rectangle selectedRect)
		{
			for (int y = selectedRect.Top; y < selectedRect.Bottom; y++)
			{
				for (int x = selectedRect.Left; x < selectedRect.Right; x++)
				{
					SetCellState (x, y, state);
				}
			}
			UpdateSolvedFlag ();
			UpdateHintsStates();
		}
	}
}
