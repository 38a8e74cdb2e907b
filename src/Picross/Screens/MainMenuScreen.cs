/*
 * Shows the game's main menu, a background, firework and logo plus a play button and a menu icon,
 * all placed by a screen map built from the viewport size. LoadContent must run first: it loads
 * the textures, creates the buttons, wires their taps and takes the input manager that HandleInput
 * reads. Tapping play pushes a pack selection screen, tapping the menu icon pushes a settings
 * screen, and an unhandled back press exits the game. Update advances both buttons and an optional
 * icon animation, and Draw renders everything inside one scaled sprite batch pass.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGameWidgets.Widgets;
using Picross.Screens.Base;
using Picross.Screens.ScreenMaps;

namespace Picross.Screens
{
    using static Picross.Libwp8.Services.Singletons;
    internal class MainMenuScreen : GameScreen, IThombstonable<MainMenuScreen>
    {
        private const float FacebookIconAnimationDuration = 1.0f;
        private const bool _facebookEnabled = false;
        private IAnimation _facebookIconAnimation;

        private Texture2D _background;
        private ElementPlacementInfo _backgroundPosition;
        private Texture2D _firework;
        private Texture2D _logo;
        private ElementPlacementInfo _logoPosition;
        private ElementPlacementInfo _fireworkPosition;

        private Texture2D _menuIcon;
        private TextureButton _menuButton;
        private Texture2D _playIcon;
        private TextureButton _playButton;

        private Texture2D _facebookLinkIcon;
        private TextureButtonOriginTop _facebookLinkButton;

        private Viewport _viewport;

        public override void LoadContent()
        {
            base.LoadContent();

            // Captured before the map is built, because the map's placements are computed from
            // this width and height.
            _viewport = ScreenManager.GraphicsDevice.Viewport;

            _background = LoadTexture(ResourcesStrings.SharedTextures.Bg);
            _firework = LoadTexture(ResourcesStrings.MainMenuScreenTextures.Firework);
            _logo = LoadTexture(ResourcesStrings.MainMenuScreenTextures.Logo);

            _facebookLinkIcon = LoadTexture(ResourcesStrings.MainMenuScreenTextures.FacebookLinkButton);

            _menuIcon = LoadTexture(ResourcesStrings.MainMenuScreenTextures.MenuIcon);
            _playIcon = LoadTexture(ResourcesStrings.MainMenuScreenTextures.PlayIcon);

            // The map is looked up by string keys, so every key read below must be one the map
            // defines.
            var map = new MainMenuScreenMap(new Vector2(_viewport.Width, _viewport.Height)).Build();
            _backgroundPosition = map["bg"];
            _fireworkPosition = map["gridcross_firework"];
            _logoPosition = map["logo"];

            var playButtonHover = LoadTexture(ResourcesStrings.MainMenuScreenTextures.PlayIconActive);

            // Position and size both come from the same map entry, so the tap area matches where
            // the icon is placed.
            _playButton = new TextureButton(_playIcon, playButtonHover, map["btn_play"].Position,
                                            map["btn_play"].Size,
                                            ScreenManager.SpriteBatch, false, true);
            _playButton.OnTap += PlayButtonOnOnTap;

            // Unlike the play button, the menu icon uses the shared ButtonBacklight as its second
            // texture instead of its own active image.
            _menuButton = new TextureButton(_menuIcon, ButtonBacklight, map["icon_menu"].Position,
                                            map["icon_menu"].Size,
                                            ScreenManager.SpriteBatch, false, true);
            _menuButton.OnTap += MainMenuOnTap;

            // HandleInput reads this field, so input handling depends on LoadContent having run.
            InputManager = ScreenManager.InputManager;

            // Not awaited: LoadContent returns at once while the delay runs in the background.
            StartAnimateFacebookLinkButton();
        }

        private void OnFacebookLinkButtonTap()
        {
            var facebook = new MobilePlatformSpecific.Social.Facebook();
            facebook.OpenFacebookPage(Strings.FacebookPublisherPage);
        }

        private async void StartAnimateFacebookLinkButton()
        {
            // A one-off 5 second wait before the repeating 30 second cycle begins.
            await Task.Delay(5000);
            AnimateFacebookLinkButton();
        }

        /// <summary>
        /// Reschedules itself every thirty seconds while the screen is in its manager's stack.
        /// </summary>
        private async void AnimateFacebookLinkButton()
        {
            await Task.Delay(30000);
            // The loop ends once this screen is no longer in the manager's list; one more 30
            // second wait can still finish after it is removed.
            if (Array.IndexOf(ScreenManager.GetScreens(), this) >= 0)
                AnimateFacebookLinkButton();
        }

        private void AnimationSwing(float t)
        {
            // 20 degrees is about 0.349 radians, the angle passed to the elastic easing function.
            var rotation = MathHelper.ToRadians(20);
            _facebookLinkButton.Rotation = (float)AnimationFunctions.ElasticEaseOut(t, 0, 0, 1, rotation, 0.4f, 1);
        }

        private void PlayButtonOnOnTap()
        {
            AddScreen(new PackSelectionScreen());
        }

        private void MainMenuOnTap()
        {
            AddScreen(new SettingsScreen());
        }

        public override void Draw(GameTime gameTime)
        {
            var g = ScreenManager.SpriteBatch;
            // The matching End comes after base.Draw, so the base class draws within this same
            // batch and transform.
            g.BeginP(transformMatrix: ScreenManager.ScaleMatrix);

            g.Draw(_background, _backgroundPosition, Design.BackgroundPrimary);
            g.Draw(_firework, _fireworkPosition);
            g.Draw(_logo, _logoPosition);

            _playButton.Draw(gameTime);
            _menuButton.Draw(gameTime);

            base.Draw(gameTime);
            g.End();
        }

        public override void HandleInput()
        {
            // The code does not return after Exit, so the buttons and the base class still get
            // input in the same call.
            if (InputManager.BackPressed && !InputManager.BackHandled)
            {
                Game.Exit();
            }
            _playButton.HandleInput(InputManager);
            _menuButton.HandleInput(InputManager);

            base.HandleInput();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            _playButton.Update(gameTime);
            _menuButton.Update(gameTime);

            if (_facebookIconAnimation != null)
            {
                // The animation starts on the first update after it is assigned, using that
                // frame's time, and the field is cleared once it is done so later updates skip it.
                if (!_facebookIconAnimation.Started) _facebookIconAnimation.Start(gameTime);
                if (!_facebookIconAnimation.Done) _facebookIconAnimation.Update(gameTime);
                if (_facebookIconAnimation.Done) _facebookIconAnimation = null;
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// No state is saved, and Resurrect returns the same instance unchanged.
        /// </summary>
        public void Thombstone(IScreenMemento m)
        {
        }

        public MainMenuScreen Resurrect(IScreenMemento m)
        {
            return this;
        }
    }
}
