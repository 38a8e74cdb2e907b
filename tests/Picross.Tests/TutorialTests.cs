using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Picross.Libwp8.Services;
using Picross.Screens;
using Picross.Screens.ScreenMaps;
using Xunit;

namespace Picross.Tests
{
    /// <summary>
    /// The tutorials the first four levels of the free pack open on first play. The scripts run
    /// async steps on real time (delays, animations), so the waits here go by the clock.
    /// </summary>
    public class TutorialTests
    {
        private static readonly Vector2 ScreenSize = new Vector2(480, 800);

        [Fact]
        public void TheTutorialOpensOnFirstPlayStepsToTheEndAndNotAgain()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                OpenFirstPack(driver);
                TapLevel(driver, 0);
                var tutorial = driver.Screen<TutorialScreen>();
                Assert.Equal(Singletons.Strings.Tutorial1Message1, Text(tutorial));

                // The fonts draw at the height their names give, so each line fits on the screen.
                Assert.All((List<TextInfo>)Field(tutorial, "_text"), q => Assert.InRange(q.Font.MeasureString(q.Text).X, 0, ScreenSize.X));

                // The arrow moves to the next page, twice; the last page shows the check.
                TapRightButton(driver);
                WaitFor(driver, () => Text(tutorial) == Singletons.Strings.Tutorial1Message2);
                TapRightButton(driver);
                WaitFor(driver, () => Text(tutorial) == Singletons.Strings.Tutorial1Message3);

                // The check stops the drag demo under way and closes the tutorial.
                WaitFor(driver, () => HandShown(tutorial));
                TapRightButton(driver);
                WaitForClosed(driver);

                // The level is now started: playing it again asks to continue and shows no tutorial.
                driver.Back();
                driver.Screen<LevelSelectionScreen>();
                TapLevel(driver, 0);
                driver.Screen<TextModalDialog>();
                var dialog = new TextModalDialogMap(ScreenSize).Build();
                driver.Tap(dialog["right_button_small_window"].Position + dialog["right_button_small_window"].Size / 2);
                driver.Screen<PlayScreen>();
                driver.Frames(10);
                Assert.Empty(driver.ScreenManager.GetScreens().OfType<TutorialScreen>());
            }
        }

        [Fact]
        public void TheOtherTutorialScriptsStepToTheirEnds()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                OpenFirstPack(driver);
                var strings = Singletons.Strings;

                // Tutorial 2: a tap during the opening hint blink only cuts it short and starts the
                // demo; the next tap moves on.
                var tutorial = OpenTutorial(driver, 1, strings.Tutorial2Message1);
                TapRightButton(driver);
                WaitFor(driver, () => HandShown(tutorial));
                Assert.Equal(strings.Tutorial2Message1, Text(tutorial));
                TapRightButton(driver);
                WaitFor(driver, () => Text(tutorial) == strings.Tutorial2Message2);
                CloseAndLeave(driver);

                // Tutorial 3: the sliding-block demo, then the blinking hints.
                tutorial = OpenTutorial(driver, 2, strings.Tutorial3Message1);
                TapRightButton(driver);
                WaitFor(driver, () => Text(tutorial) == strings.Tutorial3Message2);
                CloseAndLeave(driver);

                // Tutorial 4: a full-screen text, then the crosshair demo on a 15x15 grid.
                tutorial = OpenTutorial(driver, 3, strings.Tutorial4Message1);
                TapRightButton(driver);
                WaitFor(driver, () => Text(tutorial) == string.Empty);
                CloseAndLeave(driver);
            }
        }

        #region Helpers

        private static TutorialScreen OpenTutorial(GameDriver driver, int level, string firstPage)
        {
            TapLevel(driver, level);
            var tutorial = driver.Screen<TutorialScreen>();
            Assert.Equal(firstPage, Text(tutorial));
            return tutorial;
        }

        /// <summary>
        /// Lets the last page's demo start, taps the check, and goes back to the level list.
        /// </summary>
        private static void CloseAndLeave(GameDriver driver)
        {
            driver.Frames(5);
            TapRightButton(driver);
            WaitForClosed(driver);
            driver.Back();
            driver.Screen<LevelSelectionScreen>();
        }

        private static void OpenFirstPack(GameDriver driver)
        {
            driver.Screen<MainMenuScreen>();
            var menu = new MainMenuScreenMap(ScreenSize).Build();
            driver.Tap(menu["btn_play"].Position + menu["btn_play"].Size / 2);
            driver.Screen<PackSelectionScreen>();
            var pack = new PackSelectionScreenMap(ScreenSize).Build()["pack_image"];
            // The first tap opens the pack, the second shows its levels.
            driver.Tap(pack.Position + pack.Size / 2);
            WaitFor(driver, () => Singletons.IsolatedStorage.IsBoughtPackOpened("first"));
            driver.Frames(2);
            driver.Tap(pack.Position + pack.Size / 2);
            driver.Screen<LevelSelectionScreen>();
        }

        private static void TapLevel(GameDriver driver, int column)
        {
            var level = new LevelSelectionScreenMap(ScreenSize).Build()["level_" + column + "_0_img"];
            driver.Tap(level.Position + level.Size / 2);
        }

        private static void TapRightButton(GameDriver driver)
        {
            var button = new TutorialScreenMap(ScreenSize).Build()["right_button"];
            driver.Tap(button.Position + button.Size / 2);
        }

        private static void WaitForClosed(GameDriver driver)
        {
            WaitFor(driver, () => !driver.ScreenManager.GetScreens().OfType<TutorialScreen>().Any());
            driver.Screen<PlayScreen>();
        }

        /// <summary>
        /// Steps frames until the condition holds; fails after ten seconds.
        /// </summary>
        private static void WaitFor(GameDriver driver, Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition() && clock.Elapsed < TimeSpan.FromSeconds(10))
            {
                driver.Frames(1);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// The page's text as the screen shows it, one line per entry.
        /// </summary>
        private static string Text(TutorialScreen tutorial)
        {
            var lines = (List<TextInfo>)Field(tutorial, "_text");
            return string.Join("\n", lines.Select(q => q.Text));
        }

        private static bool HandShown(TutorialScreen tutorial)
        {
            return ((Vector2?)Field(tutorial, "_handPosition")).HasValue;
        }

        private static object Field(TutorialScreen tutorial, string name)
        {
            return typeof(TutorialScreen).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tutorial);
        }

        #endregion
    }
}
