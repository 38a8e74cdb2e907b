/*
 * A level selection button that draws a background, a one- or two-line level name and, while
 * highlighted, a backlight. It also draws a preview image separately through DrawCrisp.
 * UpdateLayout must run after FieldSizeX and FieldSizeY are set and before DrawCrisp. It shrinks
 * the image area by a fixed ratio, narrows one side to match the field's aspect ratio, and centres
 * the result. Hit testing keeps the unscrolled rectangle and removes the draw offset from the
 * touch position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Picross.Screens.ScreenMaps;
using Picross.Libwp8.Services;
using MonoGameWidgets.Utils;
using MonoGameWidgets.Widgets;
using MonoGameWidgets.Widgets.Common;

namespace Picross.Screens
{
    
	public class LevelButton : ButtonBase
	{
		private const float LevelResizeRatio = 0.7905983f;
		
		private readonly ElementPlacementInfo _imagePlacement;
		private readonly ElementPlacementInfo _textPlacement;
		private readonly SpriteBatch _sb;
		/// <summary>
		/// Set only by UpdateLayout; it keeps its default value until that runs.
		/// </summary>
		private ElementPlacementInfo _levelPreviewPlacement;
		private Vector2 _offset;
		/// <summary>
		/// Built once from the unscrolled image rectangle; scrolling is handled in InActiveArea
		/// instead.
		/// </summary>
		private readonly AABB _activeArea;
		public int FieldSizeX;
		public int FieldSizeY;
		private LevelName _text;

		public Texture2D Background { get; set; }
		public Texture2D Backlight { get; set; }
		public Texture2D LevelTexture { get; set; }
		public SpriteFont Font { get; set; }
		
		public string Text
		{
			// Write-only; every assignment re-splits the name at its first newline.
			set { _text = new LevelName(value); }
		}

	    public bool ShowBadge { get; set; }

	    public LevelButton(ElementPlacementInfo imagePlacement, ElementPlacementInfo textPlacement, SpriteBatch sb)
		{
			_imagePlacement = imagePlacement;
			_textPlacement = textPlacement;
			_sb = sb;
			_activeArea = new AABB(imagePlacement.ToRectangle());
			HighlitingDelay = 300;
		}

		public void UpdateLayout()
		{
			// Example: a 100x100 image gives about 79.06x79.06. A 20x10 field has divider 0.5,
			// giving 79.06x39.53. Centring then adds about (10.47, 30.23) to the image position.
			// Square fields keep the square size.
			Vector2 size = _imagePlacement.Size * LevelResizeRatio;
			if (FieldSizeX > FieldSizeY)
			{
				float heightBase = FieldSizeY, x = FieldSizeX, divider = heightBase / x;
				size = new Vector2(size.X, size.Y * divider);
			}
			else if (FieldSizeY > FieldSizeX)
			{
				// Taller fields narrow the width instead: a 10x20 field gives divider 0.5, for
				// about 39.53x79.06.
				float heightBase = FieldSizeY, x = FieldSizeX, divider = x / heightBase;
				size = new Vector2(size.X * divider, size.Y);
			}

			_levelPreviewPlacement = new ElementPlacementInfo(size, _imagePlacement.Position + (_imagePlacement.Size - size) * 0.5f);
		}

		protected override bool InActiveArea(Vector2 position)
		{
			// Subtracting the offset maps the touch into the same unscrolled coordinates as
			// _activeArea.
			return _activeArea.Contains(position - _offset);
		}

		public void DrawCrisp(GameTime gameTime)
		{
			if (LevelTexture != null)
			{
				// The preview is skipped when no level texture is assigned.
				_sb.Draw(LevelTexture, _levelPreviewPlacement, _offset, Scale);
			}
		}

		public override void Draw(GameTime gameTime)
		{
			if (Background != null)
				_sb.Draw(Background, _imagePlacement, _offset, Scale, TintColor);
			_text.Draw(_sb, gameTime, Font, new ElementPlacementInfo(_textPlacement.Size, _textPlacement.Position + _offset));
			// The backlight is drawn last, over the background and the name.
			if (Highlighted)
			{
				_sb.Draw(Backlight, _imagePlacement, _offset, Scale, TintColor);
			}
		}

		/// <summary>
		/// The tint argument is ignored; TintColor from the base class is used instead.
		/// </summary>
		public override void Draw(GameTime gameTime, Color? tintColor)
		{
			Draw(gameTime);
		}

		public override void SetDrawOffset(Vector2 offset)
		{
			_offset = offset;
		}
	}

	/// <summary>
	/// Level name split at its first newline; any later newlines stay in the second line.
	/// </summary>
	public struct LevelName
	{
		private readonly string _firstLine;
		private readonly string _secondLine;
		private readonly bool _isSecondLine;

		public LevelName(string levelName)
		{
			var lineBreak = levelName.IndexOf('\n');
			if (lineBreak == -1)
			{
				_firstLine = levelName;
				_secondLine = string.Empty;
				_isSecondLine = false;
			}
			else
			{
				_firstLine = levelName.Substring(0, lineBreak);
				_secondLine = levelName.Substring(lineBreak + 1);
				_isSecondLine = true;
			}
		}

		public void Draw(SpriteBatch spriteBatch, GameTime gameTime, SpriteFont font, ElementPlacementInfo placement)
		{
			if (_isSecondLine)
			{
				// The first line is raised by a third of the placement height, and the second uses
				// the placement unchanged. For a height of 60, the first line sits 20 higher.
				spriteBatch.DrawStringCentered(font, _firstLine, new ElementPlacementInfo(placement.Size, new Vector2(placement.Position.X, placement.Position.Y - placement.Size.Y / 3)), Singletons.Design.FontLevelName);
				spriteBatch.DrawStringCentered(font, _secondLine, placement, Singletons.Design.FontLevelName);
			}
			else
				spriteBatch.DrawStringCentered(font, _firstLine, placement, Singletons.Design.FontLevelName);
		}
	}
}
