using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using MonoGameWidgets.Widgets;
using Picross.Libwp8.Resources.LevelIO.Volatile;
using Picross.Libwp8.Services;
using Picross.Screens;
using Picross.Screens.ScreenMaps;
using PicrossLib.DataAccess.Database;
using Xunit;

namespace Picross.Tests
{
    /// <summary>
    /// The settings screen's cards, opened from the main menu's settings icon.
    /// </summary>
    public class SettingsTests
    {
        private static readonly Vector2 ScreenSize = new Vector2(480, 800);
        private static readonly ScreenMap Map = new SettingsScreenMap(ScreenSize).Build();

        [Fact]
        public void ResetClearsTheProgressOnlyWhenConfirmed()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                var progress = Singletons.UserProgressRepository;
                var storage = Singletons.IsolatedStorage;
                progress.Save(new UserProgressRow { LevelId = "heart", LevelProgress = LevelProgress.Solved });
                progress.Save(new UserProgressRow { LevelId = "arrow", LevelProgress = LevelProgress.Started });
                storage.SetBoughtPackOpenedState("first", true);
                storage.LastPlayedPackId = "first";
                OpenSettings(driver);
                var dialog = new TextModalDialogMap(ScreenSize).Build();

                // The close button leaves everything as it was.
                TapCard(driver, 0);
                driver.Screen<TextModalDialog>();
                driver.Tap(Center(dialog, "left_button_small_window"));
                driver.Screen<SettingsScreen>();
                Assert.Equal(LevelProgress.Solved, progress.GetById("heart").LevelProgress);
                Assert.Equal(LevelProgress.Started, progress.GetById("arrow").LevelProgress);
                Assert.True(storage.IsBoughtPackOpened("first"));
                Assert.Equal("first", storage.LastPlayedPackId);

                // OK clears it and says so; the done dialog's OK returns to the settings.
                TapCard(driver, 0);
                var question = driver.Screen<TextModalDialog>();
                driver.Tap(Center(dialog, "right_button_small_window"));
                driver.Until(() => driver.Top is TextModalDialog && driver.Top != question && driver.Top.ScreenState == ScreenState.Active);
                Assert.Empty(progress.All());
                Assert.Equal(LevelProgress.NotStarted, progress.GetById("heart").LevelProgress);
                Assert.False(storage.IsBoughtPackOpened("first"));
                Assert.Equal(string.Empty, storage.LastPlayedPackId);
                driver.Tap(Center(dialog, "right_button_small_window"));
                driver.Screen<SettingsScreen>();
            }
        }

        [Fact]
        public void FeedbackAndRateStartTheirIntentsAndBackLeadsToTheMenu()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                OpenSettings(driver);
                TextWriter console = Console.Out;
                var printed = new StringWriter();
                Console.SetOut(printed);
                try
                {
                    TapCard(driver, 1);
                    TapCard(driver, 2);
                }
                finally
                {
                    Console.SetOut(console);
                }

                string[] intents = printed.ToString().Split('\n').Where(q => q.StartsWith("StartActivity")).ToArray();
                Assert.Equal(2, intents.Length);
                Assert.Contains("mailto:", intents[0]);
                Assert.Contains(Singletons.Strings.AppName, intents[0]);
                Assert.Contains("market://details?id=", intents[1]);

                driver.Tap(Center(Map, "icon_back"));
                driver.Screen<MainMenuScreen>();
            }
        }

        [Fact]
        public void CreditsScrollByThemselvesStartOverAndStopOnATouch()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                OpenSettings(driver);
                // The credits card is the last: the list is dragged to its end first.
                driver.Drag(new Vector2(200, 700), new Vector2(200, 200));
                driver.Frames(2);
                var listEnd = ScreenSize.Y - Map["header_cap"].Size.Y - 4 * Map["element_bg"].Size.Y;
                TapCard(driver, 3, listEnd);
                var credits = driver.Screen<CreditsScreen>();

                // They enter from half a screen down and move up by themselves.
                var start = Offset(credits);
                Assert.InRange(start, 0, ScreenSize.Y / 2);
                driver.Until(() => Offset(credits) < start - 1);

                // Once through, they start over from 1.2 screens down.
                // (The first late update hands the end value; the next one finds the pass done.)
                credits.Update(new GameTime(TimeSpan.FromHours(1), TimeSpan.FromMilliseconds(16)), false, false);
                credits.Update(new GameTime(TimeSpan.FromHours(1), TimeSpan.FromMilliseconds(16)), false, false);
                Assert.Equal(ScreenSize.Y * 1.2f, Offset(credits));

                // A touch stops them for good; the text comes back inside its bounds and stays.
                driver.Touch(TouchLocationState.Pressed, new Vector2(240, 400));
                driver.Touch(TouchLocationState.Released, new Vector2(240, 400));
                driver.Until(() => Offset(credits) == 0);
                driver.Frames(10);
                Assert.Equal(0, Offset(credits));

                // Then the list scrolls by hand.
                driver.Drag(new Vector2(240, 600), new Vector2(240, 400));
                driver.Frames(3);
                Assert.InRange(Offset(credits), ScreenSize.Y - new CreditsScreenMap(ScreenSize).Build()["total_height"].Size.Y, -100);
            }
        }

        #region Helpers

        private static void OpenSettings(GameDriver driver)
        {
            driver.Screen<MainMenuScreen>();
            driver.Tap(Center(new MainMenuScreenMap(ScreenSize).Build(), "icon_menu"));
            driver.Screen<SettingsScreen>();
        }

        /// <summary>
        /// Taps the button of the card at this place in the list, the list scrolled by offset.
        /// </summary>
        private static void TapCard(GameDriver driver, int card, float offset = 0)
        {
            var position = Center(Map, "element_button_1");
            if (card == 1)
            {
                // The feedback card has its button a little higher.
                position = Center(Map, "element_button_2");
            }
            driver.Tap(position + new Vector2(0, card * Map["element_bg"].Size.Y + offset));
        }

        private static Vector2 Center(ScreenMap map, string name)
        {
            return map[name].Position + map[name].Size / 2;
        }

        /// <summary>
        /// How far the credits' text is moved down from its place.
        /// </summary>
        private static float Offset(CreditsScreen credits)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            object scroll = typeof(CreditsScreen).GetField("_verticalScroll", flags).GetValue(credits);
            return (float)typeof(MonoVerticalScroll).GetField("_contentOffset", flags).GetValue(scroll);
        }

        #endregion
    }
}
