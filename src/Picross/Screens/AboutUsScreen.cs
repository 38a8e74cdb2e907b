/*
 * Builds and draws a static information screen from a layout map sized to the viewport. The map
 * supplies named placements for a full background, two tinted panels, five text blocks and three
 * icon buttons. LoadContent must run before Draw, Update or HandleInput, because it creates the
 * buttons and caches the sprite batch those methods use. Each frame, Update and HandleInput pass
 * the call to the two extra buttons and then to the base class, which handles the back button.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Picross.Libwp8.Services;
using Picross.Screens.Base;
using Picross.Screens.ScreenMaps;
using MonoGameWidgets.Utils;
using MonoGameWidgets.Widgets;
using Picross.Libwp8.Resources;
using Rect = Microsoft.Xna.Framework.Rectangle;

namespace Picross.Screens {
	using static Picross.Libwp8.Services.Singletons;
	class AboutUsScreen : GameScreen, IThombstonable<AboutUsScreen> {
		/// <summary>
		/// Slot 0 is the heading, drawn centred on its placement. Slots 1 to 4 are drawn at their
		/// positions by the loop in Draw, so all five slots must be filled in LoadContent before
		/// the first Draw.
		/// </summary>
		readonly TextInfo[] _text = new TextInfo[5];

		private Texture2D _background;
		private ElementPlacementInfo _backgroundPosition;
		private Texture2D _likeIcon;
		private TextureButton _likeButton;
		private Texture2D _feedbackIcon;
		private TextureButton _feedbackButton;
		private Viewport _viewport;
		private SpriteBatch _spriteBatch;
		private ElementPlacementInfo _bgText1;
		private ElementPlacementInfo _bgText2;

		public override void LoadContent() {
			// The base load has to come first because it assigns FontPtSansBold42,
			// FontPtSansRegular24 and ButtonBacklight, which the text entries and buttons below
			// read.
			base.LoadContent();

			_viewport = ScreenManager.GraphicsDevice.Viewport;
			_spriteBatch = ScreenManager.SpriteBatch;
				
			var content = ScreenManager.Game.Content;
			
			// The map is built for the current viewport width and height, and every placement
			// below is looked up in it by key.
			var viewMap = (new AboutUsScreenMap(new Vector2(_viewport.Width, _viewport.Height))).Build();

			_background = LoadTexture(ResourcesStrings.SharedTextures.Bg);
			_backgroundPosition = viewMap["bg"];

			_bgText1 = viewMap["bg1"];
			_bgText2 = viewMap["bg2"];

			_text[0] = new TextInfo(viewMap["text0"], "About", FontPtSansBold42, ColorPrimary);
			_text[1] = new TextInfo(viewMap["text1"], "We worked hard to make a great\npicross game and we really hope\nyou enjoy it.\nPlease let us know how you like it.", FontPtSansRegular24, ColorPrimary);
			_text[2] = new TextInfo(viewMap["text2"], "Have questions, suggestions,\nfeature requests or want to report\nan issue? Your feedback is\nwelcome.", FontPtSansRegular24, ColorPrimary);
			_text[3] = new TextInfo(viewMap["text3"], "Thank you\nMia & Leo", FontPtSansRegular24, ColorPrimary);
			_text[4] = new TextInfo(viewMap["text4"], "Version: 1.5.0.2", FontPtSansRegular24, ColorPrimary);

			 
			// This assigns BackButton and sets ShowBackButton, which turns on back-button updating
			// and input in the base Update and HandleInput.
			BackButtonShow(content, viewMap);

			_likeIcon = LoadTexture(ResourcesStrings.SettingsScreenTextures.Rate);
			_feedbackIcon = LoadTexture(ResourcesStrings.SettingsScreenTextures.Feedback);

			_likeButton = new TextureButton(_likeIcon, ButtonBacklight, viewMap["icon_like"].Position, viewMap["icon_like"].Size, ScreenManager.SpriteBatch);
			_likeButton.OnTap += LikeButtonOnOnTap;
			_feedbackButton = new TextureButton(_feedbackIcon, ButtonBacklight, viewMap["icon_feedback"].Position, viewMap["icon_feedback"].Size, ScreenManager.SpriteBatch);
			_feedbackButton.OnTap += FeedbackButtonOnOnTap;


			// HandleInput passes this to both buttons, and it is assigned only here, so input
			// handling depends on LoadContent having run.
			InputManager = ScreenManager.InputManager;
		}

		private void LikeButtonOnOnTap() {
			
		}

		private void FeedbackButtonOnOnTap() {
			
		}

		public override void Draw(GameTime gameTime) {

			// Everything is drawn inside one batch under the manager's scale matrix, so map
			// placements are scaled together.
			_spriteBatch.BeginP(transformMatrix: ScreenManager.ScaleMatrix);

			// The same background texture is drawn three times with different tints: once for the
			// full screen and once for each text panel.
			_spriteBatch.Draw(_background, _backgroundPosition, Design.BackgroundPrimary);
			_spriteBatch.Draw(_background, _bgText1, Design.BackgroundRed);
			_spriteBatch.Draw(_background, _bgText2, Design.BackgroundGreen);

			_spriteBatch.DrawStringCentered(_text[0].Font, _text[0].Text, _text[0].Placement, _text[0].Color);
			for (var i = 1; i < _text.Length; i++)
				_spriteBatch.DrawStringScaled(_text[i].Font, _text[i].Text, _text[i].Position, _text[i].Color);

			BackButton.Draw(gameTime);
			_likeButton.Draw(gameTime);
			_feedbackButton.Draw(gameTime);
			// The base draw runs before End so that anything it draws lands in the batch that is
			// still open.
			base.Draw(gameTime);

			_spriteBatch.End();
		}

		public override void HandleInput() {
			_likeButton.HandleInput(InputManager);
			_feedbackButton.HandleInput(InputManager);
			base.HandleInput();
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
			// Both buttons are updated before the base, which updates the back button and fires
			// the one-time activation hook.
			_likeButton.Update(gameTime); _feedbackButton.Update(gameTime);
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		public void Thombstone(IScreenMemento m) {
			
		}

		public AboutUsScreen Resurrect(IScreenMemento m) {
			return this;
		}
	}
}
