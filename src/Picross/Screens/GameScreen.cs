/*
 * Base class for screens owned by a ScreenManager. It loads the shared fonts, the backlight and
 * background textures, tracks the screen state and focus, and offers an optional back button that
 * subclasses turn on with BackButtonShow. ScreenManager must be set before LoadContent, because
 * every loader reaches content and the viewport through it. Subclasses override LoadContent,
 * Update, HandleInput and Draw and call the base versions so activation logging and back-button
 * handling still run. AddScreen, ExitScreen and ShowPopup all call OnScreenDeactivate before
 * handing the screen to the manager.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Picross.Libwp8.Resources;
using Picross.Libwp8.Services;
using Picross.Screens.Base;
using Picross.Screens.ScreenMaps;
using MonoGameWidgets.Utils;
using MonoGameWidgets.Widgets;

#endregion

namespace Picross.Screens {
	using static Picross.Libwp8.Services.Singletons;
	public class GameScreen {
		public enum FadeMode {
			None,
			AppearenceThruOpacity,
			VanishingThruOpacity,
			AppearenceThruBlack,
			VanishingThruBlack
		}

		/// <summary>
		/// Holds the play-board assets that LoadGameResources loads together; the three counter
		/// placements are stored as passed in, not loaded.
		/// </summary>
		public class GameResourcesContainer {
			public SpriteFont HintFontSmall;
			public SpriteFont HintFontMedium;
			public SpriteFont HintFontLarge;
			public SeparatorSprites SeparatorSprites;
			public BoardSprites BoardSprites;
			public Texture2D BoardBg; 
			public Texture2D Gamepad;
			public Texture2D CounterBg;
			public ElementPlacementInfo CounterBgPlacement;
			public ElementPlacementInfo CounterTextOffset;
			public ElementPlacementInfo CounterOffset;
			public Texture2D WhiteRect;
			public Texture2D HintHighlight;
		}

		/// <summary>
		/// LoadContent here does not assign FontPtSansBold24, FontPtSansBold28 or
		/// FontPtSansRegular27, so they stay null unless a subclass loads them.
		/// </summary>
		protected SpriteFont FontPtSansBold24;
		protected SpriteFont FontPtSansBold28;
		protected SpriteFont FontPtSansBold30;
		protected SpriteFont FontPtSansBold36;
		protected SpriteFont FontPtSansBold42;
		protected SpriteFont FontPtSansRegular20;
		protected SpriteFont FontPtSansRegular24;
		protected SpriteFont FontPtSansRegular27;
		protected SpriteFont FontPtSansRegular28;
		protected SpriteFont FontPtSansRegular31;
		protected SpriteFont FontPtSansRegular34;
		protected SpriteFont FontPtSansRegular40;

		public bool ForceAnimateFullBackoutWhenTransition {
			get;
			set;
		}

		public bool IsPopup {
			get;
			protected set;
		}

		/// <summary>
		/// These colours are copied from Design when the screen is constructed, and subclasses may
		/// reassign them.
		/// </summary>
		protected Color ColorPrimary = Design.FontPrimary;
		protected Color ColorHeaderRed = Design.FontHeaderRed;
		protected Color ColorHeaderGreen = Design.FontHeaderGreen;

		private bool _otherScreenHasFocus;
		private ScreenState _screenState;

		public ScreenState ScreenState {
			get { return _screenState; }
			set {
				_screenState = value;
			}
		}

		/// <summary>
		/// Both conditions must hold: no other screen had focus as of the last Update, and the
		/// state is Active. Before the first Update the focus flag is false, so only the state
		/// decides.
		/// </summary>
		public bool IsActive {
			get {
				return !_otherScreenHasFocus &&
					   _screenState == ScreenState.Active;
			}
		}

		public ScreenManager ScreenManager { get; internal set; }
		protected InputManager InputManager;
		protected Texture2D ButtonBacklight;
		protected Texture2D Background;
		protected ElementPlacementInfo BackgroundPlacement;
		/// <summary>
		/// This latch makes the back tap exit only once. Nothing here resets it, so later taps on
		/// the same instance do nothing.
		/// </summary>
		private bool _backButtonIsPressed;
		/// <summary>
		/// This is set on the first Update in any state other than Hidden, so OnScreenActivated
		/// fires once per instance unless this public flag is cleared from outside.
		/// </summary>
		public bool ScreenActivated;

		public virtual void LoadContent() {
			ScreenMap viewMap;

			var viewport = ScreenManager.GraphicsDevice.Viewport;
			// Only the "bg" placement is taken from this map; subclasses build their own maps for
			// their own layouts.
			viewMap = (new GameScreenMap(new Vector2(viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height))).Build();
			
			BackgroundPlacement = viewMap["bg"];

			FontPtSansBold30 = LoadFont(ResourcesStrings.Fonts.PtSansBold30);
			FontPtSansBold36 = LoadFont(ResourcesStrings.Fonts.PtSansBold36);
			FontPtSansBold42 = LoadFont(ResourcesStrings.Fonts.PtSansBold42);
			FontPtSansRegular20 = LoadFont(ResourcesStrings.Fonts.PtSansRegular20);
			FontPtSansRegular24 = LoadFont(ResourcesStrings.Fonts.PtSansRegular24);
			FontPtSansRegular28 = LoadFont(ResourcesStrings.Fonts.PtSansRegular28);
			FontPtSansRegular31 = LoadFont(ResourcesStrings.Fonts.PtSansRegular31);
			FontPtSansRegular34 = LoadFont(ResourcesStrings.Fonts.PtSansRegular34);
			FontPtSansRegular40 = LoadFont(ResourcesStrings.Fonts.PtSansRegular40);

			ButtonBacklight = LoadTexture(ResourcesStrings.SharedTextures.BacklightHalo);

			//	Background 
			Background = LoadTexture(ResourcesStrings.SharedTextures.Bg);
		}

		public SpriteFont LoadFont(string path) {
			return ScreenManager.Game.Content.Load<SpriteFont>(path);
		}

		public Texture2D LoadTexture(string path) {
			// Every texture path gets Screen.GetImagePostfix() appended, so each image must exist
			// under that suffixed name; fonts are loaded without a suffix.
			return ScreenManager.Game.Content.Load<Texture2D>(path + Screen.GetImagePostfix());
		}

		public virtual void UnloadContent() {
		}

		public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
			_otherScreenHasFocus = otherScreenHasFocus;

			// For example, a screen added in the Hidden state does not log on its early Updates;
			// it logs on the first Update after its state changes.
			if (_screenState != ScreenState.Hidden && !ScreenActivated) {
				ScreenActivated = true;
				OnScreenActivated();
			}

			if (ShowBackButton) {
				BackButton.Update(gameTime);
			}
		}

		public void ShowPopup(string header, string content) {
			var viewport = ScreenManager.GraphicsDevice.Viewport;
			var viewMap = (new ModalDialogMap(new Vector2(viewport.Width, viewport.Height))).Build();

			var headerTextInfo = new TextInfo(viewMap["dialog_header"], header, FontPtSansBold42, Design.FontPrimary, 0f, true);
			// The body is wrapped to the width of the dialog text area, while the header is given
			// a width of 0 and the extra true flag.
			var textTextInfo = new TextInfo(viewMap["dialog_text"], content, FontPtSansRegular28, Design.FontPrimary, viewMap["dialog_text"].Size.X).SplitTextByWidth();
			var popup = new TextModalDialog(textTextInfo, headerTextInfo, DialogSize.Small);
			// The OK button closes only the popup: it deactivates the popup and removes it, and
			// the screen that opened it is not notified.
			popup.AddRightButton(() => {
				popup.OnScreenDeactivate();
				ScreenManager.RemoveScreen(popup, false, false);
			}, LoadTexture(ResourcesStrings.SharedTextures.PopupOk));
			// The current screen is deactivated before the popup is pushed on top of it.
			AddScreen(popup);
		}

		protected void AddScreen(GameScreen screen) {
			OnScreenDeactivate();
			ScreenManager.AddScreen(screen);
		}

		public virtual void OnScreenDeactivate() {   
		}

		public virtual void OnScreenActivated() {
			// Stores this screen's full type name as the previous screen and logs an event named
			// "Screen " plus that type name.
			Singletons.PreviousScreen = GetType().ToString();
			Singletons.Analytics.LogEvent("Screen " + GetType());
		}

		public virtual void HandleInput() {
			if (ShowBackButton) {
				BackButton.HandleInput(InputManager);
			}
		}

		public virtual void Draw(GameTime gameTime) {
			if (ShowBackButton) {
				BackButton.Draw(gameTime);
			}
		}

		/// <summary>
		/// Deactivation runs first, and both flags are passed unchanged to the manager's
		/// RemoveScreen.
		/// </summary>
		public void ExitScreen(bool jumpThruOne = false, bool skipAnimation = false) {
			OnScreenDeactivate();
			ScreenManager.RemoveScreen(this, jumpThruOne, skipAnimation);
		}

		protected Texture2D BackIcon;
		protected TextureButton BackButton;
		protected bool ShowBackButton;

		/// <summary>
		/// The map must contain an "icon_back" placement. The back icon uses the same backlight
		/// texture as other buttons, so LoadContent must have run first.
		/// </summary>
		protected void BackButtonShow(ContentManager content, ScreenMap viewMap) {
			BackIcon = LoadTexture(ResourcesStrings.SharedTextures.IconBack);
			BackButton = new TextureButton(BackIcon, ButtonBacklight, viewMap["icon_back"].Position, viewMap["icon_back"].Size, ScreenManager.SpriteBatch);
			BackButton.OnTap += BackButtonOnOnTap;
			ShowBackButton = true;
		}

		protected virtual void BackButtonOnOnTap() {
			// The tap only acts while the button is shown and it has not already been pressed,
			// which stops a second tap from removing the screen twice.
			if (ShowBackButton && !_backButtonIsPressed) {
				_backButtonIsPressed = true;
				ExitScreen();
			}
		}

		public virtual void OnAppActivated() {
		}

		/// <summary>
		/// The three counter placements are stored exactly as given. Textures load through
		/// LoadTexture with the image suffix, and the hint fonts load without it.
		/// </summary>
		protected GameResourcesContainer LoadGameResources(ElementPlacementInfo counterBgPlacement, ElementPlacementInfo counterTextOffset, ElementPlacementInfo counterOffset) {
			return new GameResourcesContainer {
				HintFontSmall = LoadFont(ResourcesStrings.Fonts.PtSansRegular12),
				HintFontMedium = LoadFont(ResourcesStrings.Fonts.PtSansRegular20),
				HintFontLarge = LoadFont(ResourcesStrings.Fonts.PtSansRegular24),
				BoardBg = LoadTexture(ResourcesStrings.SharedTextures.Bg),
				Gamepad = LoadTexture(ResourcesStrings.PlayScreenTextures.Gamepad),
				CounterBg = LoadTexture(ResourcesStrings.PlayScreenTextures.CounterBg),
				CounterBgPlacement = counterBgPlacement,
				CounterTextOffset = counterTextOffset,
				CounterOffset = counterOffset,
				WhiteRect = LoadTexture(ResourcesStrings.SharedTextures.WhiteRect),
				HintHighlight = LoadTexture(ResourcesStrings.SharedTextures.HintHighlight),
				SeparatorSprites = new SeparatorSprites {
					Vertical = LoadTexture(ResourcesStrings.PlayScreenTextures.SeparatorV),
					Vertical2X = LoadTexture(ResourcesStrings.PlayScreenTextures.SeparatorV2),
					VerticalSelection = LoadTexture(ResourcesStrings.PlayScreenTextures.SeparatorVSelection),
					Horizontal = LoadTexture(ResourcesStrings.PlayScreenTextures.SeparatorH),
					Horizontal2X = LoadTexture(ResourcesStrings.PlayScreenTextures.SeparatorH2),
					HorizontalSelection = LoadTexture(ResourcesStrings.PlayScreenTextures.SeparatorHSelection)
				},
				BoardSprites = new BoardSprites(LoadTexture(ResourcesStrings.PlayScreenTextures.MarksSpritesheet),LoadTexture(ResourcesStrings.PlayScreenTextures.BlackSpritesheet))
			};
		}
	}
}
