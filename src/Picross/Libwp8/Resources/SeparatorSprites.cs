/*
 * Tiles a separator texture along a line into a list of destination rectangles and draws them all
 * with one texture. SeparatorSprites only groups the six separator textures.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Picross.Libwp8.Resources
{
	public class SeparatorSprite
	{
		private readonly Texture2D _texture;

		private readonly bool _vertical;

		private readonly List<Rectangle> _rect = new List<Rectangle>();

		public SeparatorSprite(Texture2D texture, bool vertical)
		{
			_texture = texture;
			_vertical = vertical; 
		}

		/// <summary>
		/// Rectangles are centred across the line and added to the list, which is never cleared, so
		/// repeated calls accumulate. For a 4×10 vertical texture, start (20,0) and length 25, this
		/// adds (18,0,4,10), (18,10,4,10) and (18,20,4,5), the last one clipped. A length of zero
		/// or less adds nothing.
		/// </summary>
		public void SetDrawingRect(Point start, int length)
		{
			int cx = start.X;
			int cy = start.Y;

			if (_vertical)
			{
				cx -= _texture.Width / 2;
			}
			else
			{
				cy -= _texture.Height / 2;
			}

			while (length > 0)
			{
				int deltaX = _texture.Width;
				int deltaY = _texture.Height;

				if (_vertical)
				{
					if (deltaY > length)
						deltaY = length;
					length -= deltaY;
				}
				else
				{
					if (deltaX > length)
						deltaX = length;
					length -= deltaX;
				}

				_rect.Add(new Rectangle(cx, cy, deltaX, deltaY));
				if (_vertical)
				{
					cy += deltaY;
				}
				else
				{
					cx += deltaX;
				}
			}
		}

		public void Draw(SpriteBatch b)
		{
			foreach (var r in _rect)
			{
				b.Draw(_texture, r, Color.White);
			}
		}

	}

	public class SeparatorSprites
	{
		public Texture2D Vertical;
		public Texture2D Vertical2X;
		public Texture2D VerticalSelection;
		public Texture2D Horizontal;
		public Texture2D Horizontal2X;
		public Texture2D HorizontalSelection;
	}
}
