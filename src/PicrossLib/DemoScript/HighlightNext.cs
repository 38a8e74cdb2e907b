/*
 * A timed demo step that draws a sprite animation over the point where the next recorded touch
 * will land. Init asks the replay proxy for the next RecordedAction, reads its target point and
 * starts the animation there. Update advances the animation and Draw renders it until the duration
 * runs out. Init must run before Update or Draw, because _animation is only created in Init.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Picross.Screens;
using Microsoft.Xna.Framework.Input.Touch;

namespace PicrossLib.DemoScript
{
	internal class HighlightNext: IAction
	{
		private readonly TimeSpan _duration;
		private readonly Texture2D _highlightSprite;
		private readonly DemoScriptReplayProxy _demoScriptReplayProxy;
		private TimeSpan _start;
		private SpriteAnimation _animation;

		public HighlightNext (TimeSpan duration, Texture2D highlightSprite, DemoScriptReplayProxy demoScriptReplayProxy)
		{
			_duration = duration;
			_highlightSprite = highlightSprite;
			_demoScriptReplayProxy = demoScriptReplayProxy;
		}

		#region implemented abstract members of IAction

		public bool Done {
			get;
			private set;
		}

		public void Update (TimeSpan time, TimeSpan elapsed)
		{
			_animation.Update (time, new TimeSpan());
			// The test is strictly greater: with _start at 5 s and a 3 s duration, Done turns true
			// only after 8 s.
			if (time - _start > _duration)
				Done = true;
		}

		public void Draw (SpriteBatch spriteBatch)
		{
			_animation.Draw (spriteBatch);
		}

		public void Init (TimeSpan time)
		{
			_start = time;
			var action = _demoScriptReplayProxy.FindNext<RecordedAction>();
			var targetPoint = action.GetTargetPoint();
			_animation = new SpriteAnimation (_highlightSprite, 80, 5, TimeSpan.FromSeconds(0.8), targetPoint);
			_animation.Init(time);
		}

		public bool OnReleased(TouchLocation touch)
		{
			return true;
		}

		public void Teardown ()
		{
		}

		#endregion

	}
}
