/*
 * Runs one picross level as a screen. LoadContent reads the level definition and any saved board
 * and undo history, builds the shared GameContext and UI tree, and makes the buttons handler the
 * input root, with a selection handler as its NextHandler. Each frame, Update advances the
 * cross-button move, the end-of-level colour reveal and the handlers, then copies field state into
 * the grid, while Draw paints background, board and handler overlay inside one sprite batch. After
 * a solve, play input is blocked until a tap or a delay opens the solved screen or a rating
 * dialog. Progress is saved on back, exit, solve and tombstoning.
 */
#region

using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MobilePlatformSpecific;
using MonoGameWidgets.Widgets;
using MonoGameWidgets.Utils;
using Picross.Libwp8;
using Picross.Libwp8.Resources;
using Picross.Libwp8.Resources.LevelIO.Readonly;
using Picross.Libwp8.Resources.LevelIO.Volatile;
using Picross.Libwp8.Services;
using Picross.Screens.Base;
using Picross.Screens.ScreenMaps;
using PicrossLib;
using PicrossLib.Selection;
using PicrossLib.UiFramework;

#endregion

namespace Picross.Screens
    {
    public class PlayScreen : GameScreen, IGameScreen, IThombstonable<PlayScreen>
        {
        /// <summary>
        /// HandleInput compares the time since _levelSolvedDelayStart against this to move on
        /// without a tap.
        /// </summary>
        private const int _levelSolvedDelay = 1500; //millisec
        /// <summary>
        /// Length of each filled cell's colour reveal started by PuzzleColorsAnimation.
        /// </summary>
        private const int _colorAnimationDuaration = 500; //millisec

        private readonly string _levelId;

        private GameContext _ctx;
        private InputHandlerFactory _inputHandlerFactory;
        private GameResources _resources;
        private UserInput _userInput;
        private UiTree _uiTree;

        
        private Texture2D _crossButtonBack;
        private ElementPlacementInfo _crossButtonBackPlacement;
        private IUserInputHandler _handlerRoot;

        #region Background
        private Texture2D _background;
        private ElementPlacementInfo _backgroundPlacement;
        #endregion

        private DateTime openTime;
        private string _analitycsEvent;

        /// <summary>
        /// Set by OnLevelSolved; while true, HandleInput skips all play input and only waits to
        /// leave the level.
        /// </summary>
        private bool _levelSolved;
        /// <summary>
        /// Makes NavigateToSolved run once even though HandleInput keeps firing every frame after
        /// the solve.
        /// </summary>
        private bool _skip;
        private DateTime _levelSolvedDelayStart;

        /// <summary>
        /// One reveal animation per cell; entries stay null for unfilled cells and are set to null
        /// when a cell finishes.
        /// </summary>
        private ColorAnimation[,] _puzzleColorsAnimation;
        /// <summary>
        /// Every cell animation's callback writes here, and Update tints the cell it is updating
        /// with the latest value.
        /// </summary>
        private Color _nextColor;
        private bool _colorAnimationInProcess;

        private GameLevelInfoViewModel _gameLevelInfo;
        /// <summary>
        /// Stored by Thombstone so that a restored screen reopens the rating dialog in LoadContent.
        /// </summary>
        private bool _pleaseReviewOpened;
        private bool _navigateToLevelSolvedScreen;
        /// <summary>
        /// Filled only by NavigateToSolved; the Later button reads it to decide on permanent
        /// dismissal.
        /// </summary>
        private int _solvedLevelsCount;
        private ScreenMap _textModalDialogScreenMap;

        /// <summary>
        /// Top-left of the cross button; move animations write it and RefreshCrossButtonPosition
        /// copies it into the button's rectangle.
        /// </summary>
        public Vector2 CrossCurrentPosition { get; set; }
        public bool IsCrossAnimationPlaying { get; private set; }
        public bool IsCrossParkingAnimationPlaying { get; private set; }
        public bool IsCrossPickingAnimationPlaying { get; private set; }

        /// <summary>
        /// Home spot of the cross button, taken from the btn_cross placement in LoadContent.
        /// </summary>
        private Vector2 _crossParkingPosition;
        private MoveAnimation _crossMoveAnimation;

        #region ctor
        public PlayScreen(string levelId, bool pleaseReviewOpened = false, bool navigateToLevelSolvedScreen = false)
            {
            // The level is recorded as last played as soon as the screen is constructed, before
            // any content loads.
            _levelId = levelId;
            Singletons.LastPlayedLevel = _levelId;
            _pleaseReviewOpened = pleaseReviewOpened;
            _navigateToLevelSolvedScreen = navigateToLevelSolvedScreen;
            }

        /// <summary>
        /// Resurrect reads nothing from the instance, so an instance made this way is enough to
        /// call it.
        /// </summary>
        public PlayScreen()
            {
            }
        #endregion

        #region Overrides of GameScreen
        public override void LoadContent()
            {
            base.LoadContent();

            openTime = DateTime.Now;//Analitycs

            _userInput = new UserInput();//класс для обработки ввода

            var viewport = ScreenManager.GraphicsDevice.Viewport;
            ScreenMap playScreenMap = new PlayScreenMap(new Vector2(viewport.Width, viewport.Height)).Build();
            _textModalDialogScreenMap = new TextModalDialogMap(new Vector2(ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height)).Build();

            _ctx = new GameContext { View = this, Helper = this, };

            _uiTree = new UiTree();//модель игрового экрана

            // The level definition supplies the field size, the pixels for the reveal and the
            // tutorial script name.
            _gameLevelInfo = Singletons.LevelsRepository.ById(_levelId);

            var currLevel = Singletons.UserProgressRepository.GetById(_levelId);
            var currLevelState = Singletons.UserGameProgressRepository.GetById(_levelId);
            IGameFieldFactory gameFieldFactory = new GameFieldFactory(_gameLevelInfo.Field);

            // Saved board state is applied only when it exists and the level is not Void;
            // SaveProgress always writes Started or Solved, so a level saved once is restored next
            // time.
            if (currLevelState.State != null && currLevel.LevelProgress != LevelProgress.Void)
                {
                // Wraps the plain factory, so the field comes from the level layout with the saved
                // user state applied on top.
                gameFieldFactory = new GameFieldFactoryWithState(gameFieldFactory, currLevelState.State);
                }

            _analitycsEvent = string.Format("Puzzle {0}", _levelId);
            Singletons.Analytics.LogStartTimedEvent(_analitycsEvent);

            _resources = GameResources.Load(LoadGameResources(playScreenMap["counter_bg"], playScreenMap["counter_text_offset"], playScreenMap["counter_offset"]));//загрузка тектур для PicrossLib 

            #region Background
            _background = LoadTexture(Singletons.ResourcesStrings.SharedTextures.Bg);
            _backgroundPlacement = playScreenMap["bg"];
            #endregion

            // Load play screen resources
            _crossButtonBack = LoadTexture(Singletons.ResourcesStrings.PlayScreenTextures.CrossButtonBack);
            _crossButtonBackPlacement = playScreenMap["btn_cross_back"];

            _uiTree.CrossButton = new TextureUIElement(LoadTexture(Singletons.ResourcesStrings.PlayScreenTextures.Crosshair),
                null
            );

            _uiTree.UndoButton = new TextureUIElement(LoadTexture(Singletons.ResourcesStrings.PlayScreenTextures.IconUndo), ButtonBacklight);

            _uiTree.CrossButton.SetDrawingRect(playScreenMap["btn_cross"]);

            // Captured before any animation moves the button, so it stays the fixed return point
            // for parking.
            _crossParkingPosition = playScreenMap["btn_cross"].Position;

            _uiTree.UndoButton.SetDrawingRect(playScreenMap["btn_undo"]);

            _uiTree.BackButton = new TextureUIElement(LoadTexture(Singletons.ResourcesStrings.SharedTextures.IconBack), ButtonBacklight);

            _uiTree.BackButton.SetDrawingRect(playScreenMap["icon_back"]);


            _ctx.LevelId = _levelId;

            _ctx.ButtonsHandler = new ButtonsHandler();

            // The field must exist before the command factory and undo queue, which are built
            // around it and the context.
            _ctx.GameField = gameFieldFactory.CreateGameField();
            _ctx.BoardCommandFactory = new BoardCommandFactory(_ctx.GameField);
            _ctx.UndoQueue = new UndoQueue(_ctx);

            _ctx.Resources = _resources;


            _uiTree.RootVisual = new MainScreenUIElement(_ctx.GameField,
                _uiTree.CrossButton,
                _uiTree.UndoButton,
                _uiTree.BackButton,
                _resources);

            _uiTree.RootVisual.SetDrawingRect(playScreenMap["grid"]);

            // Every grid cell starts with the painted-cell tint; the reveal in Update later
            // overwrites the tints of filled cells.
            for (var i = 0; i < _gameLevelInfo.Field.SizeX; i++)
                {
                for (var j = 0; j < _gameLevelInfo.Field.SizeY; j++)
                    {
                    _uiTree.RootVisual.PicrossGridElement.SetTintColor(i, j, Singletons.Design.CellPainted);
                    }
                }

            // Needs the grid element, so it is created only after RootVisual exists.
            _ctx.CellAnimationHandler = new CellAnimationHandler(_uiTree.RootVisual.PicrossGridElement);

            //StartSelection handler
            _inputHandlerFactory = new InputHandlerFactory(this, _ctx, _resources, ButtonBacklight, _uiTree, ScreenManager.GraphicsDevice.Viewport);

            // Start selection is installed as the buttons handler's NextHandler; OnUndoClick
            // returns to this state when a selection is cancelled.
            ChangeInputState(_inputHandlerFactory.CreateStartSelection());

            #region Initialization of buttons handler
            _ctx.ButtonsHandler.AddButton(_uiTree.UndoButton, OnUndoClick);
            _ctx.ButtonsHandler.AddButton(_uiTree.BackButton, BackButtonOnOnTap);
            #endregion

            // Replays the saved undo history into the queue without acting on the board, because
            // the restored field already holds its effects.
            _ctx.UndoQueue.AddSilent(currLevelState.UndoQueue);

            // All input, updates and overlay drawing go through the buttons handler, which owns
            // the current selection handler.
            _handlerRoot = _ctx.ButtonsHandler;

            
            var  userProgressRow = Singletons.UserProgressRepository.GetById(_levelId);

            // The tutorial is shown only for levels that have a script and were never saved.
            if (!String.IsNullOrEmpty(_gameLevelInfo.AnimationScriptName) && userProgressRow.LevelProgress == LevelProgress.Void)
                {
                AddScreen(new TutorialScreen(_gameLevelInfo.Id));
                }


            // These flags are true only when the screen was built by Resurrect, which restores the
            // dialog or solved screen that was open.
            if (_pleaseReviewOpened)
                ShowPleaseReview();
            else if (_navigateToLevelSolvedScreen)
                NavigateToSolved();
            }

        /// <summary>
        /// Moves the button to wherever the current animation step left CrossCurrentPosition.
        /// </summary>
        private void RefreshCrossButtonPosition()
            {
            RefreshCrossButtonPosition(CrossCurrentPosition);
            }

        /// <summary>
        /// Keeps the button's size and moves only its top-left; coordinates are truncated, so
        /// (12.7, 30.2) becomes (12, 30).
        /// </summary>
        private void RefreshCrossButtonPosition(Vector2 position)
            {
            Rectangle currRect = _uiTree.CrossButton.GetDrawingRect();

            _uiTree.CrossButton.SetDrawingRect(new Rectangle((int) position.X, (int) position.Y, currRect.Width,
                currRect.Height));
            }

        /// <summary>
        /// Sends the cross button home over 200 ms; a call while parking is already running is
        /// ignored so the motion is not restarted.
        /// </summary>
        public void StartCrossParkingAnimation()
            {
            if (IsCrossParkingAnimationPlaying)
                return;

            RefreshCrossButtonPosition();

            _uiTree.CrossButton.Disabled = false;

            IsCrossAnimationPlaying = true;
            IsCrossPickingAnimationPlaying = false;
            IsCrossParkingAnimationPlaying = true;

            // The callback only stores the position; Update applies it to the button each frame.
            _crossMoveAnimation = new MoveAnimation(CrossCurrentPosition, _crossParkingPosition,
                TimeSpan.FromMilliseconds(200), pos =>
                {
                    CrossCurrentPosition = pos;
                });
            }

        /// <summary>
        /// Snaps the button home, then moves it out to CrossCurrentPosition over 50 ms.
        /// </summary>
        public void StartCrossPickingAnimation()
            {
            if (IsCrossPickingAnimationPlaying)
                return;

            RefreshCrossButtonPosition(_crossParkingPosition);

            IsCrossAnimationPlaying = true;
            IsCrossPickingAnimationPlaying = true;
            IsCrossParkingAnimationPlaying = false;

            // The target is copied first because the animation's callback overwrites
            // CrossCurrentPosition on every step.
            Vector2 endPosition = CrossCurrentPosition;

            _crossMoveAnimation = new MoveAnimation(_crossParkingPosition, endPosition,
                TimeSpan.FromMilliseconds(50), pos =>
                {
                    CrossCurrentPosition = pos;
                });
            }
        #endregion

        public override void Draw(GameTime gameTime)
            {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Everything is drawn in one batch using the screen scale matrix, so later draws land
            // on top of earlier ones.
            ScreenManager.SpriteBatch.BeginP(transformation:ScreenManager.ScaleMatrix);

            #region Background
            spriteBatch.Draw(_resources.BoardBg, new Vector2(0, 0), Color.White);//подложка игрового поля

            spriteBatch.Draw(_background, _backgroundPlacement, Singletons.Design.BackgroundPrimary);
            #endregion

            
            spriteBatch.Draw(_crossButtonBack, _crossButtonBackPlacement);

            _uiTree.RootVisual.Draw(spriteBatch);

            // The handler draws after the grid so that selection overlays appear above the cells.
            _handlerRoot.Draw(spriteBatch);

            // Called inside the open batch, so whatever the base class draws shares the same scale
            // matrix.
            base.Draw(gameTime);

            ScreenManager.SpriteBatch.End();
            }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
            {
            // Runs only after PuzzleColorsAnimation has set the flag; each reveal starts on its
            // first frame here using the current game time.
            if (_colorAnimationInProcess)
                for (var i = 0; i < _gameLevelInfo.Field.SizeX; i++)
                for (var j = 0; j < _gameLevelInfo.Field.SizeY; j++)
                    {
                    if (_puzzleColorsAnimation[i,j] != null)
                        {
                        _colorAnimationInProcess = false;
                        if (!_puzzleColorsAnimation[i, j].Started)
                            _puzzleColorsAnimation[i, j].Start(gameTime);
                        if (!_puzzleColorsAnimation[i, j].Done)
                            {
                            _puzzleColorsAnimation[i, j].Update(gameTime);

                            if (!_puzzleColorsAnimation[i, j].Done)
                                {
                                // Tints the cell with the colour the animation has just reported
                                // through _nextColor.
                                _uiTree.RootVisual.PicrossGridElement.SetTintColor(i,j, _nextColor);

                                _colorAnimationInProcess = true;
                                }
                            else
                                {
                                // A finished cell is cleared so later frames skip it.
                                _puzzleColorsAnimation[i, j] = null;
                                }
                            }
                        }
                    }

            if (IsCrossAnimationPlaying)
                {
                // Started lazily so the animation measures time from the first frame it is seen.
                if (!_crossMoveAnimation.Started)
                    _crossMoveAnimation.Start(gameTime);
                if (!_crossMoveAnimation.Done)
                    {
                    _crossMoveAnimation.Update(gameTime);

                    if (!_crossMoveAnimation.Done)
                        {
                        RefreshCrossButtonPosition();
                        }
                    else
                        {
                        // Clearing all three flags and dropping the animation lets the next
                        // StartCross call begin a new move.
                        IsCrossAnimationPlaying = IsCrossPickingAnimationPlaying = IsCrossParkingAnimationPlaying =
                            false;
                        _crossMoveAnimation = null;
                        }
                    }
                }

            #region Handlers

            TimeSpan total = gameTime.TotalGameTime;
            TimeSpan delta = gameTime.ElapsedGameTime;

            // All three handlers get the same total and elapsed time for this frame.
            _ctx.ButtonsHandler.Update(total, delta);
            _ctx.CellAnimationHandler.Update(total, delta);
            _handlerRoot.Update(total, delta);
            #endregion

            // Cell and hint visuals are re-read from the field every frame, so a board change
            // shows up on the next Update.
            PicrossGridElementBuilder.UpdateCellAndHintStatesFromField(_uiTree.RootVisual.PicrossGridElement, _ctx.GameField);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            }

        public override void HandleInput()
            {
            InputManager input = ScreenManager.InputManager;

            if (_levelSolved)
                {
                // Example: solved at t, no taps, so navigation happens on the first HandleInput at
                // t+1500 ms or later; a tap before that moves on at once.
                if ((input.Count > 0 || DateTime.Now.Subtract(_levelSolvedDelayStart).TotalMilliseconds >= _levelSolvedDelay) && !_skip)
                    {
                    _skip = true;
                    NavigateToSolved();
                    }

                // Returning here keeps moves from reaching the board once the level is solved.
                return;
                }

            _userInput.Update(_handlerRoot, input);

            // An unhandled hardware back press saves first, since base.HandleInput may act on it
            // afterwards.
            if (input.BackPressed && !input.BackHandled)
                {
                SaveProgress();
                }

            base.HandleInput();
            }

        #region IGameSceneHelper
        /// <summary>
        /// Saving before exit keeps the board and undo history for the next visit.
        /// </summary>
        protected override void BackButtonOnOnTap()
            {
            SaveProgress();
            ExitScreen();
            }

        public void ExitScreen()
            {
            ExitScreen(false, false);

            // Reports time on the level in milliseconds since LoadContent set openTime.
            Singletons.Analytics.LogStopTimedEvent(_analitycsEvent, Convert.ToInt64(DateTime.Now.Subtract(openTime).TotalMilliseconds), _levelId, "");
            Singletons.Analytics.LogEvent(String.Format("Puzzle exit {0}", _levelId));
            }

        public void NavigateToSolved()
            {
            // if user denied - do not show again
            if (!Singletons.IsolatedStorage.ReviewRequestBeenDismissed)
                {
                // Counts Solved rows across every level, so the current level counts only if its
                // saved progress is already Solved.
                _solvedLevelsCount = Singletons.UserProgressRepository.All().Count(q => q.LevelProgress == LevelProgress.Solved);

                // The rating prompt appears only at exactly 10, 25 and 40 solved puzzles.
                if (_solvedLevelsCount == 10 || _solvedLevelsCount == 25 || _solvedLevelsCount == 40)
                    {
                    ShowPleaseReview();
                    return;
                    }
                }

            // Reached when the rating prompt is off or the count misses a threshold.
            AddScreen(new LevelSolvedScreen(_levelId, LevelSolvedScreen.LevelSolvedScreenMode.GoToNext));
            }

        /// <summary>
        /// The rating dialog replaces the solved screen; every button ends in hidePleaseReview,
        /// which still leads to LevelSolvedScreen.
        /// </summary>
        private void ShowPleaseReview()
            {
            // Set first so a tombstone taken while the dialog is open reopens it.
            _pleaseReviewOpened = true;
            var title = new TextInfo(_textModalDialogScreenMap["dialog_rate_text"],
                Singletons.Strings.PleaseRateDialogText,
                FontPtSansRegular31,
                Singletons.Design.FontPrimary,
                _textModalDialogScreenMap["dialog_rate_text"].Size.X).
                SplitTextByWidth();

            var headerTextInfo = new TextInfo(_textModalDialogScreenMap["dialog_rate_header"],
                Singletons.Strings.PleaseRateDialogHeader,
                FontPtSansBold42,
                Singletons.Design.FontPrimary,
                0,
                true);

            var dialogPleaseRate = new TextModalDialog(title, headerTextInfo,
                DialogSize.Big);

            var primaryBgTexture = LoadTexture(Singletons.ResourcesStrings.SharedTextures.ButtonPrimary);
            var secondaryBgTexture = LoadTexture(Singletons.ResourcesStrings.SharedTextures.ButtonSecondary);

            // Clears the flag, deactivates the dialog and swaps it for the solved screen in one
            // step.
            Action hidePleaseReview = async () =>
                {
                    _pleaseReviewOpened = false;
                    dialogPleaseRate.OnScreenDeactivate();
                    ScreenManager.ReplaceScreen(dialogPleaseRate, new LevelSolvedScreen(_levelId, LevelSolvedScreen.LevelSolvedScreenMode.GoToNext));
                };

            var rateNowButton = new TextureButton(primaryBgTexture, ButtonBacklight,
                _textModalDialogScreenMap["dialog_rate_btn_now"].Position,
                _textModalDialogScreenMap["dialog_rate_btn_now"].Size, ScreenManager.SpriteBatch);

            rateNowButton.OnTap += () =>
                {
                    // Any rating choice but Later stops all future prompts.
                    Singletons.IsolatedStorage.ReviewRequestBeenDismissed = true;
                    hidePleaseReview();
                    _navigateToLevelSolvedScreen = true;
                    new RateApp();
                };

            var rateNowButtonText =
                new TextInfo(_textModalDialogScreenMap["dialog_rate_btn_now_text"],
                    Singletons.Strings.PleaseRateDialogRateNow, FontPtSansRegular31, Color.White,
                    drawCentred: true);

            dialogPleaseRate.AddTextureButtonWithText(rateNowButton, rateNowButtonText);

            var noButton = new TextureButton(secondaryBgTexture, ButtonBacklight,
                _textModalDialogScreenMap["dialog_rate_btn_no"].Position,
                _textModalDialogScreenMap["dialog_rate_btn_no"].Size, ScreenManager.SpriteBatch);

            noButton.OnTap += () =>
                {
                    Singletons.IsolatedStorage.ReviewRequestBeenDismissed = true;
                    hidePleaseReview();
                };

            var noButtonText =
                new TextInfo(_textModalDialogScreenMap["dialog_rate_btn_no_text"],
                    Singletons.Strings.PleaseRateDialogNotRate, FontPtSansRegular31, Color.White, drawCentred: true);

            dialogPleaseRate.AddTextureButtonWithText(noButton, noButtonText);

            var laterButton = new TextureButton(secondaryBgTexture, ButtonBacklight,
                _textModalDialogScreenMap["dialog_rate_btn_later"].Position,
                _textModalDialogScreenMap["dialog_rate_btn_later"].Size, ScreenManager.SpriteBatch);

            laterButton.OnTap += () =>
                {
                    // don't ask again if user ignored the request at all three levels (10, 25, 40)
                    if (_solvedLevelsCount == 40)
                        Singletons.IsolatedStorage.ReviewRequestBeenDismissed = true;
                    
                    hidePleaseReview();
                };

            var laterButtonText =
                new TextInfo(_textModalDialogScreenMap["dialog_rate_btn_later_text"],
                    Singletons.Strings.PleaseRateDialogLater, FontPtSansRegular31, Color.White, drawCentred: true);

            dialogPleaseRate.AddTextureButtonWithText(laterButton, laterButtonText);

            AddScreen(dialogPleaseRate);
            }

        /// <summary>
        /// Writes both the level's status and its board with the undo history, so LoadContent can
        /// restore play exactly.
        /// </summary>
        private void SaveProgress()
            {
            var progressStorage = Singletons.UserProgressRepository;
            var levelInfo = progressStorage.GetById(_ctx.LevelId);

            // A level is Solved or Started here, never Void, so saving also stops the tutorial
            // from showing again.
            if (_ctx.GameField.Solved)
                {
                levelInfo.LevelProgress = LevelProgress.Solved;
                }
            else
                {
                levelInfo.LevelProgress = LevelProgress.Started;
                }

            progressStorage.Save(levelInfo);

            var gameProgressStorage = Singletons.UserGameProgressRepository;
            var gameLevelInfo = gameProgressStorage.GetById(_ctx.LevelId);
            gameLevelInfo.State = _ctx.GameField.UserField;
            gameLevelInfo.UndoQueue = _ctx.UndoQueue.GetMemento();
            Singletons.UserGameProgressRepository.Save(gameLevelInfo);
            }

        /// <summary>
        /// The flag is set first so input is blocked, then progress is saved before the reveal and
        /// the delay clock start.
        /// </summary>
        public void OnLevelSolved()
            {
            _levelSolved = true;
            SaveProgress();
            Singletons.Analytics.LogLevelSolved(_levelId);

            PuzzleColorsAnimation();
            _levelSolvedDelayStart = DateTime.Now;
            }

        /// <summary>
        /// Builds reveal animations only for filled pixels, each fading from opaque black to the
        /// pixel's colour; unfilled cells keep their tint.
        /// </summary>
        private void PuzzleColorsAnimation()
            {
            GameLevelImage.Pixel[,] pixels = _gameLevelInfo.GetPixels();
            // Sized from the field, so the pixel array must cover at least SizeX by SizeY.
            _puzzleColorsAnimation = new ColorAnimation[_gameLevelInfo.Field.SizeX, _gameLevelInfo.Field.SizeY];

            for (var i = 0; i < _gameLevelInfo.Field.SizeX; i++)
            for (var j = 0; j < _gameLevelInfo.Field.SizeY; j++)
                {
                if (pixels[i, j].IsFilled)
                    _puzzleColorsAnimation[i, j] = new ColorAnimation(new Color(0, 0, 0, 255), pixels[i, j].Color,
                        TimeSpan.FromMilliseconds(_colorAnimationDuaration), c => _nextColor = c);
                }
            _colorAnimationInProcess = true;
            }
        #endregion

        #region Input state change handlers
        /// <summary>
        /// Swapping the NextHandler is how the screen changes what taps on the grid do.
        /// </summary>
        private void ChangeInputState(SelectionHandler state)
            {
            _ctx.ButtonsHandler.NextHandler = state;
            }

        /// <summary>
        /// The first tap during a selection only cancels it and returns to start selection; only in
        /// the start state does a tap undo a move.
        /// </summary>
        private void OnUndoClick()
            {
            if (_ctx.ButtonsHandler.NextHandler is CellStartSelectionInputHandler)
                _ctx.UndoQueue.UndoLast();
            else
                {
                ((SelectionHandler)_ctx.ButtonsHandler.NextHandler).Reset();
                ChangeInputState(_inputHandlerFactory.CreateStartSelection());
                }
            }
        #endregion

        #region IThombstonable
        /// <summary>
        /// The keys stored here must match those read in Resurrect.
        /// </summary>
        public void Thombstone(IScreenMemento m)
            {
            // need to save level progress
            SaveProgress();

            m.Store("levelid", _levelId);
            m.Store("pleaseReviewOpened", _pleaseReviewOpened);
            m.Store("navigateToLevelSolvedScreen", _navigateToLevelSolvedScreen);
            }

        /// <summary>
        /// Returns a new screen rather than filling this one, so LoadContent reloads everything
        /// from the repositories.
        /// </summary>
        public PlayScreen Resurrect(IScreenMemento m)
            {
            var levelId = m.Read<string>("levelid");
            var pleaseReviewOpened = m.Read<bool>("pleaseReviewOpened");
            var navigateToLevelSolvedScreen = m.Read<bool>("navigateToLevelSolvedScreen");

            return new PlayScreen(levelId, pleaseReviewOpened, navigateToLevelSolvedScreen);
            }
        #endregion
        }
    }
