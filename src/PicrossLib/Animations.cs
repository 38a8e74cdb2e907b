/*
 * Frame-by-frame fill animations for grid cells. BlackAnimation steps a cell's sprite frame every
 * 75 ms, forward when painting and backward when clearing. It marks the cell as animating on the
 * grid element until it finishes. CellAnimationHandler creates one animation per state change,
 * advances them all and drops finished ones. SpriteAnimation separately loops frames from a
 * horizontal sprite strip.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Picross.Libwp8.Resources;
using PicrossLib.UiFramework;

namespace PicrossLib
{
	public class BlackAnimation : IAnimation
	{
		private readonly Rectangle _rect;
		private readonly PicrossGridElement _picrossGridElement;

		/// <summary>
		/// The first Update only records the start time and returns, so timing begins on that
		/// frame.
		/// </summary>
		private TimeSpan? _startTime;
		private readonly int _totalFrames = BoardSprites.NumberOfBlackSpriteFrames;
		private int _frameNo = 0;

		public BlackAnimation(Rectangle rect, PicrossGridElement picrossGridElement)
		{
			_totalFrames = BoardSprites.NumberOfBlackSpriteFrames;
			_rect = rect;
			_picrossGridElement = picrossGridElement;
		}

		public void Init()
		{
			_picrossGridElement.SetSpriteAnimationInProcess(_rect, true);
			_picrossGridElement.SetSpriteFrameNo(_rect, Inverted ? _totalFrames : 0);
		}

		public void Update(TimeSpan absolute, TimeSpan elapsed)
		{
			if (!_startTime.HasValue)
			{
				_startTime = absolute;
				return;
			}
			const int animationFrameTimeMilliseconds = 75;
			var t = absolute - _startTime.Value;
			var totalMiliseconds = t.TotalMilliseconds;

			// Example: 160 ms after the start gives frame 2.
			_frameNo = (int)(totalMiliseconds / animationFrameTimeMilliseconds);
			// Clamped to _totalFrames itself, so a forward run ends on that frame and an inverted
			// run ends on 0.
			if (_frameNo >= _totalFrames)
			{
				_frameNo = _totalFrames;
				_picrossGridElement.SetSpriteAnimationInProcess(_rect, false);
				Done = true;
			}
			_picrossGridElement.SetSpriteFrameNo(_rect, Inverted ? _totalFrames - _frameNo : _frameNo);
		}

		public bool Done { get; private set; }
		public bool Inverted { get; set; }
	}

	public class CellAnimationHandler
	{
		private readonly PicrossGridElement _picrossGridElement;
		private List<IAnimation> _animations = new List<IAnimation>();

		public CellAnimationHandler(PicrossGridElement picrossGridElement)
		{
			_picrossGridElement = picrossGridElement;
		}

		public void StartAnimation(Rectangle rect, GameField.CellState state)
		{
			if (state == GameField.CellState.Painted)
			{
				var blackAnimation = new BlackAnimation(rect, _picrossGridElement);
				blackAnimation.Init();
				_animations.Add(blackAnimation);
			}

			// Painted plays forward and None plays inverted; any other state adds no animation.
			if (state == GameField.CellState.None)
			{
				var blackAnimationInvert = new BlackAnimation(rect, _picrossGridElement) { Inverted = true };
				blackAnimationInvert.Init();
				_animations.Add(blackAnimationInvert);
			}
		}

		public void Update(TimeSpan absoluteTime, TimeSpan elapsed)
		{
			foreach (var animation in _animations)
				animation.Update(absoluteTime, elapsed);
			// Finished animations are removed only after every animation has been updated, so each
			// one sets its final frame first.
			_animations = _animations.Where(q => !q.Done).ToList();
		}
	}

	public class SpriteAnimation
	{
		private readonly Texture2D _texture;
		private readonly Vector2 _position;
		private readonly int _spriteSize;
		private readonly TimeSpan _duration;
		private readonly int _frameCount;
		private TimeSpan _start;
		private int _frameNo;

		public SpriteAnimation(Texture2D texture, int spriteSize, int frameCount, TimeSpan duration, Vector2 position)
		{
			// The given position is the sprite's centre; subtracting half the size gives the
			// top-left corner used by Draw.
			_position = position - new Vector2(spriteSize / 2f);
			_spriteSize = spriteSize;
			_texture = texture;
			_duration = duration;
			_frameCount = frameCount;
		}

		public void Init(TimeSpan startTime)
		{
			_start = startTime;
		}

		public void Update(TimeSpan absolute, TimeSpan elapsed)
		{
			var durationPerFrame = _duration.TotalMilliseconds / _frameCount;
			// Frames wrap. Example: 1000 ms over 4 frames is 250 ms each, so 1100 ms gives 4 % 4,
			// which is frame 0.
			_frameNo = (int)((absolute - _start).TotalMilliseconds / durationPerFrame) % _frameCount;
		}

		public void Draw(SpriteBatch sb)
		{
			// Frames sit in one row with a 1-pixel border around each. With size 32, frame 2
			// starts at x = 1 + 33 * 2 = 67.
			var srcRect = new Rectangle(1 + (1 + _spriteSize) * _frameNo, 1, _spriteSize, _spriteSize);
			sb.Draw(_texture, _position, srcRect, Color.White);
		}
	}
}
