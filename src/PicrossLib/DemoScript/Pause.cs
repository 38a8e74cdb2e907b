/*
 * A demo step that waits a fixed span from the time Init records and then reports Done. It draws
 * nothing and lets every release through by returning true.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace PicrossLib.DemoScript
{
	internal class Pause: IAction
	{
		private readonly TimeSpan _duration;
		private TimeSpan _start;

		public Pause (TimeSpan duration)
		{
			_duration = duration;
		}

		#region implemented abstract members of IAction

		public bool Done {
			get;
			private set;
		}

		public void Update (TimeSpan time, TimeSpan elapsed)
		{
			// Done is recomputed on each call and turns true only once the elapsed time strictly
			// exceeds the duration.
			Done = time - _start > _duration;
		}

		public void Draw (SpriteBatch spriteBatch)
		{
		}

		public void Init (TimeSpan time)
		{
			_start = time;
		}

		public bool OnReleased (TouchLocation touch)
		{
			return true;
		}

		public void Teardown ()
		{
		}

		#endregion

	}
}
