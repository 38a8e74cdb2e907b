/*
 * A demo step with no behaviour. Done is true from construction, Update, Draw, Init and Teardown
 * do nothing, and OnReleased lets every release through by returning true.
 */
using Microsoft.Xna.Framework.Graphics;
using System;
using Microsoft.Xna.Framework.Input.Touch;

namespace PicrossLib.DemoScript
{
	/// <summary>
	/// finishes at the next Update
	/// </summary>
	internal class ZeroAction: IAction
	{
		public ZeroAction ()
		{
			Done = true;
		}

		public bool Done {
			get;
			private set;
		}

		public void Update (TimeSpan time, TimeSpan elapsed)
		{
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
		}
	}
}
