/*
 * The game entry point. It sets up full-screen portrait graphics, registers a synchronization
 * context and the screen manager as components, loads shared singletons and opens the main menu.
 * For tombstoning, the host hands a state dictionary to SetThombstoneData, and Resurrect restores
 * screens from it during Initialize. Thombstone writes screen state into a dictionary. Activation
 * and restoring reset the screen manager's activity detection.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Picross.Libwp8.Services;
using Picross.Screens;
using Picross.Screens.Base;

namespace PicrossWP8
{
    public class Game1 : Game
    {
        private GraphicsDeviceManager _graphics;
        private SpriteBatch _spriteBatch;
        private ScreenManager _screenManager;

        public Game1()
        {
            _graphics = new GraphicsDeviceManager(this)
            {
                SupportedOrientations = DisplayOrientation.Portrait | DisplayOrientation.PortraitDown,
                IsFullScreen = true
            };

            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            _screenManager = new ScreenManager(this);
            // Set as the thread's current SynchronizationContext and also added as a component, so
            // it runs in the game loop beside the screen manager.
            var synchronizationContext = new XnaSynchronizationContext();

            SynchronizationContext.SetSynchronizationContext(synchronizationContext);
            Components.Add(synchronizationContext);
            Components.Add(_screenManager);

            // Game.Initialize calls LoadContent, so singletons and the main menu exist before
            // Resurrect runs.
            base.Initialize();

            Resurrect();
        }

        private void InputManagerOnOnTopSwipe()
        {
        }

        protected override void LoadContent()
        {
            Singletons.Initialize("Content");

            _spriteBatch = new SpriteBatch(GraphicsDevice);
            
            Singletons.Game = this;

            // Records the physical viewport size; the screen size singleton uses it alongside its
            // virtual size.
            Singletons.Screen.RealSize = new Vector2(_screenManager.GraphicsDevice.Viewport.Width,
                _screenManager.GraphicsDevice.Viewport.Height);

            // The main menu is the first screen and is marked active immediately.
            _screenManager.AddScreen(new MainMenuScreen { ScreenState = ScreenState.Active });
            _screenManager.InputManager.OnTopSwipe += InputManagerOnOnTopSwipe;

            Singletons.NewPacksInfo.CheckIsolatedStorage();

            Singletons.IsolatedStorage.RefreshUserType();
            // The startup delay is 1; resurrecting and activation use 5.
            _screenManager.ResetActivityDetect(1f);
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
           
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            
            base.Draw(gameTime);
        }

        protected override void OnActivated(object sender, EventArgs args)
        {
            base.OnActivated(sender, args);
            // _screenManager is created only in Initialize, so an activation before that is
            // ignored.
            if (_screenManager != null)
                _screenManager.ResetActivityDetect(5f);
        }

        public void Thombstone(IDictionary<string, object> stateStorage)
        {
            // The memento wraps the host's dictionary, and the screen manager writes screen state
            // into it.
            var memento = new ScreensMemento(stateStorage);
            _screenManager.Thombstone(memento);
        }

        public void Resurrect()
        {
            var memento = new ScreensMemento(_thombstoneStorage);
            // Screens are restored only when the stored state says the app was tombstoned;
            // otherwise the main menu stays.
            if (memento.WasThombstoned)
            {
                _screenManager.Ressurect(memento);
            }
            _screenManager.ResetActivityDetect(5f);
        }

        public void ResetActivityDetected(int delay)
        {
            if (_screenManager != null)
                _screenManager.ResetActivityDetect(delay);

        }

        private IDictionary<string, object> _thombstoneStorage;

        /// <summary>
        /// Stores the dictionary that a later Resurrect reads, then tells the last opened screen,
        /// if any, that the app was activated.
        /// </summary>
        public void SetThombstoneData(IDictionary<string, object> state)
        {
            _thombstoneStorage = state;
            var lastScreen = Singletons.OpenedScreens.Last();
            if (lastScreen == null)
                return;
            lastScreen.OnAppActivated();
        }
    }
}
