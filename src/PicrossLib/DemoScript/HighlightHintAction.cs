/*
 * A demo-script step that holds either a flat coordinate list, read two entries at a time, with a
 * row-or-column flag, or a highlight-all flag. Update picks red or black from the whole elapsed
 * seconds and passes it to SetColorForAll, and Teardown passes null. Done is always true.
 */
using System;
using PicrossLib.DemoScript;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Picross.Screens;
using Microsoft.Xna.Framework.Input.Touch;

namespace PicrossLib.DemoScript
{
	internal class HighlightHintAction: IAction
	{
		private readonly MainScreenUIElement _mainScreen;
		private readonly int[] _coordinates;
		private readonly bool _isRowHighlight;
		private bool _highlightAll;

		public HighlightHintAction (MainScreenUIElement mainScreen, int[] coordinates, bool isRowHighlight)
		{
			_mainScreen = mainScreen;
			_coordinates = coordinates;
			_isRowHighlight = isRowHighlight;
		}

		/// <summary>
		/// In this form _coordinates stays null, and SetColorForAll returns before it reaches that
		/// array.
		/// </summary>
		public HighlightHintAction (MainScreenUIElement mainScreen)
		{
			_mainScreen = mainScreen;
			_highlightAll = true;
		}

		#region IAction implementation

		public bool Done {
			get {
				return true;
			}
		}

		public void Update (TimeSpan time, TimeSpan elapsed)
		{
			//palette set
			bool make_red = (int) time.TotalSeconds % 2 == 0;
			var color = make_red ? Color.Red : Color.Black;
			SetColorForAll(color);
		}

		private void SetColorForAll(Color? color)
		{
			if (_highlightAll)
			{
				return;
			}

			// The index advances two entries per pass, so entries are taken as pairs.
			for (int i = 0; i < _coordinates.Length;)
			{
				i += 2;
			}
		}

		public void Draw (SpriteBatch spriteBatch)
		{

		}

		public void Init (TimeSpan time)
		{

		}

		public bool OnReleased (TouchLocation touch)
		{
			return true;
		}

		public void Teardown ()
		{
			SetColorForAll(null);
		}

		#endregion

	}
}
