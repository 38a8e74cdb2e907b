/*
 * Drives the game through a level solve and checks where the solved screen leads: which level the
 * right button opens, where the back key and the left button return, how a replayed level is
 * reset, and when the rating prompt appears. Each test starts its own GameDriver in a using block.
 * Some tests first set saved progress through Singletons or ChooseSteps, and then PlayAndSolve
 * opens the first pack, taps a level by its index and solves it. Button positions come from screen
 * maps built for a 480 by 800 screen. Reflection reads the play screen's private game context.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Picross.Libwp8.Resources.LevelIO.Volatile;
using Picross.Libwp8.Services;
using Picross.Screens;
using Picross.Screens.ScreenMaps;
using PicrossLib;
using PicrossLib.DataAccess.Database;
using Xunit;

namespace Picross.Tests
{
    public class SolvedTests
    {
        /// <summary>
        /// Both maps are built once and shared by every test, so tap points are the centres of
        /// named layout elements rather than hard-coded pixels.
        /// </summary>
        private static readonly ScreenMap SolvedMap = new LevelSolvedScreenMap(new Vector2(480, 800)).Build();
        private static readonly ScreenMap DialogMap = new TextModalDialogMap(new Vector2(480, 800)).Build();

        /// <summary>
        /// Opens the first pack's level at this place and solves it, up to the first screen that
        /// follows the solve.
        /// </summary>
        private static void PlayAndSolve(GameDriver driver, int index)
        {
            // The three steps must run in this order: the level list exists only after the pack is
            // open, and solving acts on whichever level is open.
            ChooseSteps.OpenFirstPack(driver);
            ChooseSteps.TapLevel(driver, index);
            ChooseSteps.SolveOpenLevel(driver);
        }

        [Fact]
        public void AfterASolveTheRightButtonPlaysTheNextLevel()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                // Index 4 is the level with id "smile", as the progress check below shows.
                PlayAndSolve(driver, 4);
                driver.Screen<LevelSolvedScreen>();
                // The solve is already saved as Solved while the solved screen is still showing,
                // before any of its buttons is used.
                Assert.Equal(LevelProgress.Solved, Singletons.UserProgressRepository.GetById("smile").LevelProgress);

                driver.Tap(ChooseSteps.Center(SolvedMap["right_button"]));

                driver.Screen<PlayScreen>();
                // "boat" is the level after "smile" in the pack, so it becomes the last played
                // level.
                Assert.Equal("boat", Singletons.LastPlayedLevel);
                // The solved level's play screen is gone: the list lies right under the new one.
                var screens = driver.ScreenManager.GetScreens().ToList();
                // Exactly one play screen remains, and the screen just below it is the level list,
                // so the new play screen replaced the solved one instead of stacking on it.
                Assert.Single(screens, screen => screen is PlayScreen);
                Assert.IsType<LevelSelectionScreen>(screens[screens.Count - 2]);
            }
        }

        /// <summary>
        /// The right button goes to the next level of the pack that is not solved; one in progress
        /// asks first; after the last level it acts like the left button.
        /// </summary>
        [Theory]
        [InlineData(4, null, typeof(PlayScreen), "boat")]
        [InlineData(4, LevelProgress.Solved, typeof(PlayScreen), "fish")]
        [InlineData(4, LevelProgress.InProgress, typeof(TextModalDialog), "smile")]
        [InlineData(9, null, typeof(LevelSelectionScreen), "cat")]
        public void TheNextLevelIsTheFollowingUnsolvedOne(int index, LevelProgress? boat, System.Type opens, string lastPlayed)
        {
            using (GameDriver driver = GameDriver.Start())
            {
                // The first pack's last level would otherwise bring the buy offer over the list.
                Singletons.IsolatedStorage.OfferToBuyShowed = true;
                // Cases: with no progress on "boat" it is next; a solved "boat" is skipped and
                // "fish" opens; a "boat" in progress shows a dialog and "smile" stays last played;
                // after index 9, the pack's last level, the list comes back and "cat" stays last
                // played.
                if (boat.HasValue)
                {
                    ChooseSteps.SetProgress("boat", boat.Value);
                }
                PlayAndSolve(driver, index);
                driver.Screen<LevelSolvedScreen>();

                driver.Tap(ChooseSteps.Center(SolvedMap["right_button"]));

                // Waiting for the Active state as well as the type lets any opening transition
                // finish before the last played level is read.
                driver.Until(() => driver.Top.GetType() == opens && driver.Top.ScreenState == ScreenState.Active);
                Assert.Equal(lastPlayed, Singletons.LastPlayedLevel);
                if (opens == typeof(LevelSelectionScreen))
                {
                    // The extra frames give the closing play screen time to leave the manager
                    // before the check.
                    driver.Frames(10);
                    Assert.DoesNotContain(driver.ScreenManager.GetScreens(), screen => screen is PlayScreen);
                }
            }
        }

        [Fact]
        public void TheBackKeyOnTheSolvedDialogReturnsToTheList()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                PlayAndSolve(driver, 4);
                driver.Screen<LevelSolvedScreen>();

                // This is the hardware back key, not one of the dialog's buttons.
                driver.Back();

                driver.Screen<LevelSelectionScreen>();
                // Ten frames let both the solved screen and the play screen finish closing, so
                // neither is left on the stack.
                driver.Frames(10);
                Assert.DoesNotContain(driver.ScreenManager.GetScreens(), screen => screen is PlayScreen || screen is LevelSolvedScreen);
            }
        }

        [Fact]
        public void ReplayingASolvedLevelStartsFromAnEmptyBoard()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                PlayAndSolve(driver, 4);
                driver.Screen<LevelSolvedScreen>();
                driver.Tap(ChooseSteps.Center(SolvedMap["left_button"]));
                driver.Screen<LevelSelectionScreen>();

                // Tapping an already solved level shows its solved screen again instead of the
                // board, and the right button there replays it.
                ChooseSteps.TapLevel(driver, 4);
                driver.Screen<LevelSolvedScreen>();
                driver.Tap(ChooseSteps.Center(SolvedMap["right_button"]));

                var play = driver.Screen<PlayScreen>();
                Assert.Equal(LevelProgress.NotStarted, Singletons.UserProgressRepository.GetById("smile").LevelProgress);
                Assert.Empty(Singletons.UserGameProgressRepository.GetById("smile").UndoQueue);
                // The board is private to PlayScreen, so reflection reads "_ctx" to check that
                // every cell is back to None and the field is not marked solved.
                var ctx = (GameContext)typeof(PlayScreen).GetField("_ctx", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(play);
                Assert.All(ctx.GameField.UserField.Cast<GameField.CellState>(), state => Assert.Equal(GameField.CellState.None, state));
                Assert.False(ctx.GameField.Solved);
            }
        }

        /// <summary>
        /// The rating prompt comes when the solved count reaches exactly 10, 25 or 40 and the player
        /// has not declined; "rate now" and "no" end it for good, "later" only at 40.
        /// </summary>
        [Theory]
        [InlineData(9, false, "dialog_rate_btn_later", false)]
        [InlineData(9, false, "dialog_rate_btn_no", true)]
        [InlineData(9, false, "dialog_rate_btn_now", true)]
        [InlineData(24, false, "dialog_rate_btn_later", false)]
        [InlineData(39, false, "dialog_rate_btn_later", true)]
        [InlineData(10, false, null, false)]
        [InlineData(9, true, null, true)]
        public void TheRatingPromptComesAtItsMarks(int solvedBefore, bool declinedBefore, string button, bool neverAgain)
        {
            using (GameDriver driver = GameDriver.Start())
            {
                // The dismissed flag is set before any solve, so it decides whether the prompt may
                // appear at all.
                Singletons.IsolatedStorage.ReviewRequestBeenDismissed = declinedBefore;
                string[] others = { "heart", "arrow", "house", "tree", "boat", "fish", "bell", "flower", "cat" };
                // Solving "smile" adds one, so 9 already solved makes 10. Past the nine named
                // levels, ids "played9" onward fill up the count, so 24 gives 25 and 39 gives 40.
                // "smile" is left out of the names so that its solve always adds one.
                for (int i = 0; i < solvedBefore; i++)
                {
                    ChooseSteps.SetProgress(i < others.Length ? others[i] : "played" + i, LevelProgress.Solved);
                }

                PlayAndSolve(driver, 4);

                // A null button means no prompt is expected, so the test goes straight to the
                // solved screen check.
                if (button != null)
                {
                    driver.Screen<TextModalDialog>();
                    driver.Tap(ChooseSteps.Center(DialogMap[button]));
                }

                driver.Screen<LevelSolvedScreen>();
                // In the case starting at 10, the count reaches 11, no prompt comes and the flag
                // stays false; with an earlier decline the flag stays true.
                Assert.Equal(neverAgain, Singletons.IsolatedStorage.ReviewRequestBeenDismissed);
            }
        }
    }
}
