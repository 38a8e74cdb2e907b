/*
 * Offers a large modal dialog with three text buttons stacked vertically, each of which first
 * removes the dialog and then runs a test action. One marks every level of every pack as solved
 * and writes a matching board state and undo queue to the progress stores. Another opens the
 * level-solved screen for the first level id. The third shows a text dialog asking the player to
 * rate the app and records in storage that this request was dismissed. The dialog forwards input,
 * updates and drawing to its buttons itself.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGameWidgets.Widgets;
using Picross.Libwp8.Resources;
using Picross.Libwp8.Resources.LevelIO.Readonly;
using Picross.Libwp8.Resources.LevelIO.Volatile;
using Picross.Libwp8.Services;
using Picross.Screens.Base;
using Picross.Screens.ScreenMaps;
using static PicrossLib.GameField;
using PicrossLib.Selection;
using PicrossLib.UiFramework;

namespace Picross.Screens
{
    public class DebugScreen : ModalDialog
    {
        SpriteFont _font;
        readonly System.Collections.Generic.List<TextButton> _buttons = new System.Collections.Generic.List<TextButton>();
        /// <summary>
        /// Position of the next button relative to the dialog window; AddButton moves it down after
        /// each button.
        /// </summary>
        Vector2 _lastpos;

        public DebugScreen()
            : base(DialogSize.Big)
        {
        }

        protected override void LoadWindowContent()
        {
            base.LoadWindowContent();
            _font = FontPtSansRegular28;

            UpdateLayout();
        }

        /// <summary>
        /// Clears the list before adding, so calling this again rebuilds the same three buttons
        /// instead of adding duplicates. Buttons start at (80, 120) and step down 100 units, giving
        /// y offsets 120, 220 and 320 inside the window.
        /// </summary>
        protected void UpdateLayout()
        {
            _buttons.Clear();
            _lastpos = new Vector2(80,120); 

            AddButton("Solve all levels", SolveAllLevels);

            AddButton("Level solved screen", LevelOpenedScreen);

            AddButton("Show review nag screen", ReviewNagScreen);
        }

        void ReviewNagScreen()
        {

            // The debug dialog removes itself first, so the new dialog replaces it instead of
            // stacking above it.
            this.ScreenManager.RemoveScreen(this);

            var text = new TextInfo(new ElementPlacementInfo(new Vector2(0, 0), new Vector2(100, 200)), Singletons.Strings.PleaseRateDialogText, FontPtSansRegular28, Color.Blue);
            // The second TextInfo becomes the dialog's header: an empty string with a zero-size
            // placement.
            var dialog = new TextModalDialog(text, new TextInfo(new ElementPlacementInfo(new Vector2(0, 0), new Vector2(0, 0)), "", FontPtSansRegular28, Color.Blue), DialogSize.Big);

            // The dismissed flag is stored as soon as the dialog is built, before either button is
            // tapped.
            Singletons.IsolatedStorage.ReviewRequestBeenDismissed = true;

            // Both buttons call this to deactivate the dialog; the rate button then also
            // constructs RateApp.
            var hidePleaseReview = new System.Action(async () =>
            {
                dialog.OnScreenDeactivate();
            });

            var buttonText1 = new TextInfo(new ElementPlacementInfo(new Vector2(0, 0), new Vector2(100, 200)), Singletons.Strings.PleaseRateDialogRateNow, FontPtSansRegular28, Color.Blue);
            dialog.AddTextButton(buttonText1, () =>
            {
                hidePleaseReview();
                new MobilePlatformSpecific.RateApp();
            });

            var buttonText2 = new TextInfo(new ElementPlacementInfo(new Vector2(0, 0), new Vector2(100, 250)), Singletons.Strings.PleaseRateDialogNotRate, FontPtSansRegular28, Color.Blue);
            dialog.AddTextButton(buttonText2, hidePleaseReview);

            this.AddScreen(dialog);
        }

        void LevelOpenedScreen()
        {
            this.ScreenManager.RemoveScreen(this);

            // First throws if the repository holds no ids.
            var infoid = Singletons.LevelsRepository.AllIds().First();

            this.AddScreen(new LevelSolvedScreen(infoid, LevelSolvedScreen.LevelSolvedScreenMode.GoToNext));
        }

        void SolveAllLevels()
        {
            this.ScreenManager.RemoveScreen(this);
            var levelsRepository = Singletons.LevelsRepository;


            // Flattens the packs into one sequence of levels, so each level of each pack is
            // handled once.
            foreach (var levelInfo in levelsRepository.GetLevelPacks().SelectMany(lp => levelsRepository.GetLevelsForPack(lp.PackId)))
            {
                var progress = Singletons.UserProgressRepository.GetById(levelInfo.Id);

                // Each level's progress record is marked solved and saved before its game progress
                // is written.
                progress.LevelProgress = LevelProgress.Solved;

                Singletons.UserProgressRepository.Save(progress);

                var userGameProgress = Singletons.UserGameProgressRepository.GetById(levelInfo.Id);
                // The saved board equals the level's solution image, and the undo queue gets three
                // entries.
                userGameProgress.State = this.ToUserState(levelInfo);
                userGameProgress.UndoQueue = this.GenerateRandomQueue(levelInfo, 3);
                Singletons.UserGameProgressRepository.Save(userGameProgress);
            }


        }

        /// <summary>
        /// Builds a board indexed [x, y], sized SizeX by SizeY, where each filled image cell
        /// becomes Painted and each other cell White; for a 5 by 5 level this is a 5 by 5 array
        /// copied cell by cell.
        /// </summary>
        CellState[,] ToUserState(GameLevelInfoViewModel infoViewModel)
        {
            var result = new CellState[infoViewModel.Field.SizeX, infoViewModel.Field.SizeY];

            for (int i = 0; i < infoViewModel.Field.SizeY; i++)
                for (int j = 0; j < infoViewModel.Field.SizeX; j++)
                    result[j, i] = (infoViewModel.Field.Image[j, i].IsFilled) ? CellState.Painted : CellState.White;

            return result;
        }

        /// <summary>
        /// Returns count identical entries, each painting with a zero-size rectangle and an old
        /// state made from a default 1 by 5 cell array; no level data is used.
        /// </summary>
        BoardCommandMemento[] GenerateRandomQueue(GameLevelInfoViewModel infoViewModel, int count)
        {
            var result = new BoardCommandMemento[count];

            for (int i = 0; i < count; i++)
            {
                result[i] = new BoardCommandMemento
                {
                    NewState = CellState.Painted,
                    OldState = new CellState[1, 5].ToJagged(),
                    Rect = new Rectangle(0,0,0,0),
                };
            }

            return result;
        }

        void AddButton(string text, System.Action action)
        {
            // The position is offset by the dialog window's position, so the layout stays relative
            // to the window wherever it is placed.
            var newButton = new TextButton(this.ScreenManager.SpriteBatch, text,
                _lastpos + this.DialogWindowPlacement.Position, _font);
            newButton.OnTap += action;
            _buttons.Add(newButton);
            _lastpos = _lastpos + new Vector2(0, 100);
        }

        public override void HandleInput()
        {
            base.HandleInput();
            foreach (var button in _buttons)
                button.HandleInput(ScreenManager.InputManager);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            foreach (var button in _buttons)
                button.Update(gameTime);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            // Does not call base.Draw; the dialog background and buttons are drawn in one batch
            // under the scale matrix.
            this.ScreenManager.SpriteBatch.BeginP(SpriteSortMode.Deferred, transformMatrix: ScreenManager.ScaleMatrix);

            this.DrawDialogBackground(this.ScreenManager.SpriteBatch);

            foreach (var button in _buttons)
                button.Draw(gameTime);

            ScreenManager.SpriteBatch.End();
        }
    }
}
