/*
 * Runs a scripted, non-interactive tutorial inside a large modal dialog. LoadContent builds the
 * layout maps, loads textures and grid resources, picks one of four script coroutines by the
 * level's animation script name and starts it without awaiting. Each script drives a
 * PicrossGridElement, a header, text lines and an animated hand, crosshair and action picker;
 * their positions are nullable fields that Draw renders only when set. Animations go through one
 * AnimationQueue advanced in Update, and the helpers check a shared cancelation token so a
 * right-button tap cuts a demo short. Taps complete queued waiters, and a tap with no waiter
 * pending closes the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGameWidgets;
using MonoGameWidgets.Animation;
using MonoGameWidgets.Utils;
using MonoGameWidgets.Widgets;
using Picross.Libwp8.Resources.LevelIO.Readonly;
using Picross.Libwp8.Services;
using static Picross.Libwp8.Services.Singletons;
using Picross.Screens.Base;
using Picross.Screens.ScreenMaps;
using PicrossLib;
using static PicrossLib.GameField;
using PicrossLib.UiFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Picross.Screens
{
    public class TutorialScreen : ModalDialog
    {
        /// <summary>
        /// Length in milliseconds of a cell's color fade; PickAction also waits this long after its
        /// click.
        /// </summary>
        const int _colorAnimationDuaration = 500;
        readonly AnimationQueue _animationQueue = new AnimationQueue();
        /// <summary>
        /// Pivot in hand texture pixels: Draw places and scales the hand around this point, so
        /// _handPosition is where that point lands.
        /// </summary>
        readonly Vector2 _handOrigin = new Vector2(33, 11);
        /// <summary>
        /// Shared by all script helpers. Firing it on a tap makes CancelableDelay end early, makes
        /// the helpers skip their work and makes LoopUntilClick stop. ResetCancelationToken rearms
        /// it.
        /// </summary>
        readonly CancelationToken _cancelationToken = new CancelationToken();
        readonly string _levelId;

        Vector2 _actionPickerOrigin;
        /// <summary>
        /// Nullable overlay positions: null hides that element in Draw.
        /// </summary>
        Vector2? _actionPickerPosition;
        Vector2? _crosshairPosition;
        /// <summary>
        /// Crosshair that follows the hand during MoveHandWithCrosshairAndSeleciton, drawn
        /// separately from the static one above.
        /// </summary>
        Vector2? _crosshairMovePosition;
        Texture2D _actionPickerTexture;
        Vector2? _handPosition;
        Vector2 _handSize;
        Vector2 _defaultHandScale;
        Texture2D _handTexture;
        PicrossGridElement _picrossGrid;
        GameResources _resources;
        /// <summary>
        /// Chosen by LoadTutorialScript and started at the end of LoadContent.
        /// </summary>
        Func<Task> _scriptMethod;
        /// <summary>
        /// Multiplier on _defaultHandScale that HandClick animates between 1 and 1.1.
        /// </summary>
        float _handScale = 1f;
        Texture2D _crosshairTexture;
        Vector2 _crosshairOrigin;
        Texture2D _rightButtonIcon;
        TextureButton _rightButton;
        /// <summary>
        /// Pending right-button waiters, completed oldest first by OnTapRightButton; while it is
        /// empty a tap exits the screen.
        /// </summary>
        Queue<TaskCompletionSource<object>> _rightButtonQueue = new Queue<TaskCompletionSource<object>>();
        Vector2 _gamePadScale;
        ElementPlacementInfo _textPosition;
        ElementPlacementInfo _fullScreenTextPosition;
        ElementPlacementInfo _headerPosition;
        List<TextInfo> _text = new List<TextInfo>();
        /// <summary>
        /// Cells passed by the hand during the current MoveHandWithSelection; SelectionRectangle
        /// grows the selection to their bounding box.
        /// </summary>
        List<Point> _touchedCells = new List<Point>();
        TextInfo? _header;
        ScreenMap _viewMap;
        /// <summary>
        /// Turned on by PuzzleColorsAnimation; Update runs the fade pass only while it is set.
        /// </summary>
        bool _colorAnimationInProcess = false;
        GameLevelInfoViewModel _gameLevelInfo;
        /// <summary>
        /// Per-cell fades indexed [x, y]; null for unfilled cells and for fades that have finished.
        /// </summary>
        ColorAnimation[,] _puzzleColorsAnimation;
        /// <summary>
        /// Latest value from a ColorAnimation callback, applied to that same cell right after its
        /// Update.
        /// </summary>
        Color _nextColor;
        Texture2D _rightButtonArrowIcon;
        SpriteBatch _sb;
        Vector2 _crosshairScale;

        public TutorialScreen(string levelId)
            : base(DialogSize.Big)
        {
            _levelId = levelId;
        }

        /// <summary>
        /// Queues a waiter that the next right-button tap completes; that tap also fires the shared
        /// cancelation token.
        /// </summary>
        public Task WaitForRightButtonClick()
        {
            var taskSource = new TaskCompletionSource<object>();
            _rightButtonQueue.Enqueue(taskSource);
            return taskSource.Task;
        }

        /// <summary>
        /// Queues a waiter like WaitForRightButtonClick but exposes it as a CancellationToken: the
        /// continuation cancels the source once the waiter's task finishes, which a tap causes
        /// through SetResult.
        /// </summary>
        public CancellationToken CancelOnRightButtonClick()
        {
            var cts = new CancellationTokenSource();
            var taskSource = new TaskCompletionSource<object>();
            _rightButtonQueue.Enqueue(taskSource);
            taskSource.Task.ContinueWith(q =>
            {
                cts.Cancel();
            });

            return cts.Token;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void LoadContent()
        {
            base.LoadContent();
            var viewport = ScreenManager.GraphicsDevice.Viewport;
            // Named placement boxes for this screen; each key gives a Position and a Size.
            _viewMap = new TutorialScreenMap(new Vector2(viewport.Width, viewport.Height)).Build();
            // Only the gamepad's target size is kept, to scale the action picker texture.
            var gamePad = new GamePadMap(new Vector2(ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height)).Build()["gamepad"].Size;
            var crossPosition = _viewMap["btn_cross"];
            _handTexture = LoadTexture(ResourcesStrings.TutorialScreenTextures.Hand);
            _actionPickerTexture = LoadTexture(ResourcesStrings.PlayScreenTextures.Gamepad);
            _crosshairTexture = LoadTexture(ResourcesStrings.PlayScreenTextures.Crosshair);
            // Stretches the crosshair texture to the btn_cross box; with the origin at its center,
            // crosshair positions refer to its middle.
            _crosshairScale = crossPosition.Size / _crosshairTexture.Size();
            _crosshairOrigin = _crosshairTexture.Size() / 2;
            _gamePadScale = gamePad / _actionPickerTexture.Size();
            // Half of the scaled picker size; PickAction offsets both the picker and the hand by
            // fractions of this.
            _actionPickerOrigin = _actionPickerTexture.Size() * _gamePadScale * 0.5f;
            var playScreenMap = new PlayScreenMap(new Vector2(viewport.Width, viewport.Height)).Build();
            // The grid resources are built from the play screen's counter boxes.
            _resources = GameResources.Load(LoadGameResources(playScreenMap["counter_bg"],
                                                              playScreenMap["counter_text_offset"],
                                                              playScreenMap["counter_offset"]));

            // Has to run before _scriptMethod is called at the end of this method.
            LoadTutorialScript(LevelsRepository.ById(_levelId).AnimationScriptName);
            _headerPosition = _viewMap["header"];
            _textPosition = _viewMap["text"];
            _fullScreenTextPosition = _viewMap["text_full_screen"];
            _sb = ScreenManager.SpriteBatch;
            InputManager = ScreenManager.InputManager;
            _rightButtonIcon = LoadTexture(ResourcesStrings.SharedTextures.PopupOk);
            _rightButtonArrowIcon = LoadTexture(ResourcesStrings.SharedTextures.PopupArrow);
            // Scripts start with the arrow icon and switch to the check icon for their last step.
            SetRightButtonToArrow();
            _handSize = _viewMap["hand"].Size;
            // Fits the hand texture into the hand box; Draw multiplies this by _handScale.
            _defaultHandScale = _handSize / _handTexture.Size();
            // Started without awaiting: the script runs on after each awaited delay or animation
            // while Update and Draw keep going, and it closes the screen when it ends.
            _scriptMethod();
        }


        /// <summary>
        /// Builds a new button with the check icon and wires the tap handler to it; only the newest
        /// instance is updated, drawn and handled.
        /// </summary>
        void SetRightButtonToCheck()
        {
            _rightButton = new TextureButton(_rightButtonIcon, ButtonBacklight, _viewMap["right_button"].Position, _viewMap["right_button"].Size, _sb);
            _rightButton.OnTap += OnTapRightButton;
        }
        void SetRightButtonToArrow()
        {
            _rightButton = new TextureButton(_rightButtonArrowIcon, ButtonBacklight, _viewMap["right_button"].Position, _viewMap["right_button"].Size, _sb);
            _rightButton.OnTap += OnTapRightButton;
        }

        void SetHeader(string text)
        {
            _header = new TextInfo(_headerPosition, text, FontPtSansBold42, Design.FontPrimary, 0);
        }

        void SetText(string text, bool centered = false)
        {
            _text.Clear();
            var placement = _picrossGrid != null ? _textPosition : _fullScreenTextPosition;
            var textStep = new Vector2(0, 32);
            var lines = text.Split('\n');
            if (centered)
            {
                placement.Position.Y -= textStep.Y * lines.Count() / 2;
            }
            foreach (var line in lines)
            {
                _text.Add(new TextInfo(placement, line, FontPtSansRegular28, ColorPrimary, 0));
                placement.Position += textStep;
            }
        }

        /// <summary>
        /// x is the width and y the height, passed to the grid constructor as y then x; name picks
        /// the placement box. Any previous grid is replaced.
        /// </summary>
        void CreateGrid(int x, int y, string name = "grid")
        {
            var position = _viewMap[name];
            _picrossGrid = new PicrossGridElement(_resources, position.Size, position.Position, y, x);
        }

        void HideGrid()
        {
            // With the grid null, Update and Draw skip it and SetText uses the full-screen box.
            _picrossGrid = null;
        }

        /// <summary>
        /// With a waiter queued, the token is fired first so running loops and delays see it, then
        /// the oldest waiter is completed; with none queued the tap closes the dialog.
        /// </summary>
        void OnTapRightButton()
        {
            if (_rightButtonQueue.Any())
            {
                _cancelationToken.Fire();
                _rightButtonQueue.Dequeue().SetResult(new object());
            }
            else
            {
                ExitScreen(false, false);
            }
        }

        public override void HandleInput()
        {
            base.HandleInput();
            _rightButton.HandleInput(InputManager);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The animation queue, the button and the grid advance only while the screen is
            // active, and ActivityDetected is set on every active frame.
            if (ScreenState == ScreenState.Active)
            {
                _animationQueue.Update(gameTime);
                _rightButton.Update(gameTime);
                ScreenManager.ActivityDetected = true;
                if (_picrossGrid != null)
                {
                    _picrossGrid.Update(gameTime);
                }
            }

            // Each non-null fade is started on first sight and then updated; while it runs, its
            // callback sets _nextColor and that color tints the cell, and a finished fade is
            // nulled. Seeing any non-null fade clears the flag, and only a fade still running
            // after this frame's update sets it again.
            if (_colorAnimationInProcess)
            {
                for (int x = 0; x < _gameLevelInfo.Field.SizeX; x++)
                {
                    for (int y = 0; y < _gameLevelInfo.Field.SizeY; y++)
                    {
                        if (_puzzleColorsAnimation[x, y] != null)
                        {
                            _colorAnimationInProcess = false;
                            if (!_puzzleColorsAnimation[x, y].Started)
                            {
                                _puzzleColorsAnimation[x, y].Start(gameTime);
                            }
                            if (!_puzzleColorsAnimation[x, y].Done)
                            {
                                _puzzleColorsAnimation[x, y].Update(gameTime);
                                if (!_puzzleColorsAnimation[x, y].Done)
                                {
                                    _picrossGrid.SetTintColor(x, y, _nextColor);
                                    _colorAnimationInProcess = true;
                                }
                                else
                                {
                                    _puzzleColorsAnimation[x, y] = null;
                                }
                            }
                        }
                    }
                }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            // Layers, bottom to top: dialog background, grid, action picker, both crosshairs,
            // hand, right button, header and text, all in one SpriteBatch pass under the screen
            // scale matrix.
            var sb = ScreenManager.SpriteBatch;
            sb.BeginP(transformMatrix: ScreenManager.ScaleMatrix);
            DrawDialogBackground(sb);
            if (_picrossGrid != null)
            {
                _picrossGrid.Draw(sb, DrawColorAlphaCoef);
            }
            if (_actionPickerPosition.HasValue)
            {
                sb.Draw(_actionPickerTexture, _actionPickerPosition, null, null, _actionPickerOrigin, 0f, _gamePadScale, DrawColorWhite);
            }
            if (_crosshairPosition.HasValue)
            {
                sb.Draw(_crosshairTexture, _crosshairPosition, null, null, _crosshairOrigin, 0, _crosshairScale, DrawColorWhite);
            }

            if (_crosshairMovePosition.HasValue)
            {
                sb.Draw(_crosshairTexture, _crosshairMovePosition, null, null, _crosshairOrigin, 0, _crosshairScale, DrawColorWhite);
            }
            if (_handPosition.HasValue)
            {
                // Combines the box-fit scale with the click pulse in _handScale.
                sb.Draw(_handTexture, _handPosition, null, null, _handOrigin, 0, _defaultHandScale * new Vector2(_handScale), DrawColorWhite);
            }
            _rightButton.Draw(gameTime, DrawColorWhite);
            if (_header.HasValue)
            {
                sb.DrawStringCentered(_header.Value.Font, _header.Value.Text, _header.Value.Placement, _header.Value.Color * DrawColorAlphaCoef);
            }
            foreach (var line in _text)
            {
                sb.DrawStringCentered(line.Font, line.Text, line.Placement, line.Color * DrawColorAlphaCoef);
            }
            base.Draw(gameTime);
            sb.End();
        }

        /// <summary>
        /// Pulses the hand to 1.1 over 0.3 s and back to 1 over 0.1 s. Each step is awaited, so the
        /// second one starts from whatever value the first one left.
        /// </summary>
        async Task HandClick()
        {
            if (_cancelationToken.Fired)
                return;
            await _animationQueue.EnqueueWithTask(Animation.Value(_cancelationToken, _handScale, 1.1f, TimeSpan.FromSeconds(0.3), v => _handScale = v));
            await _animationQueue.EnqueueWithTask(Animation.Value(_cancelationToken, _handScale, 1f, TimeSpan.FromSeconds(0.1), v => _handScale = v));
        }
        /// <summary>
        /// Clears _touchedCells so the selection starts fresh, then animates from the current hand
        /// position, which must be non-null, growing the selection on each step. A fired token
        /// returns a completed task.
        /// </summary>
        Task MoveHandWithSelection(Vector2 to, float timeSec)
        {
            if (_cancelationToken.Fired)
                return Task.Delay(0);

            _touchedCells = new List<Point>();
            return _animationQueue.EnqueueWithTask(Animation.Move(_cancelationToken, _handPosition.Value, to, TimeSpan.FromSeconds(timeSec), UpdateHandPostionWithSelection));
        }

        /// <summary>
        /// Moves the hand without touching the selection; _handPosition must be set.
        /// </summary>
        Task MoveHand(Vector2 to, float timeSec)
        {
            if (_cancelationToken.Fired)
                return Task.Delay(0);
            return _animationQueue.EnqueueWithTask(Animation.Move(_cancelationToken, _handPosition.Value, to, TimeSpan.FromSeconds(timeSec), v => _handPosition = v));
        }

        /// <summary>
        /// Moves the roaming crosshair together with the hand and highlights only the single cell
        /// under it.
        /// </summary>
        Task MoveHandWithCrosshairAndSeleciton(Vector2 to, float timeSec)
        {
            if (_cancelationToken.Fired)
                return Task.Delay(0);

            return _animationQueue.EnqueueWithTask(Animation.Move(_cancelationToken, _handPosition.Value, to, TimeSpan.FromSeconds(timeSec), UpdateCrossPostionWithSelection));
        }

        /// <summary>
        /// Builds a black-to-pixel-color fade for each filled pixel of the level read by _levelId,
        /// then turns on the fade pass in Update.
        /// </summary>
        void PuzzleColorsAnimation(string levelId)
        {
            _gameLevelInfo = LevelsRepository.ById(_levelId);
            var pixels = _gameLevelInfo.GetPixels();
            _puzzleColorsAnimation = new ColorAnimation[_gameLevelInfo.Field.SizeX, _gameLevelInfo.Field.SizeY];
            for (var x = 0; x < _gameLevelInfo.Field.SizeX; x++)
            {
                for (var y = 0; y < _gameLevelInfo.Field.SizeY; y++)
                {
                    if (pixels[x, y].IsFilled)
                    {
                        _puzzleColorsAnimation[x, y] = new ColorAnimation(
                            new Microsoft.Xna.Framework.Color(0, 0, 0, 255),
                            pixels[x, y].Color,
                            TimeSpan.FromMilliseconds(_colorAnimationDuaration),
                            c =>
                            {
                                _nextColor = c;
                            });
                    }
                }
            }
            _colorAnimationInProcess = true;
        }
        void ShowHand(Vector2 position)
        {
            if (_cancelationToken.Fired)
                return;
            _handPosition = position;
        }

        /// <summary>
        /// Center of the cell's bounds, used as the target for the hand, the picker and the
        /// crosshair.
        /// </summary>
        Vector2 GetCellPosition(int x, int y)
        {
            var bounds = _picrossGrid.GetCellBounds(x, y);
            return bounds.GetCenter();
        }

        void HideHand()
        {
            _handPosition = null;
        }

        /// <summary>
        /// Clears the selection and every cell state, hides the picker and both crosshairs, and
        /// leaves the hand non-null at (0, 0).
        /// </summary>
        void Reset()
        {
            _picrossGrid.ResetSelection();
            _picrossGrid.SetCellState(CellState.None);
            _actionPickerPosition = _crosshairMovePosition = _crosshairPosition = null;
            _handPosition = new Vector2(0, 0);
        }


        /// <summary>
        /// Puts the hand below the crosshair by half of the crosshair origin's Y, in unscaled
        /// texture units.
        /// </summary>
        Vector2 CrossHandOffset
        {
            get
            {
                return new Vector2(0f, _crosshairOrigin.Y / 2);
            }
        }
        void UpdateCrossPostionWithSelection(Vector2 position)
        {
            _handPosition = position + CrossHandOffset;
            _crosshairMovePosition = position;
            _picrossGrid.ResetSelection();
            var touchedCell = _picrossGrid.FindTouchedCell(position, acceptNull: true);
            if (touchedCell != null)
            {
                var p = touchedCell.BoardPosition;
                _picrossGrid.SetSelectionRect(new Rectangle(p.X, p.Y, 1, 1));
            }
        }
        /// <summary>
        /// Records the cell under the hand and selects the bounding box of every cell touched since
        /// the move began.
        /// </summary>
        void UpdateHandPostionWithSelection(Vector2 position)
        {
            _handPosition = position;
            var boardPosition = _picrossGrid.FindTouchedCell(position, acceptNull: true).BoardPosition;
            _picrossGrid.SetSelectionRect(SelectionRectangle(boardPosition));
        }
        /// <summary>
        /// Bounding box of _touchedCells in board coordinates, inclusive at both ends: touches at
        /// (3, 7) and (11, 7) give Rectangle(3, 7, 9, 1).
        /// </summary>
        Rectangle SelectionRectangle(Point touchedCell)
        {
            _touchedCells.Add(touchedCell);
            var min = _touchedCells[0];
            var max = _touchedCells[0];
            foreach (var p in _touchedCells)
            {
                if (p.X < min.X)
                {
                    min.X = p.X;
                }
                if (p.Y < min.Y)
                {
                    min.Y = p.Y;
                }
                if (p.X > max.X)
                {
                    max.X = p.X;
                }
                if (p.Y > max.Y)
                {
                    max.Y = p.Y;
                }
            }
            return new Rectangle(min.X, min.Y, Math.Abs(max.X - min.X) + 1, Math.Abs(max.Y - min.Y) + 1);
        }

        /// <summary>
        /// Keeps the jagged shape of hints and sets every entry to Blinking.
        /// </summary>
        GameField.HintState[][] AllHighlighted(int[][] hints)
        {
            return hints.Select(q =>
            {
                return q.Select(v => GameField.HintState.Blinking).ToArray();
            }).ToArray();
        }

        void ClearGrid()
        {
            _picrossGrid.SetCellState(CellState.None);
        }

        /// <summary>
        /// One scripted drag: show the hand on the start cell, pause, click, drag with selection
        /// over delaySec seconds and pick the action at the end cell. It then hides the hand and
        /// the picker, clears the selection and paints the rectangle. After a cancellation the
        /// later helpers skip their work, but the final paint still runs.
        /// </summary>
        async Task PerformSelect(int startX, int startY, int endX, int endY, CellState cellState, float delaySec = 1.8f)
        {
            if (_cancelationToken.Fired)
                return;
            ShowHand(GetCellPosition(startX, startY));
            await CancelableDelay(200);
            await HandClick();
            await MoveHandWithSelection(GetCellPosition(endX, endY), delaySec);
            await PickAction(endX, endY, cellState);
            HideHand();
            _actionPickerPosition = null;
            _picrossGrid.ResetSelection();
            PaintGrid(startX, startY, endX, endY, cellState);
        }

        /// <summary>
        /// Corners may come in either order and both ranges are inclusive, so (4, 0) to (2, 0)
        /// paints x = 2..4 on row 0; each painted cell also gets the painted tint.
        /// </summary>
        void PaintGrid(int startX, int startY, int endX, int endY, CellState cellState)
        {
            for (var x = Math.Min(startX, endX); x <= Math.Max(startX, endX); x++)
            {
                for (var y = Math.Min(startY, endY); y <= Math.Max(startY, endY); y++)
                {
                    _picrossGrid.SetCellState(x, y, cellState);
                    _picrossGrid.SetTintColor(x, y, Design.CellPainted);
                }
            }
        }

        /// <summary>
        /// Waits in 50 ms steps and checks the token between steps, so a tap ends it within about
        /// one step. 200 takes four steps, and a delay that is not a multiple of 50 rounds up: 75
        /// waits two steps.
        /// </summary>
        async Task CancelableDelay(int delay)
        {
            var timeStep = 50;
            var time = 0;
            while (!_cancelationToken.Fired && time < delay)
            {
                await Task.Delay(timeStep);
                time += timeStep;
            }
        }

        /// <summary>
        /// Places the picker at the end cell's center minus half of _actionPickerOrigin and waits.
        /// It then moves the hand left for Painted or right for any other state, and up, clicks,
        /// and waits for the fade length. With _actionPickerOrigin (90, 60) the offset is (30, 20),
        /// so Painted aims at the cell center + (-30, -20).
        /// </summary>
        async Task PickAction(int endX, int endY, CellState cellState)
        {
            if (_cancelationToken.Fired)
                return;
            _actionPickerPosition = GetCellPosition(endX, endY) - _actionPickerOrigin / 2;
            await CancelableDelay(300);
            var offset = _actionPickerOrigin / 3f;
            await MoveHand(GetCellPosition(endX, endY) + new Vector2((cellState == CellState.Painted ? -1 : 1) * offset.X, -offset.Y), 1);
            await HandClick();
            await CancelableDelay(_colorAnimationDuaration);
        }

        /// <summary>
        /// Maps a script name to one of the four demo coroutines; any other name leaves
        /// _scriptMethod unchanged.
        /// </summary>
        void LoadTutorialScript(string scriptId)
        {
            switch (scriptId)
            {
                case "tutorial1":
                    _scriptMethod = DemoScript1Task;
                    break;
                case "tutorial2":
                    _scriptMethod = DemoScript2Task;
                    break;
                case "tutorial3":
                    _scriptMethod = DemoScript3Task;
                    break;
                case "tutorial4":
                    _scriptMethod = DemoScript4Task;
                    break;
            }
        }

        /// <summary>
        /// Fifteen empty hint lists for the 15 by 15 grid in the fourth script.
        /// </summary>
        int[][] Hints15Empty()
        {
            return Enumerable.Range(0, 15).Select(q => new int[0]).ToArray();
        }
        /// <summary>
        /// Script 1 shows a solved 5 by 5 picture with its hints, then blinks every hint over a
        /// cleared grid, then repeats a demo of painting a full five-cell row until the check
        /// button is tapped. Each of the two plain waits uses up one tap.
        /// </summary>
        async Task DemoScript1Task()
        {
            SetHeader(Strings.Tutorial1Header);
            CreateGrid(5, 5);
            _picrossGrid.SetColHints(PlaneColHints());
            _picrossGrid.SetRowHints(PlaneRowHints());
            _picrossGrid.UpdateLayout();
            Draw11PlaneOnGrid();
            SetText(Strings.Tutorial1Message1);
            await WaitForRightButtonClick();
            _picrossGrid.SetColHintsStates(AllHighlighted(_picrossGrid.ColHints));
            _picrossGrid.SetRowHintsStates(AllHighlighted(_picrossGrid.RowHints));
            _picrossGrid.UpdateLayout();
            _picrossGrid.StartHintAnimation();
            ClearGrid();
            SetText(Strings.Tutorial1Message2);
            await WaitForRightButtonClick();
            CreateGrid(5, 1, "grid31");
            _picrossGrid.SetColHints(new int[][] { new[] { 1 }, new[] { 1 }, new[] { 1 }, new[] { 1 }, new[] { 1 } });
            _picrossGrid.SetRowHints(new int[][] { new[] { 5 } });
            _picrossGrid.UpdateLayout();
            SetText(Strings.Tutorial1Message3);
            SetRightButtonToCheck();

            // LoopUntilClick rearms the token and queues a waiter, so a tap ends the loop after
            // the current pass instead of closing the dialog; ExitScreen then closes it.
            await LoopUntilClick(async () =>
            {
                Reset();
                await PerformSelect(0, 0, 4, 0, CellState.Painted);
                await CancelableDelay(2000);
            });

            ExitScreen(false, false);
        }

        /// <summary>
        /// Row hints for the picture drawn by Draw11PlaneOnGrid, top to bottom.
        /// </summary>
        static int[][] PlaneRowHints()
        {
            return new[]{
                new[] {1},
                new[] {3},
                new[] {5},
                new[] {1},
                new[] {3}
            };
        }
        static int[][] PlaneColHints()
        {
            return new[]{
                new[] {1},
                new[] {2,1},
                new[] {5},
                new[] {2,1},
                new[] {1}
            };
        }

        /// <summary>
        /// Rearms the token, then repeats action until a tap fires it. The token is checked only
        /// between passes, so the helpers inside must check it themselves to stop early.
        /// </summary>
        async Task LoopUntilClick(Func<Task> action)
        {
            ResetCancelationToken();
            while (!_cancelationToken.Fired)
            {
                await action();
            }
        }
        /// <summary>
        /// Each pair is (row, column), and SetCellState takes the column first, so {0,2} paints x =
        /// 2, y = 0.
        /// </summary>
        void Draw11PlaneOnGrid()
        {
            var highlightedCells = new[,]{
                {0,2},
                {1,1},
                {1,2},                
                {1,3},
                {2,0},
                {2,1},
                {2,2},
                {2,3},
                {2,4},
                {3,2},
                {4,1},
                {4,2},
                {4,3}
            };
            for (var i = 0; i < highlightedCells.GetLength(0); i++)
            {
                _picrossGrid.SetCellState(highlightedCells[i, 1], highlightedCells[i, 0], CellState.Painted);
                _picrossGrid.SetTintColor(highlightedCells[i, 1], highlightedCells[i, 0], Design.CellPainted);
            }
        }

        /// <summary>
        /// Script 2 uses a one-row puzzle with the hint 3 1. The hints blink for up to 2 s, and a
        /// tap only shortens this because LoopUntilClick rearms the token afterwards. Two drags
        /// then paint cells 0..2 and cell 4 in a loop. After a tap, a second loop shows cell 3
        /// marked White in an otherwise painted row.
        /// </summary>
        async Task DemoScript2Task()
        {
            CreateGrid(5, 1, "grid");
            _picrossGrid.SetColHints(new int[][] { new[] { 1 }, new[] { 1 }, new[] { 1 }, new[] { 0 }, new[] { 1 } });
            _picrossGrid.SetRowHints(new int[][] { new[] { 3, 1 } });
            _picrossGrid.SetRowHintsStates(new GameField.HintState[][] { new[] { GameField.HintState.Blinking, GameField.HintState.Blinking } });
            _picrossGrid.StartHintAnimation();
            _picrossGrid.UpdateLayout();
            SetHeader(Strings.Tutorial2Header);
            SetText(Strings.Tutorial2Message1);
            ResetCancelationToken();
            await CancelableDelay(2000);
            _picrossGrid.StopHintAnimation();
            await LoopUntilClick(async () =>
            {
                Reset();
                await PerformSelect(0, 0, 2, 0, CellState.Painted, 0.7f);
                await CancelableDelay(1000);
                await PerformSelect(4, 0, 4, 0, CellState.Painted, 0.1f);
                await CancelableDelay(2000);
            });
            // A new array of two holds the enum's default value for both hints.
            _picrossGrid.SetRowHintsStates(new GameField.HintState[][] { new GameField.HintState[2] });
            SetText(Strings.Tutorial2Message2);
            SetRightButtonToCheck();

            await LoopUntilClick(async () =>
            {
                PaintGrid(0, 0, 4, 0, CellState.Painted);
                PaintGrid(3, 0, 3, 0, CellState.None);
                await PerformSelect(3, 0, 3, 0, CellState.White, 0.7f);
                await CancelableDelay(2000);
            });

            ExitScreen(false, false);
        }

        /// <summary>
        /// Clears the fired flag and any old waiters, then queues one waiter and discards its task,
        /// so the next tap fires the token instead of exiting.
        /// </summary>
        void ResetCancelationToken()
        {
            _cancelationToken.Reset();
            _rightButtonQueue.Clear();
            WaitForRightButtonClick();
        }

        /// <summary>
        /// Script 3 slides a block of three painted cells along row 1 from x = 0 to x = 2, 300 ms
        /// per step, until tapped. It then clears the grid, calls SetHintState with Blinking for
        /// Point(2, 0) once with true and once with false, and idles until the final tap.
        /// </summary>
        async Task DemoScript3Task()
        {
            SetHeader(Strings.Tutorial3Header);
            CreateGrid(5, 5);
            _picrossGrid.SetColHints(PlaneColHints());
            _picrossGrid.SetRowHints(PlaneRowHints());
            _picrossGrid.UpdateLayout();
            SetText(Strings.Tutorial3Message1);
            await LoopUntilClick(async () =>
            {
                // The token is also checked here, so a tap stops the slide in the middle of a
                // pass.
                for (var i = 0; i <= 2 && !_cancelationToken.Fired; i++)
                {
                    PaintGrid(0, 0, 4, 4, CellState.None);
                    PaintGrid(i, 1, i + 2, 1, CellState.Painted);
                    await CancelableDelay(300);
                }
                await CancelableDelay(300);
            });
            PaintGrid(0, 0, 4, 4, CellState.None);
            _picrossGrid.SetHintState(GameField.HintState.Blinking, true, new Point(2, 0));
            _picrossGrid.SetHintState(GameField.HintState.Blinking, false, new Point(2, 0));
            SetText(Strings.Tutorial3Message2);
            SetRightButtonToCheck();

            await LoopUntilClick(() => CancelableDelay(2000));

            ExitScreen(false, false);
        }

        /// <summary>
        /// Script 4 first shows centered intro text in the full-screen box, since there is no grid
        /// yet. After one tap it shows an empty 15 by 15 grid and loops until tapped: the crosshair
        /// is dragged from the position of cell (7, 20) to (3, 7), then the hand drags from (3, 7)
        /// to (11, 7) and picks Painted.
        /// </summary>
        async Task DemoScript4Task()
        {
            SetHeader(Strings.Tutorial4Header);
            SetText(Strings.Tutorial4Message1, true);

            await WaitForRightButtonClick();

            SetText("");
            CreateGrid(15, 15);
            _picrossGrid.SetColHints(Hints15Empty());
            _picrossGrid.SetRowHints(Hints15Empty());
            _picrossGrid.UpdateLayout();
            SetRightButtonToCheck();

            await LoopUntilClick(async () =>
            {
                Reset();
                var start = GetCellPosition(7, 20);
                _crosshairMovePosition = _crosshairPosition = start;
                ShowHand(start);
                _crosshairPosition = null;
                await CancelableDelay(200);
                await HandClick();
                await MoveHandWithCrosshairAndSeleciton(GetCellPosition(3, 7), 1);
                await CancelableDelay(100);
                _crosshairMovePosition = null;
                await CancelableDelay(200);
                await MoveHand(GetCellPosition(3, 7), 0.5f);
                await HandClick();
                // Snaps the hand onto the exact start cell, because the selection drag that
                // follows reads _handPosition as its start.
                _handPosition = GetCellPosition(3, 7);
                await MoveHandWithSelection(GetCellPosition(11, 7), 0.9f);
                await PickAction(11, 7, CellState.Painted);
                _picrossGrid.ResetSelection();
                _actionPickerPosition = null;
                _handPosition = null;
                PaintGrid(3, 7, 11, 7, CellState.Painted);
                await CancelableDelay(2000);
            });

            ExitScreen(false, false);
        }
    }
}
