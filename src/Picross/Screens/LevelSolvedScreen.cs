/*
 * Shows the dialog that follows a solved level: a random congratulation, the level name and
 * optional description, a bordered preview of the level picture, and two buttons. LoadContent
 * takes placements from screen maps built for the viewport, loads the textures and fits the
 * preview to the field's aspect ratio. Draw renders in three sprite batch passes, and Update
 * reloads the level texture after the app is activated again. The mode set at construction decides
 * whether the right button opens the next unsolved level of the pack or restarts this one, and
 * whether the left button and Back also close the first opened play screen. Only the level id and
 * the mode survive tombstoning; everything else is rebuilt by LoadContent.
 */
using Picross.Libwp8.Resources;
using Picross.Libwp8.Resources.LevelIO.Volatile;
using Picross.Libwp8.Services;
namespace Picross.Screens
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using MonoGameWidgets.Utils;
    using MonoGameWidgets.Widgets;
    using PicrossLib.Selection;
    using Picross.Libwp8.Resources.LevelIO.Readonly;
    using static Picross.Libwp8.Services.Singletons;
    using Picross.Screens.Base;
    using Picross.Screens.ScreenMaps;

    public class LevelSolvedScreen : ModalDialog, IThombstonable<LevelSolvedScreen>
    {
        /// <summary>
        /// Set only by the constructor; it chooses the right button icon and the behaviour of both
        /// buttons and of Back.
        /// </summary>
        private LevelSolvedScreenMode _screenMode;
        private readonly string _levelId;
        private GameLevelInfoViewModel _level;
        private SpriteBatch _sb;
        private Texture2D _levelTexture;
        private ElementPlacementInfo _text1Placement;
        private ElementPlacementInfo _levelPreviewPlacement;
        private ElementPlacementInfo _text2Placement;
        /// <summary>
        /// Starts true because LoadContent fetches the texture itself; OnAppActivated clears it so
        /// that Update fetches it again once.
        /// </summary>
        private bool _textureLoaded = true;
        private string _congratText;

        // Popup
        private Texture2D _dialogWindow;
        private ElementPlacementInfo _dialogWindowPlacement;
        private Texture2D _dialogBackground;
        private ElementPlacementInfo _dialogBackgroundPlacement;

        private Texture2D _leftButtonIcon;
        private TextureButton _leftButton;
        private Texture2D _rightButtonIcon;
        private TextureButton _rightButton;
        private Texture2D _border;
        private ElementPlacementInfo _leftBorder;
        private ElementPlacementInfo _rightBorder;
        private ElementPlacementInfo _topBorder;
        private ElementPlacementInfo _bottomBorder;
        private ScreenMap _dialogMap;

        /// <summary>
        /// Leaves _levelId null and _screenMode at GoToNext, the enum's first value; Resurrect
        /// builds its result through the other constructor.
        /// </summary>
        public LevelSolvedScreen()
            : base(DialogSize.Big)
        {
        }

        public LevelSolvedScreen(string levelId, LevelSolvedScreenMode mode)
            : base(DialogSize.Big)
        {
            _levelId = levelId;
            _screenMode = mode;
        }

        public override void OnAppActivated()
        {
            // The texture is not rebuilt here; Update does it on the next frame and then sets the
            // flag back.
            _textureLoaded = false;
            base.OnAppActivated();
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Both buttons draw with this shared batch, so their Draw calls must sit inside a
            // Begin/End pair in Draw.
            _sb = ScreenManager.SpriteBatch;

            var vp = ScreenManager.GraphicsDevice.Viewport;
            // Both maps are sized from the viewport: winScreenMap supplies this screen's
            // placements, and _dialogMap is kept for the restart-or-continue dialog built in
            // rightButtonOnTap.
            var winScreenMap = new LevelSolvedScreenMap(new Vector2(vp.Width, vp.Height)).Build();
            _dialogMap = new ModalDialogMap(new Vector2(vp.Width, vp.Height)).Build();

            _border = LoadTexture(ResourcesStrings.SharedTextures.Square2Px);

            _leftButtonIcon = LoadTexture(ResourcesStrings.SharedTextures.PopupLevels);
            _leftButton = new TextureButton(
                _leftButtonIcon,
                ButtonBacklight,
                winScreenMap["left_button"].Position,
                winScreenMap["left_button"].Size,
                _sb);

            // In GoToNext mode the icon is an arrow; in Reset mode it is a reset icon.
            _rightButtonIcon = LoadTexture(_screenMode == LevelSolvedScreenMode.GoToNext
                ? ResourcesStrings.SharedTextures.PopupArrow
                : ResourcesStrings.SharedTextures.PopupResetR);
            _rightButton = new TextureButton(
                _rightButtonIcon,
                ButtonBacklight,
                winScreenMap["right_button"].Position,
                winScreenMap["right_button"].Size,
                _sb);

            _leftButton.OnTap += leftButtonOnTap;
            _rightButton.OnTap += rightButtonOnTap;

            #region dialogElements 

            _dialogBackgroundPlacement = winScreenMap["bg"];
            _dialogWindowPlacement = winScreenMap["window"];

            _text1Placement = winScreenMap["txt_msg1"];
            _text2Placement = winScreenMap["txt_msg2"];

            _dialogBackground = LoadTexture(ResourcesStrings.SharedTextures.DialogBg);
            _dialogWindow = LoadTexture(ResourcesStrings.SharedTextures.DialogWindow);

            #endregion


            // The level must be loaded before the resizing below, which reads its field
            // dimensions.
            _level = LevelsRepository.ById(_levelId);
            _levelTexture = _level.GetTexture(ScreenManager.GraphicsDevice);
            _levelPreviewPlacement = winScreenMap["level_preview"];

            _leftBorder = winScreenMap["left_border"];
            _rightBorder = winScreenMap["right_border"];
            _topBorder = winScreenMap["top_border"];
            _bottomBorder = winScreenMap["bottom_border"];

            // Wide field: the preview keeps its width and shrinks in height, centred vertically.
            // Example: a 20x10 field with a 300x300 placement gives scaleCoef 0.5, height 150 and
            // origH (300-150)/2 = 75. The preview and the side borders move down 75, the top
            // border moves down 75 and the bottom border moves up 75. A square field matches
            // neither branch and keeps the map sizes.
            if (_level.Field.SizeX > _level.Field.SizeY)
			{
                // scale preview height due to block sizes
                float origH = _levelPreviewPlacement.Size.Y;
                float levelH = _level.Field.SizeY;
                float levelW = _level.Field.SizeX;
                var scaleCoef = levelH / levelW;
                _levelPreviewPlacement.Size = new Vector2(_levelPreviewPlacement.Size.X, _levelPreviewPlacement.Size.Y * scaleCoef);
                origH = (origH - _levelPreviewPlacement.Size.Y) / 2;
                _levelPreviewPlacement.Position = new Vector2(_levelPreviewPlacement.Position.X, _levelPreviewPlacement.Position.Y + origH);
                _leftBorder.Size = new Vector2(_leftBorder.Size.X, _leftBorder.Size.Y * scaleCoef);
                _leftBorder.Position = new Vector2(_leftBorder.Position.X, _leftBorder.Position.Y + origH);
                _rightBorder.Size = new Vector2(_rightBorder.Size.X, _rightBorder.Size.Y * scaleCoef);
                _rightBorder.Position = new Vector2(_rightBorder.Position.X, _rightBorder.Position.Y + origH);
                _topBorder.Position = new Vector2(_topBorder.Position.X, _topBorder.Position.Y + origH);
                _bottomBorder.Position = new Vector2(_bottomBorder.Position.X, _bottomBorder.Position.Y - origH);
            }
            else if (_level.Field.SizeX < _level.Field.SizeY)
			{
                // scale preview width due to block sizes
                float origW = _levelPreviewPlacement.Size.X;
                float levelH = _level.Field.SizeY;
                float levelW = _level.Field.SizeX;
                var scaleCoef = levelW / levelH;
                _levelPreviewPlacement.Size = new Vector2(_levelPreviewPlacement.Size.X * scaleCoef, _levelPreviewPlacement.Size.Y);
                origW = (origW - _levelPreviewPlacement.Size.X) / 2;
                _levelPreviewPlacement.Position = new Vector2(_levelPreviewPlacement.Position.X + origW, _levelPreviewPlacement.Position.Y);
                _topBorder.Position = new Vector2(_topBorder.Position.X + origW, _topBorder.Position.Y);
                _topBorder.Size = new Vector2(_topBorder.Size.X * scaleCoef, _topBorder.Size.Y);
                _bottomBorder.Position = new Vector2(_bottomBorder.Position.X + origW, _bottomBorder.Position.Y);
                _bottomBorder.Size = new Vector2(_bottomBorder.Size.X * scaleCoef, _bottomBorder.Size.Y);
                _leftBorder.Position = new Vector2(_leftBorder.Position.X + origW, _leftBorder.Position.Y);
                _rightBorder.Position = new Vector2(_rightBorder.Position.X - origW, _rightBorder.Position.Y);
            }

            // Picked on each LoadContent, so a resurrected screen may show a different
            // congratulation.
            _congratText = CongratsRepository.Instance.GetRandomCongratulation();

            // HandleInput passes this to both buttons.
            InputManager = ScreenManager.InputManager;
        }

        /// <summary>
        /// GoToNext mode closes this dialog and the first opened play screen beneath it. Reset mode
        /// closes only this dialog.
        /// </summary>
        private async void leftButtonOnTap()
        {
            if (_screenMode == LevelSolvedScreenMode.GoToNext)
            {
                ExitScreen(true, false);
                OpenedScreens.ExitScreen(OpenedScreens.PlayScreen[OpenedScreens.firstOpenedPlayScreen], false);
            }
            else
            {
                ExitScreen(false, false);
            }
        }

        private async void rightButtonOnTap()
        {
            if (_screenMode == LevelSolvedScreenMode.GoToNext)
            {
                // An empty string means no unsolved level follows this one in the pack.
                var nextLevelId = NextLevelId(_levelId);

                if (nextLevelId != "")
                {
                    UserProgressRow progress = UserProgressRepository.GetById(nextLevelId);

                    var playScreen = OpenedScreens.PlayScreen[OpenedScreens.firstOpenedPlayScreen];
                    // A level already in progress gets a small dialog first. Its left button
                    // clears saved progress before opening the level, and its right button
                    // continues it. Both replace the dialog with a new PlayScreen and close the
                    // old play screen in the completion callback.
                    if (progress.LevelProgress == LevelProgress.InProgress)
                    {
                        // The button lambdas reach the screen manager through this captured
                        // reference after this dialog has been replaced.
                        var thisScreen = this;
                        

                        var header = new TextInfo(_dialogMap["dialog_header"], Strings.LevelSelectionScreenRestartOrContinueHeader,
                            FontPtSansBold42, Design.FontPrimary, 0f, true, false);
                        var text = new TextInfo(_dialogMap["dialog_text"], Strings.LevelSelectionScreenRestartOrContinue,
                            FontPtSansRegular28, Design.FontPrimary, _dialogMap["dialog_text"].Size.X, false, false).SplitTextByWidth();

                        var modalDialog = new TextModalDialog(text, header, DialogSize.Small);
                        modalDialog.AddLeftButton(() =>
                        {
                            ResetLevel(nextLevelId);
                            modalDialog.OnScreenDeactivate();
                            thisScreen.ScreenManager.ReplaceScreen(modalDialog, new PlayScreen(nextLevelId), () => OpenedScreens.ExitScreen(playScreen, true));
                        }, LoadTexture(ResourcesStrings.SharedTextures.PopupReset));
                        modalDialog.AddRightButton(() =>
                        {
                            modalDialog.OnScreenDeactivate();
                            thisScreen.ScreenManager.ReplaceScreen(modalDialog, new PlayScreen(nextLevelId), () => OpenedScreens.ExitScreen(playScreen, true));
                        }, LoadTexture(ResourcesStrings.SharedTextures.PopupArrow));

                        // Set before this dialog is swapped for the small one.
                        ForceAnimateFullBackoutWhenTransition = true;
                        OnScreenDeactivate();
                        ScreenManager.ReplaceScreen(this, modalDialog);

                    }
                    else
                    {
                        // A level not in progress opens at once, and the old play screen is closed
                        // in the completion callback.
                        ScreenManager.ReplaceScreen(this, new PlayScreen(nextLevelId),
                            () => OpenedScreens.ExitScreen(playScreen, true));
                    }
                }
                else
                {
                    // Nothing left to play in the pack: this acts like the left button in GoToNext
                    // mode.
                    ExitScreen(true, false);
                    OpenedScreens.ExitScreen(OpenedScreens.PlayScreen[OpenedScreens.firstOpenedPlayScreen], false);
                }
            }
            else
            {
                // Reset mode clears this level's progress and undo history, then replaces the
                // dialog with a fresh PlayScreen for the same level. No callback is passed, so the
                // play screen beneath is not exited here.
                ResetLevel(_levelId);
                OnScreenDeactivate();
                ScreenManager.ReplaceScreen(this, new PlayScreen(_levelId));
            }
        }

        /// <summary>
        /// Marks the level NotStarted and empties its saved undo queue, saving both records. The
        /// code reads each record without a null check.
        /// </summary>
        private static void ResetLevel(string levelId)
        {
            var progress = UserProgressRepository.GetById(levelId);
            progress.LevelProgress = LevelProgress.NotStarted;
            UserProgressRepository.Save(progress);

            var gameProgress = UserGameProgressRepository.GetById(levelId);
            gameProgress.UndoQueue = new BoardCommandMemento[0]; ;
            UserGameProgressRepository.Save(gameProgress);
        }

        /// <summary>
        /// Walks the pack's levels in repository order and returns the first one after the current
        /// level that is not Solved. Example: with A, B, C, D, current B and C solved, it returns
        /// D. It does not wrap to earlier levels, so a last level or all later levels solved yields
        /// "". The match uses _levelId; the only caller passes that same value.
        /// </summary>
        private string NextLevelId(string currentLevelId)
        {
            var levels = LevelsRepository.GetLevelsForPack(_level.PackId);
            
            var passedCurrent = false;
            var nextLevelId = "";
            foreach (var level in levels)
            {
                if (passedCurrent)
                {
                    if (level.LevelProgress == LevelProgress.Solved)
                        continue;
                    nextLevelId = level.Id;
                    break;
                }

                if (level.Id == _levelId)
                    passedCurrent = true;
            }

            return nextLevelId;
        }

        /// <summary>
        /// The buttons see input first. In GoToNext mode an unhandled Back closes this dialog and
        /// the first play screen, then marks Back handled so that base does not act on it again. In
        /// Reset mode Back is left to base.
        /// </summary>
        public override void HandleInput()
        {
            _leftButton.HandleInput(InputManager);
            _rightButton.HandleInput(InputManager);

            var inp = ScreenManager.InputManager;

            if (_screenMode == LevelSolvedScreenMode.GoToNext)
            {
                if (inp.BackPressed && !inp.BackHandled)
                {
                    ExitScreen(true, false);
                    OpenedScreens.ExitScreen(OpenedScreens.PlayScreen[OpenedScreens.firstOpenedPlayScreen], false);
                    inp.SetBackHandled();
                }
            }

            base.HandleInput();
        }

        /// <summary>
        /// Draw uses three passes. Text and dialog art use the default states. The preview, borders
        /// and buttons use PointClamp, which keeps the level picture's pixels sharp when scaled,
        /// with CullNone. base.Draw gets its own pass.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            _sb.BeginP(scaleMatrix: ScreenManager.ScaleMatrix);
            _sb.Draw(_dialogBackground, _dialogBackgroundPlacement, DrawColorWhite);
            _sb.Draw(_dialogWindow, _dialogWindowPlacement, DrawColorWhite);
            _sb.DrawStringCentered(FontPtSansBold42, _congratText, _text1Placement, Design.FontPrimary * DrawColorAlphaCoef);
            _sb.DrawStringCentered(FontPtSansBold30, _level.Name, _text2Placement, Design.FontPrimary * DrawColorAlphaCoef);
            // The description reuses the name's placement, and the two leading newlines push it
            // below the name.
            if (!String.IsNullOrEmpty(_level.Description))
                _sb.DrawStringCentered(FontPtSansBold30, "\n\n" + _level.Description, _text2Placement, Design.FontPrimary * DrawColorAlphaCoef);
            _sb.End();

            _sb.BeginP(scaleMatrix: ScreenManager.ScaleMatrix, rasterizerState: RasterizerState.CullNone, samplerState: SamplerState.PointClamp);
            _sb.Draw(_levelTexture, _levelPreviewPlacement, DrawColorWhite);
            _sb.Draw(_border, _leftBorder, Design.BorderGameGrid * DrawColorAlphaCoef);
            _sb.Draw(_border, _rightBorder, Design.BorderGameGrid * DrawColorAlphaCoef);
            _sb.Draw(_border, _topBorder, Design.BorderGameGrid * DrawColorAlphaCoef);
            _sb.Draw(_border, _bottomBorder, Design.BorderGameGrid * DrawColorAlphaCoef);
            _leftButton.Draw(gameTime, DrawColorWhite);
            _rightButton.Draw(gameTime, DrawColorWhite);
            _sb.End();

            _sb.BeginP(scaleMatrix: ScreenManager.ScaleMatrix);
            base.Draw(gameTime);
            _sb.End();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Runs once after OnAppActivated cleared the flag.
            if (!_textureLoaded)
            {
                _levelTexture = _level.GetTexture(ScreenManager.GraphicsDevice);
                _textureLoaded = true;
            }

            _leftButton.Update(gameTime);
            _rightButton.Update(gameTime);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Only the id and mode are stored; the key names must match those read in Resurrect.
        /// </summary>
        public void Thombstone(IScreenMemento m)
        {
            m.Store("levelid", _levelId);
            m.Store("mode", _screenMode);
        }

        public LevelSolvedScreen Resurrect(IScreenMemento m)
        {
            // Returns a new screen rather than filling this one, so its content comes from its own
            // LoadContent.
            return new LevelSolvedScreen(m.Read<string>("levelid"), m.Read<LevelSolvedScreenMode>("mode"));
        }

        /// <summary>
        /// GoToNext is the first value, so it is the default for a screen made by the parameterless
        /// constructor.
        /// </summary>
        public enum LevelSolvedScreenMode
        {
            GoToNext,
            Reset
        }
    }
}
