/*
 * A demo step that shows a text panel, built from side, header and footer textures, with a Next
 * button. It finishes only when a release lands near that button. Init measures the text and the
 * button and lays out every rectangle from the given top. Draw then paints them, so Init must run
 * first. Unlike the other steps, OnReleased returns false for every touch.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Picross.Screens;
using Microsoft.Xna.Framework.Input.Touch;

namespace PicrossLib.DemoScript
{
	internal class ShowMessage: IAction
	{
		private const string _nextButtonText = "Next >";
		private readonly Texture2D _guideBgSide;
		private readonly Texture2D _guideBgFooter;
		private readonly Texture2D _guideBgHeader;
		private readonly SpriteFont _guideFont;
		private readonly SpriteFont _guideButtonFont;
		private readonly string _text;
		private readonly double _top;
		private readonly DemoScriptReplayProxy _proxy;
		private Rectangle _destRectangleSide;
		private Rectangle _destRectangleFooter;
		private Rectangle _destRectangleHeader;
		private Vector2 _nextButtonPoint;
		private Rectangle _nextButtonTouchRect;

		public ShowMessage (Texture2D guideBgSide, Texture2D guideBgFooter, Texture2D guideBgHeader, SpriteFont guideFont, SpriteFont guideButtonFont, string text, double top, DemoScriptReplayProxy proxy)
		{
			_guideBgSide = guideBgSide;
			_guideBgFooter = guideBgFooter;
			_guideBgHeader = guideBgHeader;
			_guideFont = guideFont;
			_guideButtonFont = guideButtonFont;
			_text = text;
			_top = top;
			_proxy = proxy;
		}

		#region implemented abstract members of IAction

		public bool Done {
			get;
			private set;
		}

		public void Update (TimeSpan time, TimeSpan elapsed)
		{
		}

		public void Draw (SpriteBatch spriteBatch)
		{
			spriteBatch.Draw (_guideBgSide, _destRectangleSide, Color.White);
			spriteBatch.Draw (_guideBgFooter, _destRectangleFooter, Color.White);
			spriteBatch.Draw (_guideBgHeader, _destRectangleHeader, Color.White);
			// The text is drawn at a fixed left margin of 12, the same padding Init uses.
			spriteBatch.DrawStringScaled (_guideFont, _text, new Vector2 (12, (float)_top), Color.Black);
			spriteBatch.DrawStringScaled (_guideButtonFont, _nextButtonText, _nextButtonPoint, Color.Black);

		}

		public void Init (TimeSpan time)
		{
			var guideSize = _guideFont.MeasureString (_text);
			var buttonSize = _guideButtonFont.MeasureString (_nextButtonText);

			// The panel height fits the text, the button and 12 pixels of padding twice. A top of
			// 100, text 40 tall and a button 20 tall give a side rectangle from 100 to 184.
			_destRectangleSide = new Rectangle (0, (int)_top, _guideBgSide.Width, (int)(guideSize.Y + buttonSize.Y + 12 * 2));
			// The header sits directly above the side rectangle and the footer directly below it,
			// each at its texture's own size.
			_destRectangleHeader = new Rectangle (0, _destRectangleSide.Top - _guideBgHeader.Height, _guideBgHeader.Width, _guideBgHeader.Height);
			_destRectangleFooter = new Rectangle (0, _destRectangleSide.Bottom, _guideBgFooter.Width, _guideBgFooter.Height);
			// The button is placed 24 pixels in from the panel's right edge, and its bottom meets
			// the panel's bottom.
			_nextButtonPoint = new Vector2 (_destRectangleSide.Right - buttonSize.X - 12 * 2, _destRectangleSide.Bottom - buttonSize.Y);
			_nextButtonTouchRect = new Rectangle ((int)_nextButtonPoint.X, (int)_nextButtonPoint.Y, (int)buttonSize.X, (int)buttonSize.Y);
			// Inflate adds 30 on every side, so a 60 by 20 button gets a 120 by 80 touch area.
			_nextButtonTouchRect.Inflate (30, 30);
		}

		public bool OnReleased(TouchLocation touch)
		{
			if (_nextButtonTouchRect.Contains (touch.Position))
				Done = true;

			return false;
		}

		public void Teardown ()
		{
		}

		#endregion

	}
}
