/*
 * One replayed input step that can also act as an input handler, so its recorded touch can be
 * inspected. As an action, Update waits the recorded delay after Init, then runs the stored
 * delegate against the replay proxy's NextHandler and sets Done. As a handler, it only keeps the
 * last touch handed to it. GetTargetPoint uses that touch to learn where the step will land
 * without sending it to the game.
 */
using System;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;
using Picross.Screens;
using Microsoft.Xna.Framework;

namespace PicrossLib.DemoScript
{
	public class RecordedAction: IAction, IUserInputHandler
	{
		private readonly TimeSpan _duration;
		private readonly Action<IUserInputHandler> _action;
		private readonly DemoScriptReplayProxy _demoScriptReplayProxy;
		private Microsoft.Xna.Framework.Input.Touch.TouchLocation _touch;
		private TimeSpan _start;

		public RecordedAction (TimeSpan timeDuration, Action<IUserInputHandler> action, DemoScriptReplayProxy demoScriptReplayProxy)
		{
			_duration = timeDuration;
			_action = action;
			_demoScriptReplayProxy = demoScriptReplayProxy;
		}

		#region IAction implementation

		public bool Done {
			get;
			private set;
		}

		public void Update (TimeSpan time, TimeSpan elapsedTime)
		{
			// Done is set in the same call that fires the delegate, so the first Update past the
			// delay plays the step.
			if (time - _start > _duration)
			{
				_action.Invoke(_demoScriptReplayProxy.NextHandler);
				Done = true;
			}
		}

		#endregion

		#region IUIHandler implementation

		/// <summary>
		/// Chaining is not supported: this handler stores touches and has no next handler.
		/// </summary>
		public IUserInputHandler Than (IUserInputHandler h)
		{
			throw new NotSupportedException ();
		}

		void IUserInputHandler.OnMoved (Microsoft.Xna.Framework.Input.Touch.TouchLocation touch)
		{
			_touch = touch;
		}

		void IUserInputHandler.OnReleased (Microsoft.Xna.Framework.Input.Touch.TouchLocation touch)
		{
			_touch = touch;
		}

		#endregion

		public void Teardown ()
		{
		}

		void IUserInputHandler.OnPressed (Microsoft.Xna.Framework.Input.Touch.TouchLocation touch)
		{
			_touch = touch;
		}

		IUserInputHandler IUserInputHandler.NextHandler {
			set {
				throw new NotSupportedException ();
			}
		}

		public void Update (TimeSpan time)
		{
		}

		public void Draw (SpriteBatch spriteBatch)
		{
		}

		public void Init (TimeSpan time)
		{
			_start = time;
		}

		public bool OnReleased(TouchLocation touch)
		{
			return true;
		}

		/// <summary>
		/// Runs the delegate against this object, so whichever handler method the delegate calls
		/// stores the touch. If it calls none, the default touch position is returned.
		/// </summary>
		public Vector2 GetTargetPoint()
		{
			_action.Invoke(this);
			return _touch.Position;
		}
	}
}
