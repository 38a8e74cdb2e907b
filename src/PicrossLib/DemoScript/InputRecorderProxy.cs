/*
 * A pass-through input handler that turns each press, move and release into a text line of the
 * form ScriptAdd(delay, x=>x.Command(new TouchLocation(...))) and then forwards the event
 * unchanged to NextHandler. Touch positions are written relative to an anchor rectangle set by
 * SetAnchor. The delay is the time since the last distinct line. NextHandler must be set, through
 * Than or the setter, before any event, draw or update arrives.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System;
using Microsoft.Xna.Framework;

namespace PicrossLib.DemoScript
{
	public class InputRecorderProxy: IUserInputHandler
	{
		private Rectangle _anchor;

		#region implemented abstract members of IUIHandler
		private DateTime _lastStepTime = DateTime.Now;
		private string _lastStep = string.Empty;

		public IUserInputHandler NextHandler { private get; set; }

		public void OnMoved (TouchLocation touch)
		{
			Write("OnMoved", touch);
			NextHandler.OnMoved (touch);
		}

		private void Write(string command, TouchLocation touch)
		{
			var timeFromLastStep = System.DateTime.Now - _lastStepTime;
			var line = ScriptLine (timeFromLastStep, command, touch);
			// A repeated identical line does not reset the clock, so the next distinct line's
			// delay counts from the first of the repeats.
			if (line != _lastStep) 
			{
				_lastStep = line;
				_lastStepTime = System.DateTime.Now; 
			}
		}

		private string ScriptLine(TimeSpan timeDiff, string command, TouchLocation touch)
		{
			return string.Format ("ScriptAdd({0}, x=>x.{1}({2}));", ToCtor(timeDiff), command, ToCtor(touch));
		}

		private object ToCtor (TouchLocation touch)
		{
			var normalized = Normalize (touch.Position);
			return string.Format ("new TouchLocation({0}, TouchLocationState.{1}, VectorTranslate({2}f, {3}f))", touch.Id, touch.State.ToString(), normalized.X, normalized.Y);
		}

		private Vector2 Normalize (Vector2 p)
		{
			//normalized to (0..4.999, 0..4.999)
			float xStep = _anchor.Width / 5f;
			float yStep = _anchor.Height / 5f;
			// Example: an anchor at (100, 50) that is 500 wide and 250 tall gives steps of 100 and
			// 50, so the point (350, 150) becomes (2.5, 2). With no anchor set, width and height
			// are zero, and the float division yields infinity or NaN instead of throwing.
			return new Vector2 ((p.X - _anchor.Left) / xStep, (p.Y - _anchor.Top) / yStep);
		}

		private string ToCtor (TimeSpan s)
		{
			return string.Format ("\"{0}\"", s.ToString ());
		}

		public void OnReleased (TouchLocation touch)
		{
			Write ("OnReleased", touch);
			NextHandler.OnReleased (touch);
		}

		public void OnPressed (TouchLocation touch)
		{
			Write ("OnPressed", touch);
			NextHandler.OnPressed (touch);
		}

		public void Draw (SpriteBatch spriteBatch)
		{
			NextHandler.Draw (spriteBatch);
		}

		public void Update (TimeSpan time, TimeSpan elapsedTime)
		{
			NextHandler.Update (time, elapsedTime);
		}

		/// <summary>
		/// Sets the next handler and returns this proxy, so handlers can be chained in one
		/// expression.
		/// </summary>
		public IUserInputHandler Than (IUserInputHandler h)
		{
			NextHandler = h;
			return this;
		}

		public void SetAnchor (Rectangle anchor)
		{
			_anchor = anchor;
		}

		#endregion
	}
}
