/*
 * Checks that the game survives a process restart, sends its analytics through the activity's
 * chain and takes its language from the device culture. Each test runs one or two GameDriver
 * sessions in turn. A session started with clearStorage false reads back what the earlier
 * session's Dispose (OnStop, then OnDestroy) left in isolated storage. Taps use fixed points of
 * the 480x800 screen rather than screen maps. The language test resets the private static
 * _initialized flag of Singletons before and after it, so the next Start picks the language again.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Picross.Libwp8.Services;
using Picross.Resources;
using Picross.Screens;
using Picross.Libwp8.Resources.LevelIO.Volatile;
using PicrossLib;
using PicrossLib.DataAccess.Database;
using static PicrossLib.GameField;
using Xunit;

namespace Picross.Tests
{
    public class LifecycleTests
    {
        /// <summary>
        /// Play is tapped on the main menu and Pack on pack selection, both as fixed points of the
        /// 480x800 screen.
        /// </summary>
        private static readonly Vector2 Play = new Vector2(240, 360);
        private static readonly Vector2 Pack = new Vector2(240, 270);
        /// <summary>
        /// The fifth level of the first pack ("smile"), the first without a tutorial.
        /// </summary>
        private static readonly Vector2 FifthLevel = new Vector2(69, 420);
        /// <summary>
        /// DialogRight is tapped on the continue-or-start-over dialog; Undo is the same point
        /// PlayTests uses for the play screen's undo button.
        /// </summary>
        private static readonly Vector2 DialogRight = new Vector2(403, 572);
        private static readonly Vector2 Undo = new Vector2(430, 750);

        /// <summary>
        /// From the main menu into the first pack's fifth level.
        /// </summary>
        private static void OpenFifthLevel(GameDriver driver)
        {
            driver.Screen<MainMenuScreen>();
            driver.Tap(Play);
            driver.Screen<PackSelectionScreen>();
            // The first tap plays the pack's opening with input locked; a later one opens it.
            driver.Until(() =>
            {
                // The tap sits inside the condition, so every check taps once more. Touch feeds
                // nothing while the ScreenManager locks input, so taps made during the opening are
                // dropped, not queued. Until fails after 300 checks.
                driver.Tap(Pack);
                return driver.Top is LevelSelectionScreen;
            });
            driver.Screen<LevelSelectionScreen>();
            driver.Tap(FifthLevel);
        }

        private static CellState[,] Board(GameDriver driver)
        {
            // Reads the private _ctx by reflection, so the top screen must be a PlayScreen at this
            // point. UserField is indexed [x, y].
            var context = (GameContext)typeof(PlayScreen).GetField("_ctx", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(driver.Top);
            return context.GameField.UserField;
        }

        /// <summary>
        /// A tap on a cell opens the action pad there; a release left of its centre paints.
        /// </summary>
        private static void PaintCell(GameDriver driver, int x, int y)
        {
            // Fixed layout for the 5x5 level: the first cell's centre is at (132, 228) and cells
            // are 73 apart, so cell (2, 0) is at (278, 228).
            var cell = new Vector2(132 + x * 73, 228 + y * 73);
            driver.Tap(cell);
            // The pad opens centred on the tapped cell. This press starts on its centre and
            // releases 57 to the left, inside the pad's 90-pixel radius.
            driver.Drag(cell, cell - new Vector2(57, 0));
            driver.Frames(2);
            Assert.Equal(CellState.Painted, Board(driver)[x, y]);
        }

        [Fact]
        public void ALevelClosedMidwayComesBackWithItsBoardAndUndoHistory()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                OpenFifthLevel(driver);
                driver.Screen<PlayScreen>();
                // Two separate paints give two undo entries, so the undo after the restart has an
                // earlier entry to leave in place.
                PaintCell(driver, 0, 0);
                PaintCell(driver, 2, 0);
            }

            // Closing the window mid-level (OnStop, OnDestroy) left the level stored in progress.
            using (GameDriver driver = GameDriver.Start(clearStorage: false))
            {
                // Checked before any screen opens, so the value comes only from what the first
                // session stored.
                Assert.Equal(LevelProgress.InProgress, Singletons.UserProgressRepository.GetById("smile").LevelProgress);
                OpenFifthLevel(driver);
                // "Continue or start over": continue.
                driver.Screen<TextModalDialog>();
                driver.Tap(DialogRight);
                driver.Screen<PlayScreen>();
                Assert.Equal(CellState.Painted, Board(driver)[0, 0]);
                Assert.Equal(CellState.Painted, Board(driver)[2, 0]);

                // The undo history came back: undo takes back the last paint.
                driver.Tap(Undo);
                // Until steps frames while the undo is applied. Cell (2, 0) was painted last, so
                // only it reverts and (0, 0) stays painted.
                driver.Until(() => Board(driver)[2, 0] != CellState.Painted);
                Assert.Equal(CellState.Painted, Board(driver)[0, 0]);
            }
        }

        [Fact]
        public void AnalyticsHitsArriveThroughTheChainActivity1Builds()
        {
            // Analytics hits are written to the console as lines starting with "Analytics hit:".
            // The finally block restores the real writer even when a step throws.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                using (GameDriver driver = GameDriver.Start())
                {
                    driver.Tap(Play);
                    driver.Screen<PackSelectionScreen>();

                    // Logged while the session runs, between the screen hit and the hits written
                    // when the driver closes.
                    Singletons.Analytics.LogLevelSolved("smile");
                }
                // A call that fails inside the chain is reported as an exception, not thrown.
                Singletons.Analytics.StartSession(null);
            }
            finally
            {
                Console.SetOut(console);
            }

            // The captured text includes lines written during Dispose and by the
            // StartSession(null) call made after it, so the end hit and the exception hit are both
            // in it.
            string[] hits = output.ToString().Split('\n').Where(line => line.StartsWith("Analytics hit:")).ToArray();
            Assert.Contains(hits, hit => hit.Contains("&cd=Activity1 &sc=start"));
            Assert.Contains(hits, hit => hit.Contains("&cd=Screen Picross.Screens.PackSelectionScreen"));
            Assert.Contains(hits, hit => hit.Contains("&t=event &ec=Level action &ea=Solved &el=smile"));
            Assert.Contains(hits, hit => hit.Contains("&t=exception"));
            Assert.Contains(hits, hit => hit.Contains("&cd=Activity1 &sc=end"));
        }

        [Fact]
        public void ARussianDeviceGetsRussianTextsAndNames()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            // The language is picked once per process, on the first start.
            FieldInfo initialized = typeof(Singletons).GetField("_initialized", BindingFlags.Static | BindingFlags.NonPublic);
            // Without this reset the language chosen by an earlier start in this process would
            // stay.
            initialized.SetValue(null, false);
            CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
            try
            {
                using (GameDriver driver = GameDriver.Start())
                {
                    Assert.IsType<StringsRu>(Singletons.Strings);
                    Assert.Equal("Первые шаги", Singletons.LevelsRepository.GetLevelPacks().First().Name);
                    Assert.Equal("Улыбка", Singletons.LevelsRepository.GetLevelsForPack("first").Single(level => level.Id == "smile").Name);
                }
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
                // The second reset makes the next Start choose the language again, now from the
                // restored culture.
                initialized.SetValue(null, false);
            }

            using (GameDriver driver = GameDriver.Start())
            {
                // Proves the Russian choice did not outlive the process-wide reset.
                Assert.IsType<Strings>(Singletons.Strings);
                Assert.Equal("First steps", Singletons.LevelsRepository.GetLevelPacks().First().Name);
            }
        }
    }
}
