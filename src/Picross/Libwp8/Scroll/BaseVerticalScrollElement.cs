/*
 * A widget that groups optional textures, texts and texture buttons and shifts them all by one
 * shared offset, so a scrolling container can move the whole group by calling SetDrawOffset.
 * Button base positions are saved at construction, and each Update places every button at base
 * plus offset before updating it. Textures and texts get the offset added at draw time instead.
 * Any of the three arrays may be null and is then skipped everywhere.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Picross.Screens;
using Picross.Screens.ScreenMaps;
using Picross.Libwp8.Services;
using MonoGameWidgets.Utils;
using MonoGameWidgets.Widgets;
using MonoGameWidgets.Widgets.Common;

namespace Picross.Libwp8.Scroll
{
    public class BaseVerticalScrollElement : IWidget
    {
        /// <summary>
        /// Current scroll shift; it is zero until SetDrawOffset is first called.
        /// </summary>
        private Vector2 _offset;
        private readonly TextureInfo[] _textures;
        private readonly TextInfo[] _texts;
        private readonly TextureButton[] _textureButtons;
        /// <summary>
        /// Base positions taken from the buttons at construction. Update always adds the offset to
        /// these saved values, so base (10,200) with offset (0,-50) gives (10,150) on every frame.
        /// </summary>
        private readonly Vector2[] _textureButtonsPositions;
        private readonly SpriteBatch _spriteBatch;
        
        public BaseVerticalScrollElement(SpriteBatch spriteBatch, TextureInfo[] textures = null, TextInfo[] texts = null, TextureButton[] textureButtons = null)
        {
            _texts = texts;
            _textures = textures;
            _textureButtons = textureButtons;
            _spriteBatch = spriteBatch;

            if (textureButtons != null)
            {
                // When no buttons are given this array stays null, and Update's guard on
                // _textureButtons keeps it from being indexed.
                _textureButtonsPositions = new Vector2[_textureButtons.Length];
                for (int i = 0; i < _textureButtons.Length; i++)
                {
                    _textureButtonsPositions[i] = _textureButtons[i].Position;
                }
            }
        }

        public void HandleInput(InputManager inputManager)
        {
            if (_textureButtons != null)
                foreach (var li in _textureButtons)
                    li.HandleInput(inputManager);
        }

        public void Update(GameTime gameTime)
        {
            if (_textureButtons != null)
                for (int i = 0; i < _textureButtons.Length; i++)
                {
                    var pos =
                        new Vector2
                            (
                                _textureButtonsPositions[i].X + _offset.X,
                                _textureButtonsPositions[i].Y + _offset.Y
                            );
                    // The button is moved before its own Update runs, so that update sees the
                    // scrolled position.
                    _textureButtons[i].UpdatePosition(pos);
                    _textureButtons[i].Update(gameTime);
                }
        }

        public void Draw(GameTime gameTime)
        {
            // Textures are drawn first, then buttons, then texts, so text appears on top of both.
            if (_textures != null)
                foreach (var li in _textures)
                {
                    var pos = li.Position + _offset;
                    _spriteBatch.Draw(li.Texture, new ElementPlacementInfo(li.Placement.Size, pos), li.Color);
                }

            if (_textureButtons != null)
                foreach (var li in _textureButtons)
                    li.Draw(gameTime);

            if (_texts != null)
                foreach (var li in _texts)
                {
                    var el = li;
                    // DrawCentred wins when both flags are set. Only the final branch draws at a
                    // bare position without the element's size.
                    if (el.DrawCentred)
                        _spriteBatch.DrawStringCentered(el.Font,
                                el.Text,
                                new ElementPlacementInfo(el.Placement.Size, el.Position + _offset),
                            el.Color);
                    else if (el.DrawSplittedCentred)
                        _spriteBatch.DrawSplittedStringCentered(el.Font,
                                el.Text,
                                new ElementPlacementInfo(el.Placement.Size, el.Position + _offset),
                            el.Color);
                    else
                        _spriteBatch.DrawStringScaled(el.Font,
                            el.Text,
                            el.Position + _offset,
                            el.Color);
                }
        }

        /// <summary>
        /// Textures and texts use the new offset on the next Draw, but buttons only move on the
        /// next Update.
        /// </summary>
        public void SetDrawOffset(Vector2 offset)
        {
            _offset = offset;
        }
    }
}
