/*
 * Runs the stack of game screens: it loads and unloads their content, updates them from top to
 * bottom so that only the topmost active screen handles input, and draws them. AddScreen,
 * ReplaceScreen and RemoveScreen queue a TransitionScreenPair. UpdateTransitions starts each pair,
 * advances it over TransitionTime milliseconds, then hides or disposes the old screen and runs the
 * pair's callback. The manager also throttles the game: with no input, animation, unhandled back
 * press or transition it suppresses drawing and drops to the low frame rate, while any activity
 * holds the high rate for at least the unlock delay. Thombstone and Ressurect save and rebuild the
 * stack through a ScreensMemento.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Picross.Libwp8.Services;
using Picross.Screens.Base;
using Picross.Screens.ScreenMaps;
using MonoGameWidgets.Utils;

namespace Picross.Screens
{
    public class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// Default hold time in seconds during which detected activity cannot be cleared.
        /// </summary>
        private const float _unlockDelay = 1;
        public const long HighFrameRate = 60;
        public const long LowFrameRate = 40;
        /// <summary>
        /// Length of one screen transition in milliseconds.
        /// </summary>
        public const int TransitionTime = 150;
        private bool _activityDetected;
        /// <summary>
        /// One-shot hold time set by ResetActivityDetect; consumed and cleared by the next hold.
        /// </summary>
        private float? _alternativeUnlockDelay;
        private long _frameRate;
        private InputManager _inputManager;
        private bool _isInitialized;
        private SpriteBatch _spriteBatch;
        private bool _lockInput;
        private Texture2D _fadeTexture;
        /// <summary>
        /// Deadline until which ActivityDetected refuses to go false.
        /// </summary>
        private DateTime _lastActivityTimePlusDelay = DateTime.Now;
        /// <summary>
        /// Reading re-samples input and animations first. Writing false is ignored while the hold
        /// deadline lies ahead, and each true write pushes the deadline out. For example, true at
        /// t=0 holds until t=1s, so a false at t=0.5s is dropped.
        /// </summary>
        public bool ActivityDetected
        {
            get
            {
                RefreshActivityDetected();
                return _activityDetected;
            }
            set
            {
                if (value == false && BlockRefreshActivityDetected)
                {
                    return;
                }

                _activityDetected = value;

                if (value)
                {
                    AddTimerToBlockRefreshActivityDetected();
                }
            }
        }

        /// <summary>
        /// True while the hold started by the last activity has not yet expired.
        /// </summary>
        private bool BlockRefreshActivityDetected
        {
            get { return DateTime.Now < _lastActivityTimePlusDelay; }
        }

        private void AddTimerToBlockRefreshActivityDetected()
        {
            // A custom delay is used for one hold only and then reset.
            _lastActivityTimePlusDelay = DateTime.Now.AddSeconds(_alternativeUnlockDelay != null ? (float)_alternativeUnlockDelay : _unlockDelay);
            _alternativeUnlockDelay = null;
        }

        public void RefreshActivityDetected()
        {
            // Activity means pending input, any widget animation playing, or a back press that no
            // screen has handled yet.
            var newActivityDetected = _inputManager.Count > 0 || MonoGameWidgets.Singletons.IsAnyAnimationIsPlaying || _inputManager.BackPressed && !_inputManager.BackHandled;
            // A positive result always applies and renews the hold; a negative one applies only
            // after the hold has run out.
            if (newActivityDetected || !BlockRefreshActivityDetected)
            {
                ActivityDetected = newActivityDetected;
            }
        }

        /// <summary>
        /// Passing a value other than the default stores it for one hold only. For example,
        /// ResetActivityDetect(3) keeps the high rate for 3 s, and later activity falls back to 1
        /// s.
        /// </summary>
        public void ResetActivityDetect(float delay = _unlockDelay)
        {
            if (delay != _unlockDelay)
            {
                _alternativeUnlockDelay = delay;
            }
            // Switches to the high rate at once, without waiting for Update to notice the
            // activity.
            SetTargetElapsedTime(HighFrameRate);
            ActivityDetected = true;
        }

        private void ResetAnimationsArePlaying()
        {
            MonoGameWidgets.Singletons.IsAnyAnimationIsPlaying = false;
        }

        /// <summary>
        /// Touches the game only when the rate changes. The frame time is TicksPerSecond / value:
        /// 60 gives 166,666 ticks (about 16.7 ms) and 40 gives 250,000 ticks (25 ms).
        /// </summary>
        public void SetTargetElapsedTime(long value)
        {
            if (_frameRate != value)
            {
                _frameRate = value;
                Game.TargetElapsedTime = new TimeSpan(TimeSpan.TicksPerSecond / value);
            }
        }

        private readonly List<GameScreen> _screens = new List<GameScreen>();
        private readonly List<GameScreen> _screensToUpdate = new List<GameScreen>();
        private List<TransitionScreenPair> _transitionPairs = new List<TransitionScreenPair>();

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public SpriteBatch SpriteBatch
        {
            get { return _spriteBatch; }
        }

        public Matrix ScaleMatrix { get; private set; }

        public InputManager InputManager
        {
            get { return _inputManager; }
        }

        /// <summary>
        /// Must run before screens are added through the manager with loaded content: it builds the
        /// scale matrix and the InputManager, and sets the flag that lets AddScreenInner and
        /// ReplaceScreen load content immediately.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            var newWidth = GraphicsDevice.Viewport.Width;
            // Ratio of the real viewport to the virtual layout size; for example, a 960-pixel-wide
            // viewport over a 480-unit virtual width gives scaleX 2.
            var scaleX = newWidth / Singletons.Screen.VirtualSize.X;
            var scaleY = GraphicsDevice.Viewport.Height / Singletons.Screen.VirtualSize.Y;
            var scaleFactor = new Vector3(scaleX, scaleY, 1);
            ScaleMatrix = Matrix.CreateScale(scaleFactor);

            _inputManager = new InputManager(ScaleMatrix);
            _isInitialized = true;
        }

        /// <summary>
        /// Screens added before this point get their content loaded here; later ones load as they
        /// are added.
        /// </summary>
        protected override void LoadContent()
        {
            ContentManager content = Game.Content;
            _spriteBatch = new SpriteBatch(GraphicsDevice);

            foreach (var screen in _screens)
            {
                screen.LoadContent();
            }

            // The texture is drawn tinted black as the full-screen fade overlay during
            // transitions.
            _fadeTexture = content.Load<Texture2D>(Singletons.ResourcesStrings.SharedTextures.Bg);
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in _screens)
            {
                screen.UnloadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Input arriving while idle restores the high frame rate and starts a fresh hold.
            if (_inputManager.Count > 0 && !ActivityDetected)
            {
                ResetActivityDetect();
            }

            // Transitions advance first, so screens they add or state changes they make are
            // already in place for this frame's update loop.
            UpdateTransitions(gameTime);

            _screensToUpdate.Clear();

            // While input is locked, no new input is read.
            if (!_lockInput)
            {
                _inputManager.ReadInput();
            }

            _inputManager.SetCurrentTime(gameTime);

            // Works on a copy of the stack, so screens added or removed during updates do not
            // disturb the loop.
            foreach (var screen in _screens)
            {
                _screensToUpdate.Add(screen);
            }

            {
            // If the game window is inactive, every screen is told another has focus and none
            // handles input.
            bool otherScreenHasFocus = !Game.IsActive;
            {
            bool coveredByOtherScreen = false;
            // Cleared before screens update, so the flag read by RefreshActivityDetected is true
            // only if something sets it during this frame.
            ResetAnimationsArePlaying();
            GameScreen screen;

            // Walks from the top of the stack (last element) down to the bottom.
            while (_screensToUpdate.Count > 0)
            {
                screen = _screensToUpdate[_screensToUpdate.Count - 1];
                _screensToUpdate.RemoveAt(_screensToUpdate.Count - 1);
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                }
                else
                {
                    // Hidden screens are not updated, and they lose their activated mark.
                    screen.ScreenActivated = false;
                }


                // The first active screen from the top handles input and gives focus-loss to
                // everything below it; only a non-popup marks lower screens as covered. For
                // example, with [Game, Dialog] both active, Dialog handles input and Game is
                // updated with focus lost but not covered.
                if (screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        if (screen.ScreenState == ScreenState.Active)
                        {
                            screen.HandleInput();
                        }
                        otherScreenHasFocus = true;
                    }

                    if (!screen.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }

            // Runs after every screen has had its chance to consume taps.
            InputManager.FireUnhandledTaps();

            // A back press nobody handled closes the top screen, unless it is the only one left.
            if (InputManager.BackPressed && !InputManager.BackHandled && _screens.Count > 1)
            {
                _screens.Last().ExitScreen(false, false);
                InputManager.SetBackHandled();
            }

            // Idle frame: drawing is skipped and the game drops to the low frame rate until
            // activity returns.
            if (!ActivityDetected)
            {
                Game.SuppressDraw();
                SetTargetElapsedTime(LowFrameRate);
                return;
            }

            SetTargetElapsedTime(HighFrameRate);
            }
        }
        }

        /// <summary>
        /// Advances every queued transition pair one frame, then, once the loop is done, runs the
        /// callbacks of finished pairs and removes them from the list.
        /// </summary>
        private void UpdateTransitions(GameTime gameTime)
        {
            var finishedScreens = new List<TransitionScreenPair>();

            for (var i = 0; i < _transitionPairs.Count; i++)
            {
                // A pair missing either screen is marked Finished, and this pass stops at that
                // point.
                if (_transitionPairs[i].TransitionFrom == null || _transitionPairs[i].TransitionTo == null)
                {
                    _transitionPairs[i].TransitionManagementState = TransitionManagementStateEnum.Finished;
                    return;
                }

                // Starting a pair: both screens enter InTransition, and the start time is taken
                // from game time so progress is frame-rate independent.
                if (_transitionPairs[i].TransitionManagementState == TransitionManagementStateEnum.PendingToBeStarted)
                {
                    _transitionPairs[i].TransitionManagementState = TransitionManagementStateEnum.InProgress;
                    _transitionPairs[i].TransitionFrom.ScreenState = ScreenState.InTransition;
                    _transitionPairs[i].TransitionTo.ScreenState = ScreenState.InTransition;
                    _transitionPairs[i].TransitionStartTime = gameTime.TotalGameTime;
                    // The target may already be in the stack, as with ReplaceScreen or a
                    // RemoveScreen target that lies beneath; then it is not added again.
                    _transitionPairs[i].TransitionScreenAdded = _screens.Contains(_transitionPairs[i].TransitionTo);

                    // An incoming dialog joins the stack at once because it fades in over the
                    // outgoing screen; other screens join at the midpoint, behind the full black
                    // overlay.
                    if (_transitionPairs[i].TransitionTo is ModalDialog && !_transitionPairs[i].TransitionScreenAdded)
                    {
                        AddScreenInner(_transitionPairs[i].TransitionTo);
                        _transitionPairs[i].TransitionScreenAdded = true;
                    }
                }

                if (_transitionPairs[i].TransitionManagementState == TransitionManagementStateEnum.InProgress)
                {
                    var elapsedTime = gameTime.TotalGameTime - _transitionPairs[i].TransitionStartTime;
                    var transitionTotalTime = TimeSpan.FromMilliseconds(TransitionTime);
                    // Position is elapsed time over 150 ms, clamped to 0..1; for example, 75 ms
                    // gives 0.5. Lerp from 0 to 1 leaves the value unchanged.
                    _transitionPairs[i].TransitionPosition = MathHelper.Lerp(0,1f, MathHelper.Clamp((float) (elapsedTime.TotalSeconds/transitionTotalTime.TotalSeconds), 0, 1));

                    // Half way through, the screen is fully black, so a non-dialog target can
                    // appear without a visible pop.
                    if (_transitionPairs[i].TransitionPosition >= .5 && !_transitionPairs[i].TransitionScreenAdded)
                    {
                        _transitionPairs[i].TransitionScreenAdded = true;
                        AddScreenInner(_transitionPairs[i].TransitionTo);
                    }

                    // Dialog to dialog: the old one fades out over the first half and the new one
                    // fades in over the second. For example, position 0.25 gives the old dialog
                    // alpha 0.5, and 0.75 gives the new dialog alpha 0.5.
                    if (_transitionPairs[i].TransitionTo is ModalDialog && _transitionPairs[i].TransitionFrom is ModalDialog)
                    {
                        if (_transitionPairs[i].TransitionPosition < .5f)
                        {
                            (_transitionPairs[i].TransitionFrom as ModalDialog).DrawColorAlphaCoef = (1-_transitionPairs[i].TransitionPosition*2f);
                        }
                        else
                        {
                            (_transitionPairs[i].TransitionTo as ModalDialog).DrawColorAlphaCoef = (_transitionPairs[i].TransitionPosition - .5f)*2f;
                        }
                    }
                    else
                    {
                        // Otherwise an incoming dialog's alpha follows the position directly, and
                        // an outgoing one follows its complement.
                        if (_transitionPairs[i].TransitionTo is ModalDialog)
                        {
                            (_transitionPairs[i].TransitionTo as ModalDialog).DrawColorAlphaCoef = _transitionPairs[i].TransitionPosition;
                        }

                        if (_transitionPairs[i].TransitionFrom is ModalDialog)
                        {
                            (_transitionPairs[i].TransitionFrom as ModalDialog).DrawColorAlphaCoef = (1-_transitionPairs[i].TransitionPosition);
                        }
                    }

                    // The comparison is strict, so the pair finishes on the first frame past 150
                    // ms, with the position already clamped at 1.
                    if (elapsedTime > transitionTotalTime)
                    {
                        _transitionPairs[i].TransitionManagementState = TransitionManagementStateEnum.Finished;
                        // The old screen ends hidden and the new one active; pairs from AddScreen
                        // keep the old screen in the stack beneath.
                        _transitionPairs[i].TransitionFrom.ScreenState = ScreenState.Hidden;
                        _transitionPairs[i].TransitionTo.ScreenState = ScreenState.Active;

                        // Replace and remove pairs unload the old screen and take it out of the
                        // stack.
                        if (_transitionPairs[i].TransitionDisposeFromWhenFinished)
                        {
                            DisposeScreen(_transitionPairs[i].TransitionFrom);
                        }

                        // Finished pairs are collected and removed after the loop, so the list
                        // being indexed does not shrink mid-pass.
                        finishedScreens.Add(_transitionPairs[i]);
                    }

                    // Any running transition counts as activity, keeping the high frame rate and
                    // drawing on.
                    ActivityDetected = true;
                }
            }

            // Callbacks run only after all pairs have advanced, and each finished pair leaves the
            // list right after its callback.
            foreach (var finished in finishedScreens)
            {
                if (finished.OnCompleteCallback != null)
                {
                    finished.OnCompleteCallback();
                }

                _transitionPairs.Remove(finished);
            }
        }

        /// <summary>
        /// Draws the stack in order, leaving out transition targets, then draws each in-progress
        /// transition on top with its fade.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // First pass, bottom to top: a screen lying directly under a dialog or popup is drawn
            // even when hidden, because the dialog above it is translucent while fading.
            for (int i = 0; i < _screens.Count; i++)
            {
                var screen = _screens[i];
                if (!ScreenIsAmongTransitionTo(screen))
                {
                    if (i < _screens.Count - 1)
                    {
                        // If the next screen is a dialog, also draw the current one, cause when transition begins the dialog will become
                        // semi-transparent and s.o. needs to be drawn behind it
                        if (_screens[i+1] is ModalDialog || _screens[i+1].IsPopup)
                        {
                            screen.Draw(gameTime);
                            continue;
                        }
                    }


                    // Other screens draw only when they are not hidden.
                    if (screen.ScreenState != ScreenState.Hidden)
                    {
                        screen.Draw(gameTime);
                    }
                }
            }

            // Second pass: draws each non-hidden screen that is not a transition target.
            foreach (var screen in _screens)
            {
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    if (!ScreenIsAmongTransitionTo(screen))
                    {
                        screen.Draw(gameTime);
                    }
                }
            }

            // Transition pairs draw last, so their screens and fade overlay sit above the rest of
            // the stack.
            for (int i = 0; i < _transitionPairs.Count; i++)
            {
                if (_transitionPairs[i].TransitionManagementState == TransitionManagementStateEnum.InProgress)
                {
                    var isToDialog = _transitionPairs[i].TransitionTo is ModalDialog;
                    var isFromDialog = _transitionPairs[i].TransitionFrom is ModalDialog;

                    // A dialog coming in is drawn over the outgoing screen.
                    if (isToDialog)
                    {
                        var modalDialog = _transitionPairs[i].TransitionTo as ModalDialog;
                        _transitionPairs[i].TransitionFrom.Draw(gameTime);
                        modalDialog.Draw(gameTime);
                    }
                    else if (isFromDialog)
                    {
                        // A dialog going out is drawn over the screen it reveals.
                        _transitionPairs[i].TransitionTo.Draw(gameTime);
                        _transitionPairs[i].TransitionFrom.Draw(gameTime);
                    }

                    // The black overlay is used for transitions without dialogs, or when either
                    // screen forces it.
                    if ((!isToDialog && !isFromDialog) || _transitionPairs[i].TransitionFrom.ForceAnimateFullBackoutWhenTransition || _transitionPairs[i].TransitionTo.ForceAnimateFullBackoutWhenTransition)
                    {
                        // Overlay alpha is 2p in the first half (0 to 1) and 2(1-p) in the second
                        // half (1 to 0). For example, p=0.25 and p=0.75 both give 0.5.
                        if (_transitionPairs[i].TransitionPosition < .5f)
                        {
                            // fade in
                            _spriteBatch.Begin();
                            _spriteBatch.Draw(_fadeTexture, new Rectangle(0, 0, _spriteBatch.GraphicsDevice.Viewport.Width, _spriteBatch.GraphicsDevice.Viewport.Height), Color.Black*_transitionPairs[i].TransitionPosition*2);
                            _spriteBatch.End();
                        }
                        else
                        {
                            // fade out
                            _transitionPairs[i].TransitionTo.Draw(gameTime);
                            _spriteBatch.Begin();
                            // In the second half the target is drawn under the overlay, so it
                            // emerges from black.
                            _spriteBatch.Draw(_fadeTexture, new Rectangle(0, 0, _spriteBatch.GraphicsDevice.Viewport.Width, _spriteBatch.GraphicsDevice.Viewport.Height), Color.Black*(1-_transitionPairs[i].TransitionPosition)*2);
                            _spriteBatch.End();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True while any pair is bringing this screen in; such screens are drawn only by the
        /// transition code.
        /// </summary>
        private bool ScreenIsAmongTransitionTo(GameScreen screen)
        {
            return _transitionPairs.Any(s => s.TransitionTo == screen);
        }

        public void LockInput()
        {
            _lockInput = true;
        }

        /// <summary>
        /// Marks pending input as handled before reading resumes, so input gathered while locked
        /// does not reach any screen.
        /// </summary>
        public void UnlockInput()
        {
            _inputManager.MarkAllAsHandled();
            _lockInput = false;
        }

        /// <summary>
        /// The first screen goes straight into the stack; any later screen is queued as a
        /// transition from the current top. The old screen stays in the stack (hidden) rather than
        /// being disposed.
        /// </summary>
        public void AddScreen(GameScreen screen)
        {
            Singletons.OpenedScreens.Add(screen);
            screen.ScreenManager = this;

            if (_screens.Any())
            {
                _transitionPairs.Add(new TransitionScreenPair
                {
                    TransitionFrom = _screens.Last(),
                    TransitionTo = screen,
                    TransitionManagementState = TransitionManagementStateEnum.PendingToBeStarted,
                    TransitionFromScreenState = ScreenState.Active,
                    TransitionToScreenState = ScreenState.Hidden,
                    TransitionDisposeFromWhenFinished = false
                });
            }
            else
            {
                AddScreenInner(screen);
            }
        }

        private void AddScreenInner(GameScreen screen)
        {
            _screens.Add(screen);

            // Before Initialize, content loading is left to LoadContent.
            if (_isInitialized)
            {
                screen.LoadContent();
            }
        }

        /// <summary>
        /// Queues a swap from the source screen to the target; when it finishes, the source is
        /// unloaded and removed and the callback runs.
        /// </summary>
        public void ReplaceScreen(GameScreen sourceScreen, GameScreen targetScreen, Action onCompleteCallback = null)
        {
            // Between two dialogs the backdrop stays solid; a dialog leaving toward a plain screen
            // fades its backdrop with it.
            if (sourceScreen is ModalDialog && targetScreen is ModalDialog)
            {
                (sourceScreen as ModalDialog).DoNotAnimateFog = true;
                (targetScreen as ModalDialog).DoNotAnimateFog = true;
            }
            else if (sourceScreen is ModalDialog)
            {
                (sourceScreen as ModalDialog).DoNotAnimateFog = false;
            }
            Singletons.OpenedScreens.RemoveFromList(sourceScreen);
            Singletons.OpenedScreens.Add(targetScreen);
            targetScreen.ScreenManager = this;
            // The target is put into transition and into the stack immediately, so
            // UpdateTransitions finds it already present and does not add it a second time.
            targetScreen.ScreenState = ScreenState.InTransition;

            _transitionPairs.Add(new TransitionScreenPair
            {
                TransitionFrom = sourceScreen,
                TransitionTo = targetScreen,
                TransitionManagementState = TransitionManagementStateEnum.PendingToBeStarted,
                TransitionToScreenState = ScreenState.Hidden,
                TransitionFromScreenState = ScreenState.Active,
                TransitionDisposeFromWhenFinished = true,
                OnCompleteCallback = onCompleteCallback
            });

            _screens.Add(targetScreen);

            if (_isInitialized)
            {
                targetScreen.LoadContent();
            }
        }

        /// <summary>
        /// Closes a screen by transitioning to the screen below it, or two below with jumpThruOne.
        /// For example, with [A,B,C], removing C goes to B at index 3-2=1, and with jumpThruOne to
        /// A at index 0. This needs at least 2 screens, or 3 with jumpThruOne.
        /// </summary>
        public void RemoveScreen(GameScreen screen, bool jumpThruOne = false, bool skipAnimation = false)
        {
            if (screen is ModalDialog)
            {
                (screen as ModalDialog).DoNotAnimateFog = false;
            }
            Singletons.OpenedScreens.RemoveFromList(screen);

            var backoff = jumpThruOne ? 1 : 0;

            if (!skipAnimation)
            {
                _transitionPairs.Add(new TransitionScreenPair
                {
                    TransitionFrom = screen,
                    TransitionTo = _screens[_screens.Count - 2 - backoff],
                    TransitionManagementState = TransitionManagementStateEnum.PendingToBeStarted,
                    TransitionFromScreenState = ScreenState.Active,
                    TransitionToScreenState = ScreenState.Hidden,
                    TransitionDisposeFromWhenFinished = true
                });
            }
            else
            {
                // With skipAnimation the screen is dropped from the stack at once, with no
                // transition and no content unload.
                _screens.Remove(screen);
            }
        }

        /// <summary>
        /// Unloads content only after initialization, then takes the screen out of both the stack
        /// and the pending update list.
        /// </summary>
        private void DisposeScreen(GameScreen screen)
        {
            if (_isInitialized)
            {
                screen.UnloadContent();
            }

            _screens.Remove(screen);
            _screensToUpdate.Remove(screen);
        }

        public GameScreen[] GetScreens()
        {
            return _screens.ToArray();
        }

        /// <summary>
        /// Records each screen implementing IThombstonable in stack order; other screens are
        /// neither saved nor counted. End then stores the recorded order.
        /// </summary>
        public void Thombstone(ScreensMemento memento)
        {
            memento.Begin();

            foreach (var s in _screens)
            {
                var screen = s as IThombstonable<GameScreen>;
                if (screen != null)
                {
                    screen.Thombstone(memento.ForScreen(s));
                }
            }

            memento.End();
        }

        /// <summary>
        /// Empties the stack and rebuilds it from the saved types, each created through its
        /// parameterless constructor. Only IThombstonable screens are kept, and the instance
        /// returned by Resurrect is the one added.
        /// </summary>
        public void Ressurect(ScreensMemento memento)
        {
            _screens.Clear();

            foreach (var screenType in memento.GetScreensList())
            {
                var screen = (GameScreen)Activator.CreateInstance(screenType);

                var thombstoned = screen as IThombstonable<GameScreen>;
                if (thombstoned != null)
                {
                    // Goes through AddScreen: the first screen enters directly, and each later one
                    // is queued as a transition from the current top of the stack.
                    AddScreen(thombstoned.Resurrect(memento.ForScreen(screen)));
                }
            }
        }
    }
}
