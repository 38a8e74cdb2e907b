/*
 * Shows a modal dialog with a header, a body text, optional texture buttons with captions,
 * optional left and right icon buttons and a loading icon. Callers set up texts and buttons before
 * the dialog loads; LoadContent builds the view map and creates the left and right buttons from
 * the flags and icons stored by AddLeftButton and AddRightButton. HandleInput, Update and Draw
 * then pass each frame to every button list, and Draw paints the texts with their colors scaled by
 * the dialog's alpha coefficient. ShowLoadingIcon and HideLoadingIcon switch the loading icon,
 * which exists only after loading.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using MonoGameWidgets.Widgets;
using PicrossLib.UiFramework;
using Picross.Screens.Base;
using Picross.Screens.ScreenMaps;
using Picross.Libwp8.Scroll;
using Picross.Libwp8.Services;

#endregion

namespace Picross.Screens
{
	public class TextModalDialog : ModalDialog
	{
		readonly DialogSize _dialogSize;

		ElementPlacementInfo _leftButtonPlacement;
		ElementPlacementInfo _rightButtonPlacement;

		SpriteBatch _sb;

		readonly List<TextureButton> _textureButtons = new List<TextureButton>();
		readonly List<TextInfo> _texts = new List<TextInfo>();
		readonly List<ButtonBase> _textButtons = new List<ButtonBase>();
		/// <summary>
		/// Holds caption text and action pairs recorded by AddTextButton; no button is created when
		/// an entry is added.
		/// </summary>
		readonly List<Tuple<string, Action>> _buttonToCreateList = new List<Tuple<string, Action>>();
		
		ScreenMap _viewMap;

		bool _showLeftButton;
		Texture2D _leftButtonIcon;
		TextureButton _leftButton;
		Action _actionRightButton;

		bool _showRightButton;
		Texture2D _rightButtonIcon;
		TextureButton _rightButton;

		Action _actionLeftButton;

        LoadingIcon _loadingIcon;

		/// <summary>
		/// The header is stored before the text, so it is drawn first even though it is the second
		/// parameter.
		/// </summary>
		public TextModalDialog(TextInfo text, TextInfo header, DialogSize dialogSize = DialogSize.Small)
			: base(dialogSize)
		{
			_texts.Add(header);
			_texts.Add(text);
			_dialogSize = dialogSize;
		    // Texts are drawn with their color times this coefficient, so at 0 they are fully
		    // transparent.
		    DrawColorAlphaCoef = 0;
		}

		protected override void LoadWindowContent()
		{
			base.LoadWindowContent();

		    InputManager = ScreenManager.InputManager;

			_sb = ScreenManager.SpriteBatch;

			_viewMap = new TextModalDialogMap(
				new Vector2(ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height)).Build();


		    _loadingIcon = new LoadingIcon(ScreenManager, this);
		}

		public override void LoadContent()
		{
			base.LoadContent();

			LoadWindowContent();

			// Small dialogs take the small-window button placements; every other size takes the
			// big-window ones.
			if(_dialogSize == DialogSize.Small)
			{
				_leftButtonPlacement = _viewMap["left_button_small_window"];
				_rightButtonPlacement = _viewMap["right_button_small_window"];
			} else {
				_leftButtonPlacement = _viewMap["left_button_big_window"];
				_rightButtonPlacement = _viewMap["right_button_big_window"];
			}

			// The left and right buttons are only created here, so AddLeftButton and
			// AddRightButton must be called before LoadContent. If called later, the show flag is
			// set while the button is still null, and HandleInput, Update and Draw dereference it.
			if(_showRightButton)
			{
				_rightButton = new TextureButton(_rightButtonIcon, ButtonBacklight,
					_rightButtonPlacement.Position, _rightButtonPlacement.Size, _sb, captureInputEvenIfNotPainted: true);
				_rightButton.OnTap += _actionRightButton;
			}

			if(_showLeftButton)
			{
				_leftButton = new TextureButton(_leftButtonIcon, ButtonBacklight,
					_leftButtonPlacement.Position, _leftButtonPlacement.Size, _sb, captureInputEvenIfNotPainted: true);
				_leftButton.OnTap += _actionLeftButton;
			}
		}

		public override void HandleInput()
		{
			base.HandleInput();

			foreach(var button in _textButtons)
				button.HandleInput(ScreenManager.InputManager);
			
			foreach(var button in _textureButtons)
				button.HandleInput(ScreenManager.InputManager);

			if(_showLeftButton) _leftButton.HandleInput(InputManager);
			if(_showRightButton) _rightButton.HandleInput(InputManager);
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			foreach(var button in _textButtons)
				button.Update(gameTime);

			foreach(var button in _textureButtons)
				button.Update(gameTime);

			if (_showLeftButton) _leftButton.Update(gameTime);
			if (_showRightButton) _rightButton.Update(gameTime);

		    _loadingIcon.Update();

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		public override void Draw(GameTime gameTime)
		{
			SpriteBatch sb = ScreenManager.SpriteBatch;
			sb.BeginP(SpriteSortMode.Deferred, transformMatrix: ScreenManager.ScaleMatrix);

			DrawDialogBackground(sb);

			foreach(var button in _textureButtons)
				button.Draw(gameTime, DrawColorWhite);

			// Texts are drawn after the texture buttons, so captions added with
			// AddTextureButtonWithText appear on top of their buttons.
			foreach(var textInfo in _texts)
			{
				if(textInfo.DrawCentred)
					sb.DrawStringCentered(textInfo.Font, textInfo.Text, textInfo.Placement, textInfo.Color * DrawColorAlphaCoef);
				else
					sb.DrawStringScaled(textInfo.Font, textInfo.Text, textInfo.Position, textInfo.Color * DrawColorAlphaCoef);
			}


			foreach(var button in _textButtons)
				button.Draw(gameTime, DrawColorBlack);

			if (_showLeftButton) _leftButton.Draw(gameTime, DrawColorWhite);
			if (_showRightButton) _rightButton.Draw(gameTime, DrawColorWhite);

            // The loading icon is drawn last, above every other element of the dialog.
            _loadingIcon.Draw(sb);

			sb.End();
		}

		/// <summary>
		/// Only records the caption text and action; the placement, font and color of the TextInfo
		/// are not kept.
		/// </summary>
		public void AddTextButton(TextInfo textButtonInfo, Action action)
		{
			_buttonToCreateList.Add(Tuple.Create(textButtonInfo.Text, action));
		}

		/// <summary>
		/// The button and its caption go into separate lists; the caption is drawn as one of the
		/// dialog texts.
		/// </summary>
		public void AddTextureButtonWithText(TextureButton button, TextInfo buttonText)
		{
			_textureButtons.Add(button);
			_texts.Add(buttonText);
		}

		public void AddLeftButton(Action action, Texture2D icon)
		{
			_actionLeftButton = action;
			_showLeftButton = true;
			_leftButtonIcon = icon;
		}

		public void AddRightButton(Action action, Texture2D icon)
		{
			_actionRightButton = action;
			_showRightButton = true;
			_rightButtonIcon = icon;
		}

        /// <summary>
        /// Works only after LoadWindowContent has created the loading icon.
        /// </summary>
        public void ShowLoadingIcon()
        {
            _loadingIcon.On();
        }

        public void HideLoadingIcon()
        {
            _loadingIcon.Off();
        }
	}
}
