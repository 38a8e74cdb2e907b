/*
 * Shows the levels of one pack as a vertical scroll of groups of up to four level buttons, under a
 * header with the pack's name and image. LoadContent builds the layout maps from the viewport
 * size, loads the textures and creates the buttons. It also records each button with its level so
 * UpdateVolatileValues can later reapply the progress-dependent look without rebuilding the
 * layout. That refresh runs after loading, on each screen activation, and on the first Update
 * after the app is reactivated. Tapping a button opens the play screen, a restart-or-continue
 * dialog, or the solved screen, depending on stored progress. Tombstoning keeps only the pack id,
 * and the screen is rebuilt from it.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using static MonoGameWidgets.Singletons;
using MonoGameWidgets.Widgets;
using MonoGameWidgets.Widgets.Common;
using Picross.Libwp8.Resources;
using Picross.Libwp8.Resources.LevelIO.Readonly;
using Picross.Libwp8.Resources.LevelIO.Volatile;
using Picross.Libwp8.Services;
using Picross.Screens.Base;
using Picross.Screens.ScreenMaps;

#endregion

namespace Picross.Screens
{
    /// <summary>
    /// Implements IThombstonable so the screen can be saved as its pack id and recreated from that
    /// id alone.
    /// </summary>
    public class LevelSelectionScreen : GameScreen, IThombstonable<LevelSelectionScreen>
    {
        /// <summary>
        /// Every level button from every scroll group, so Draw can render them all in its separate
        /// point-sampled pass.
        /// </summary>
        private readonly List<LevelButton> _levelButtons = new List<LevelButton>();
        /// <summary>
        /// Only the pack-id constructor sets this, so LoadContent must only run on a screen built
        /// that way; otherwise _levels.ToList() meets null.
        /// </summary>
        private readonly IEnumerable<GameLevelInfoViewModel> _levels;
        private readonly UserProgressRepository _userLevelReposisotry;
        /// <summary>
        /// Pairs each button with its level so progress-dependent properties can be refreshed in
        /// place.
        /// </summary>
        private readonly List<ButtonLevelPair> _volatileUpdatePairs = new List<ButtonLevelPair>();
        private MonoVerticalScroll _verticalScroll;
        private Texture2D _levelBg;
        private Texture2D _levelIconInProgressTexture;
        private SpriteFont _levelTextFont;
        private SpriteBatch _spriteBatch;
        private Texture2D _bg;
        private ElementPlacementInfo _bgPlacement;
        private ElementPlacementInfo _packImagePlacement;
        private GamePackInfo _packInfo;
        private Texture2D _packImage;
        private ElementPlacementInfo _packTextPlacement;
        private ContentManager _content;
        private ElementPlacementInfo _capTopPlacement;
        private TextureButton _capTopButton;
        private Texture2D _line;
        private ElementPlacementInfo _linePlacement;
        private ScreenMap _dialogMap;
        /// <summary>
        /// Starts true. OnAppActivated clears it, and the next Update reapplies the volatile
        /// values, which fetches solved-level textures again, then sets it back.
        /// </summary>
        private bool _texturesLoaded = true;
        private ScreenMap _textModalDialogScreenMap;

        /// <summary>
        /// Chains to the parameterless constructor first, so IsPopup is set before the pack is
        /// looked up. Single throws unless exactly one pack has this id. The stored last played
        /// pack id is what OnScreenActivated later compares against the first pack.
        /// </summary>
        public LevelSelectionScreen(string levelPackId) : this()
        {
            _packInfo = Singletons.LevelsRepository.GetLevelPacks().Single(q => q.PackId == levelPackId);
            _levels = Singletons.LevelsRepository.GetLevelsForPack(levelPackId);
            _userLevelReposisotry = Singletons.UserProgressRepository;
            Singletons.IsolatedStorage.LastPlayedPackId = levelPackId;
        }

        public LevelSelectionScreen()
        {
            IsPopup = false;
        }

        /// <summary>
        /// The order matters: maps and shared textures first, then the level groups, then the back
        /// button, then the progress refresh, and only after all items exist is the scroll
        /// initialized.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            InputManager = ScreenManager.InputManager;

            _spriteBatch = ScreenManager.SpriteBatch;


            var viewport = ScreenManager.GraphicsDevice.Viewport;
            // Every key read below ("bg", "pack_image", "levels_row_height", the level_ keys) must
            // exist in this map, or the indexer lookup fails.
            var viewMap = new LevelSelectionScreenMap(new Vector2(viewport.Width, viewport.Height)).Build();
            _textModalDialogScreenMap = new TextModalDialogMap(new Vector2(ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height)).Build();


            _dialogMap = new ModalDialogMap(new Vector2(viewport.Width, viewport.Height)).Build();
            _content = ScreenManager.Game.Content;

            _bgPlacement = viewMap["bg"];
            _packImagePlacement = viewMap["pack_image"];
            _packTextPlacement = viewMap["pack_text"];
            _capTopPlacement = viewMap["top_cap"];
            _linePlacement = viewMap["line"];

            _bg = LoadTexture(Singletons.ResourcesStrings.SharedTextures.Bg);
            _capTopButton = new TextureButton(_bg, ButtonBacklight, _capTopPlacement.Position, _capTopPlacement.Size,
                                              _spriteBatch,false,false);

            _line = LoadTexture(Singletons.ResourcesStrings.SharedTextures.Square2Px);
            _packImage = LoadTexture(Singletons.ResourcesStrings.PackSelectionScreenTextures.LevelPacks +
                                     _packInfo.ResourceName);

            _levelBg = LoadTexture(Singletons.ResourcesStrings.LevelSelectionScreenTextures.LevelBg);
            _levelTextFont = FontPtSansRegular20;
            _levelIconInProgressTexture = LoadTexture(Singletons.ResourcesStrings.LevelSelectionScreenTextures.LevelInProgress);

            // Splits the levels into groups of four. Take is deferred, but it is bound to the list
            // instance that existed before `levels` is reassigned, so it still yields that list's
            // first four. For example, 10 levels give groups of 4, 4 and 2; the last group gets
            // two buttons because PopulateCompositeWidget stops when its queue runs out.
            var levels = _levels.ToList();
            // Clearing prevents duplicate refresh entries if LoadContent runs again on this
            // instance.
            _volatileUpdatePairs.Clear();
            _verticalScroll = new MonoVerticalScroll();
            while (levels.Any())
            {
                var firstFour = levels.Take(4);
                levels = levels.Skip(4).ToList();

                var compositeWidget = new OffsetCompositeWidget();
                PopulateCompositeWidget(firstFour, compositeWidget, viewMap);
                // Every scroll item has the same height, taken from the Y size of the
                // "levels_row_height" entry.
                var widgetVerticalScrollItem = new WidgetVerticalScrollItem(_spriteBatch, compositeWidget, viewMap["levels_row_height"].Size.Y);
                _verticalScroll.AddVerticalScrollItem(widgetVerticalScrollItem, true);
            }

            BackButtonShow(_content, viewMap);

            // Must follow the loop so every button gets its progress-based text, badge and
            // textures before the first draw.
            UpdateVolatileValues();

            _verticalScroll.Initialize(viewMap["top_cap"].Size.Y);
        }

        /// <summary>
        /// Fills one group with one column of up to four rows. Positions come from map keys such as
        /// "level_2_0_img" for row 2, column 0, which is why every button is added at a zero
        /// offset. The label keeps its mapped X, but its Y is the image's Y plus the Y size of
        /// "level_label_y_offset". For example, an image at Y 200 with an offset of 110 puts the
        /// label at Y 310.
        /// </summary>
        private void PopulateCompositeWidget(IEnumerable<GameLevelInfoViewModel> levels,
                                             OffsetCompositeWidget compositeWidget, ScreenMap viewMap)
        {
            var levelQueue = new Queue<GameLevelInfoViewModel>(levels);

            const int rowCount = 4;
            const int columnsCount = 1;

            for (var column = 0; column < columnsCount; column++)
            {
                for (var row = 0; row < rowCount; row++)
                {
                    if (levelQueue.Count <= 0)
                    {
                        return;
                    }

                    // `li` is declared inside the loop, so each OnTap closure captures its own
                    // level id rather than the last one dequeued.
                    var li = levelQueue.Dequeue();

                    var prefix = string.Format("level_{0}_{1}",row,column);
                    var imgPlacementInfo = viewMap[prefix + "_img"];
                    var levelLabelMap = new ElementPlacementInfo(viewMap[prefix + "_label"].Size,
                                                                 new Vector2(viewMap[prefix + "_label"].Position.X,
                                                                             viewMap[prefix + "_img"].Position.Y +
                                                                             viewMap["level_label_y_offset"].Size.Y));
                    // This initial background uses the level's own LevelProgress.
                    // UpdateVolatileValues overwrites it from the user progress repository right
                    // after loading.
                    var levelButton = new LevelButton(imgPlacementInfo, levelLabelMap, _spriteBatch)
                        {
                            Background = li.LevelProgress == LevelProgress.Solved ? null : _levelBg,
                            Backlight = ButtonBacklight,
                            Font = _levelTextFont,
                            FieldSizeX = li.Field.SizeX,
                            FieldSizeY = li.Field.SizeY
                        };
                    _levelButtons.Add(levelButton);
                    _volatileUpdatePairs.Add(new ButtonLevelPair(levelButton, li));
                    levelButton.OnTap += () => OnLevelTap(li.Id);

                    compositeWidget.Add(Vector2.Zero, levelButton);
                }
            }
        }

        /// <summary>
        /// Refreshes the buttons, since progress may have changed on a screen shown over this one.
        /// Then it decides whether to show the buy offer. The offer needs all of these: the last
        /// played level is the last level of the first pack, the last played pack is that first
        /// pack, and the offer has not been shown before.
        /// </summary>
        public override void OnScreenActivated()
        {
            base.OnScreenActivated();

            UpdateVolatileValues();

            var packs = Singletons.LevelsRepository.GetLevelPacks();
            if (Singletons.LastPlayedLevel != null &&
                Singletons.LastPlayedLevel.Equals(Singletons.LevelsRepository.GetLevelsForPack(packs.First().PackId).Last().Id)
                && Singletons.IsolatedStorage.LastPlayedPackId.Equals(packs.First().PackId)
                && !Singletons.IsolatedStorage.OfferToBuyShowed)
            {
                // The candidates are every non-free pack id plus the "buy_all" id. The offer is
                // needed only when none of their licenses is Purchased. With no paid packs, only
                // "buy_all" is checked.
                var thingsToCheck = packs.Where(p => !p.IsFreePack).Select(p=>p.PackId).ToList();
                thingsToCheck.Add("buy_all");
                    
                
                var needToShowOffer =
                    !thingsToCheck.Select(
                        p => Singletons.PackLicensingService.GetPackLicense(p).Purchased).Contains(true);

                if (needToShowOffer)
                {
                    ShowBuyOffer();
                    // Set right after showing, so the offer appears at most once per stored state,
                    // whichever button the user picks.
                    Singletons.IsolatedStorage.OfferToBuyShowed = true;
                }
            }
        }

        /// <summary>
        /// Builds a large text dialog from the text modal map's "dialog_rate_" entries, with two
        /// buttons. Both buttons run the shared hide action, which deactivates the dialog before
        /// removing it. The apply button also replaces this screen with MorePacksScreen; the cancel
        /// button only closes the dialog.
        /// </summary>
        private void ShowBuyOffer()
        {
            var text = new TextInfo(_textModalDialogScreenMap["dialog_rate_text"],
                        Singletons.Strings.BuyOfferDialogText,
                        FontPtSansRegular31,
                        Singletons.Design.FontPrimary, _textModalDialogScreenMap["dialog_rate_text"].Size.X, false,false).SplitTextByWidth();
            var header = new TextInfo(_textModalDialogScreenMap["dialog_rate_header"],
                        Singletons.Strings.BuyOfferDialogHeader,
                        FontPtSansBold42,
                        Singletons.Design.FontPrimary, 0, true);

            var dialog = new TextModalDialog(text, header, DialogSize.Big);

            var buttonTexture = LoadTexture(Singletons.ResourcesStrings.SharedTextures.ButtonPrimary);
            var btnBackground = LoadTexture(Singletons.ResourcesStrings.SharedTextures.ButtonSecondary);


            var btnCross = new TextureButton(buttonTexture,
                                             ButtonBacklight,
                                             _textModalDialogScreenMap["dialog_rate_btn_no"].Position,
                                             _textModalDialogScreenMap["dialog_rate_btn_no"].Size, ScreenManager.SpriteBatch, false,true);

            Action hide = () =>
                {
                    dialog.OnScreenDeactivate();
                    ScreenManager.RemoveScreen(dialog,false,false);
                };
            btnCross.OnTap += () => { hide(); ScreenManager.ReplaceScreen(this, new MorePacksScreen()); };
            var textSureYes = new TextInfo(_textModalDialogScreenMap["dialog_rate_btn_no_text"],
                                           Singletons.Strings.BuyOfferDialogApply,
                                           FontPtSansRegular31, Color.White, 0, true);
            dialog.AddTextureButtonWithText(btnCross, textSureYes);

            var btnMore = new TextureButton(btnBackground,
                                             ButtonBacklight,
                                             _textModalDialogScreenMap["dialog_rate_btn_later"].Position,
                                             _textModalDialogScreenMap["dialog_rate_btn_later"].Size, ScreenManager.SpriteBatch, false,true);
            btnMore.OnTap += hide;
            var textMore = new TextInfo(_textModalDialogScreenMap["dialog_rate_btn_later_text"],
                                        Singletons.Strings.BuyOfferDialogCancel,
                                        FontPtSansRegular31, Color.White, 0, true);
            dialog.AddTextureButtonWithText(btnMore, textMore);

            AddScreen(dialog);
        }

        /// <summary>
        /// Applies the current user progress to every recorded button, then calls UpdateLayout so
        /// the new text and textures are laid out.
        /// </summary>
        private void UpdateVolatileValues()
        {
            foreach (var pair in _volatileUpdatePairs)
            {
                UpdateVolatileValues(pair.LevelButton, pair.GameLevelInfoViewModel);
                pair.LevelButton.UpdateLayout();
            }
        }

        /// <summary>
        /// Holds one button and the level it shows, so the refresh loop can pass both to the
        /// per-button overload.
        /// </summary>
        private struct ButtonLevelPair
        {
            public readonly GameLevelInfoViewModel GameLevelInfoViewModel;
            public readonly LevelButton LevelButton;

            public ButtonLevelPair(LevelButton button, GameLevelInfoViewModel gameLevelInfoViewModel)
            {
                GameLevelInfoViewModel = gameLevelInfoViewModel;
                LevelButton = button;
            }
        }

        /// <summary>
        /// Chooses the button's look from the stored progress row. With no row, or NotStarted, it
        /// shows the size text with the plain background and no badge. InProgress shows the size
        /// text with the badge and the in-progress texture. Solved removes the background and shows
        /// the level's picture, with the name split over two lines at width 102. Any other progress
        /// value leaves the button as it was.
        /// </summary>
        private void UpdateVolatileValues(LevelButton levelButton, GameLevelInfoViewModel gameLevelInfoViewModel)
        {
            var userRowInfo = _userLevelReposisotry.GetById(gameLevelInfoViewModel.Id);

            if (userRowInfo == null)
            {
                levelButton.Text = GetUnsolvedText(gameLevelInfoViewModel);
                levelButton.ShowBadge = false;
                levelButton.LevelTexture = null;
                levelButton.Background = _levelBg;
            }
            else if (userRowInfo.LevelProgress == LevelProgress.NotStarted)
            {
                levelButton.Text = GetUnsolvedText(gameLevelInfoViewModel);
                levelButton.ShowBadge = false;
                levelButton.LevelTexture = null;
                levelButton.Background = _levelBg;
            }
            else if (userRowInfo.LevelProgress == LevelProgress.InProgress)
            {
                levelButton.Text = GetUnsolvedText(gameLevelInfoViewModel);
                levelButton.ShowBadge = true;
                levelButton.LevelTexture = null;
                levelButton.Background = _levelIconInProgressTexture;
            }
            else if (userRowInfo.LevelProgress == LevelProgress.Solved)
            {
                levelButton.Background = null;
                levelButton.LevelTexture = gameLevelInfoViewModel.GetTexture(ScreenManager.Game.GraphicsDevice);
                levelButton.Text = TextHelper.SplitTextForTwoLinesWithWidth(gameLevelInfoViewModel.Name, _levelTextFont,
                                                                            102f);
                levelButton.ShowBadge = false;
            }
        }

        /// <summary>
        /// Rows come first: a field with SizeY 10 and SizeX 15 gives "10x15".
        /// </summary>
        private static string GetUnsolvedText(GameLevelInfoViewModel gameLevelInfoViewModel)
        {
            return string.Format("{0}x{1}", gameLevelInfoViewModel.Field.SizeY,
                                 gameLevelInfoViewModel.Field.SizeX);
        }

        /// <summary>
        /// Reads progress at tap time rather than using the button's state. InProgress opens a
        /// small dialog: the left button resets the level before playing, and the right one
        /// continues it. Both replace the dialog with PlayScreen, so this screen stays underneath.
        /// Solved opens LevelSolvedScreen in Reset mode. No row, or NotStarted, opens PlayScreen
        /// directly.
        /// </summary>
        private void OnLevelTap(string levelId)
        {
            var userProgressRow = _userLevelReposisotry.GetById(levelId);
            if (userProgressRow != null && userProgressRow.LevelProgress == LevelProgress.InProgress)
            {
                var header = new TextInfo(_dialogMap["dialog_header"],
                        Singletons.Strings.LevelSelectionScreenRestartOrContinueHeader,
                        FontPtSansBold42,
                        Singletons.Design.FontPrimary, 0, true);

                var text = new TextInfo(_dialogMap["dialog_text"],
                        Singletons.Strings.LevelSelectionScreenRestartOrContinue,
                        FontPtSansRegular28,
                        Singletons.Design.FontPrimary, _dialogMap["dialog_text"].Size.X, false, false).SplitTextByWidth();

                var modalDialog = new TextModalDialog(text, header, DialogSize.Small);

                modalDialog.AddLeftButton(() =>
                        {
                            //reset
                            Singletons.ResetLevel(levelId);
                            // Deactivated before being replaced, the same order the buy offer's
                            // hide action uses.
                            modalDialog.OnScreenDeactivate();
                            ScreenManager.ReplaceScreen(modalDialog, new PlayScreen(levelId, false,false), null);
                        }, LoadTexture(Singletons.ResourcesStrings.SharedTextures.PopupReset));

                modalDialog.AddRightButton(() =>
                        {
                            modalDialog.OnScreenDeactivate();
                            ScreenManager.ReplaceScreen(modalDialog, new PlayScreen(levelId, false,false), null);
                        }, LoadTexture(Singletons.ResourcesStrings.SharedTextures.PopupArrow));

                AddScreen(modalDialog);
            }
            else if (userProgressRow != null && userProgressRow.LevelProgress == LevelProgress.Solved)
            {
                ScreenManager.AddScreen(new LevelSolvedScreen(levelId,
                    LevelSolvedScreen.LevelSolvedScreenMode.Reset));
            }
            else
            {
                AddScreen(new PlayScreen(levelId, false,false));
            }
        }

        public override void HandleInput()
        {
            base.HandleInput();

            // Only the header cap button and the scroll get input here; the level buttons are not
            // passed input directly by this method.
            _capTopButton.HandleInput(InputManager);
            _verticalScroll.HandleInput(InputManager);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Runs the refresh deferred after app reactivation, in the update loop instead of
            // inside OnAppActivated.
            if (!_texturesLoaded)
            {
                UpdateVolatileValues();
                _texturesLoaded = true;
            }

            _capTopButton.Update(gameTime);
            _verticalScroll.Update(gameTime);
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws in three batches, all with the screen scale matrix: background and scroll, then
        /// level buttons with point sampling, then the header. Because the header is drawn last,
        /// rows scrolled up under the top cap are covered by it. base.Draw runs inside the third
        /// batch.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            _spriteBatch.BeginP(SpriteSortMode.Deferred, null, null, null, null, null, ScreenManager.ScaleMatrix);
            _spriteBatch.Draw(_bg, _bgPlacement, Singletons.Design.BackgroundLevelSelection);
            _verticalScroll.Draw(gameTime);
            _spriteBatch.End();


            _spriteBatch.BeginP(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null,
                               ScreenManager.ScaleMatrix);

            // In Immediate mode the batch applies its states at Begin, so setting PointClamp
            // afterwards replaces the default sampler for the buttons' crisp draws.
            _spriteBatch.GraphicsDevice.SamplerStates[0] = SamplerState.PointClamp;
            foreach (var b in _levelButtons)
            {
                b.DrawCrisp(gameTime);
            }
            _spriteBatch.End();


            _spriteBatch.BeginP(SpriteSortMode.Deferred, null, null, null, null, null, ScreenManager.ScaleMatrix);
            _spriteBatch.Draw(_bg, _capTopPlacement, Singletons.Design.BackgroundPrimary);
            _spriteBatch.Draw(_line, _linePlacement, Singletons.Design.BorderLevelSelection);
            _spriteBatch.DrawStringScaled(FontPtSansBold30, _packInfo.Name, _packTextPlacement.Position,
                                   Singletons.Design.FontPrimary);
            _spriteBatch.Draw(_packImage, _packImagePlacement);

            base.Draw(gameTime);

            _spriteBatch.End();
        }

        public override void OnAppActivated()
        {
            // Cleared before calling the base so the next Update reapplies progress and fetches
            // solved-level textures again.
            _texturesLoaded = false;
            base.OnAppActivated();
        }

        public void Thombstone(IScreenMemento m)
        {
            // The "packid" key must match the one Resurrect reads.
            m.Store("packid", _packInfo.PackId);
        }


        public LevelSelectionScreen Resurrect(IScreenMemento m)
        {
            // Goes through the pack-id constructor, so the pack lookup and the last played pack
            // update happen again.
            return new LevelSelectionScreen(m.Read<string>("packid"));
        }
    }
}
