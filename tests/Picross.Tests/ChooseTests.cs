using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Picross.Libwp8.Resources.LevelIO.Readonly;
using Picross.Libwp8.Resources.LevelIO.Volatile;
using Picross.Libwp8.Services;
using Picross.Screens;
using Picross.Screens.ScreenMaps;
using PicrossLib;
using PicrossLib.DataAccess.Database;
using Xunit;

namespace Picross.Tests
{
    /// <summary>
    /// Steps shared by the pack, level and solved-dialog tests: the way in from the main menu, the
    /// places to tap, and solving the open level through the game's own board commands.
    /// </summary>
    internal static class ChooseSteps
    {
        public static readonly Vector2 PackCenter = Center(new PackSelectionScreenMap(new Vector2(480, 800)).Build()["pack_image"]);

        public static Vector2 Center(ElementPlacementInfo placement)
        {
            return placement.Position + placement.Size / 2;
        }

        /// <summary>
        /// Starts from empty storage holding these store purchases (the licences file the store
        /// service reads at start).
        /// </summary>
        public static GameDriver StartWithPurchases(params string[] productIds)
        {
            GameDriver.ClearStorage();
            if (productIds.Length > 0)
            {
                string purchases = string.Join(",", productIds.Select(id => "\"" + id + "\":{\"ProductId\":\"" + id + "\"}"));
                using (var writer = new StreamWriter(IsolatedStorageFile.GetUserStoreForApplication().OpenFile("picrosslicesesstorage.json", FileMode.Create)))
                {
                    writer.Write("{\"AvailableProducts\":{},\"PurchasedProducts\":{" + purchases + "}}");
                }
            }
            return GameDriver.Start(false);
        }

        public static PackSelectionScreen OpenPacks(GameDriver driver)
        {
            driver.Screen<MainMenuScreen>();
            driver.Tap(Center(new MainMenuScreenMap(new Vector2(480, 800)).Build()["btn_play"]));
            return driver.Screen<PackSelectionScreen>();
        }

        /// <summary>
        /// Opens the first pack's level list, its pack already opened once before.
        /// </summary>
        public static LevelSelectionScreen OpenFirstPack(GameDriver driver)
        {
            Singletons.IsolatedStorage.SetBoughtPackOpenedState("first", true);
            OpenPacks(driver);
            driver.Tap(PackCenter);
            return driver.Screen<LevelSelectionScreen>();
        }

        /// <summary>
        /// Taps the level at this place of the pack (rows of four).
        /// </summary>
        public static void TapLevel(GameDriver driver, int index)
        {
            var map = new LevelSelectionScreenMap(new Vector2(480, 800)).Build();
            var column = Center(map[string.Format("level_{0}_0_img", index % 4)]);
            driver.Tap(new Vector2(column.X, column.Y + index / 4 * map["levels_row_height"].Size.Y));
        }

        public static void SetProgress(string levelId, LevelProgress progress)
        {
            Singletons.UserProgressRepository.Save(new UserProgressRow { LevelId = levelId, LevelProgress = progress });
        }

        /// <summary>
        /// Paints every cell of the open level's picture through its board commands (what the
        /// action pad does), then taps to skip the colour delay.
        /// </summary>
        public static void SolveOpenLevel(GameDriver driver)
        {
            var ctx = (GameContext)typeof(PlayScreen).GetField("_ctx", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(driver.Screen<PlayScreen>());
            var image = ctx.GameField.Field.Image;
            for (int x = 0; x < image.GetLength(0); x++)
            {
                for (int y = 0; y < image.GetLength(1); y++)
                {
                    if (image[x, y].IsFilled)
                    {
                        ctx.UndoQueue.Add(ctx.BoardCommandFactory.CreateChangeStateCommand(new Rectangle(x, y, 1, 1), GameField.CellState.Painted));
                    }
                }
            }
            driver.Frames(2);
            driver.Tap(new Vector2(240, 700));
        }

        /// <summary>
        /// Steps frames for about this much real time (animations and delays run on the clock).
        /// </summary>
        public static void Wait(GameDriver driver, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Thread.Sleep(5);
                driver.Frames(1);
            }
        }
    }

    public class ChooseTests
    {
        [Fact]
        public void APackOpensOnceAndThenItsLevelLeadsToPlay()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                ChooseSteps.OpenPacks(driver);

                // The first tap plays the opening animation and records the pack opened.
                driver.Tap(ChooseSteps.PackCenter);
                driver.Until(() => Singletons.IsolatedStorage.IsBoughtPackOpened("first"));
                Assert.IsType<PackSelectionScreen>(driver.Top);

                driver.Tap(ChooseSteps.PackCenter);
                driver.Screen<LevelSelectionScreen>();
                ChooseSteps.TapLevel(driver, 4);

                driver.Screen<PlayScreen>();
                Assert.Equal("smile", Singletons.LastPlayedLevel);
                Assert.Equal("first", Singletons.IsolatedStorage.LastPlayedPackId);
            }
        }

        /// <summary>
        /// Pack selection lands on the last played pack; the item after it shows whether the next
        /// pack or the store follows (packs: first, summer (paid), music (share pack)).
        /// </summary>
        [Theory]
        [InlineData("summer", false, "summer", true)]
        [InlineData("", true, "music", true)]
        [InlineData("buy_all", false, "music", false)]
        public void PackSelectionShowsOpenablePacksAndTheStoreLast(string purchase, bool shareTaken, string lastPack, bool storeNext)
        {
            using (GameDriver driver = ChooseSteps.StartWithPurchases(purchase == "" ? new string[0] : new[] { purchase }))
            {
                Singletons.IsolatedStorage.IsPackForTwittMined = shareTaken;
                Singletons.IsolatedStorage.LastPlayedPackId = lastPack;
                ChooseSteps.OpenPacks(driver);

                driver.Tap(ChooseSteps.PackCenter);
                driver.Until(() => Singletons.IsolatedStorage.IsBoughtPackOpened(lastPack));

                driver.Drag(new Vector2(420, 300), new Vector2(60, 300));
                ChooseSteps.Wait(driver, 600);
                driver.Tap(ChooseSteps.PackCenter);

                if (storeNext)
                {
                    driver.Screen<MorePacksScreen>();
                }
                else
                {
                    // Nothing follows the last pack: the swipe snaps back onto it.
                    driver.Screen<LevelSelectionScreen>();
                    Assert.Equal(lastPack, Singletons.IsolatedStorage.LastPlayedPackId);
                }
            }
        }

        [Fact]
        public void ALevelTapOpensWhatItsStateCallsFor()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                ChooseSteps.SetProgress("fish", LevelProgress.InProgress);
                ChooseSteps.SetProgress("boat", LevelProgress.Solved);
                var list = ChooseSteps.OpenFirstPack(driver);

                // A solved level shows its name, here too wide for one line, as two whole lines.
                var pairs = (System.Collections.IEnumerable)typeof(LevelSelectionScreen).GetField("_volatileUpdatePairs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);
                object boat = pairs.Cast<object>().Single(pair => ((GameLevelInfoViewModel)pair.GetType().GetField("GameLevelInfoViewModel").GetValue(pair)).Id == "boat");
                object name = typeof(LevelButton).GetField("_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(boat.GetType().GetField("LevelButton").GetValue(boat));
                Assert.Equal(new[] { "Sailing", "boat" }, new[] { "_firstLine", "_secondLine" }.Select(line => typeof(LevelName).GetField(line, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(name)));

                // In progress: "continue or start over"; its right button continues.
                ChooseSteps.TapLevel(driver, 6);
                driver.Screen<TextModalDialog>();
                driver.Tap(ChooseSteps.Center(new TextModalDialogMap(new Vector2(480, 800)).Build()["right_button_small_window"]));
                driver.Screen<PlayScreen>();
                Assert.Equal("fish", Singletons.LastPlayedLevel);
                driver.Back();
                Assert.Same(list, driver.Screen<LevelSelectionScreen>());

                // Solved: the solved dialog in its replay mode; its left button closes it.
                ChooseSteps.TapLevel(driver, 5);
                driver.Screen<LevelSolvedScreen>();
                driver.Tap(ChooseSteps.Center(new LevelSolvedScreenMap(new Vector2(480, 800)).Build()["left_button"]));
                Assert.Same(list, driver.Screen<LevelSelectionScreen>());
                Assert.Equal(LevelProgress.Solved, Singletons.UserProgressRepository.GetById("boat").LevelProgress);
            }
        }

        /// <summary>
        /// Coming back to the list from the first pack's last level offers the store, once, and
        /// only to a player who bought nothing.
        /// </summary>
        [Theory]
        [InlineData("", "dialog_rate_btn_no", true)]
        [InlineData("", "dialog_rate_btn_later", false)]
        [InlineData("summer", null, false)]
        public void TheBuyOfferComesOnceAfterTheFirstPacksLastLevel(string purchase, string button, bool storeOpens)
        {
            using (GameDriver driver = ChooseSteps.StartWithPurchases(purchase == "" ? new string[0] : new[] { purchase }))
            {
                var list = ChooseSteps.OpenFirstPack(driver);
                ChooseSteps.TapLevel(driver, 9);
                driver.Screen<PlayScreen>();
                driver.Back();

                if (button == null)
                {
                    Assert.Same(list, driver.Screen<LevelSelectionScreen>());
                    Assert.False(Singletons.IsolatedStorage.OfferToBuyShowed);
                    return;
                }

                driver.Screen<TextModalDialog>();
                Assert.True(Singletons.IsolatedStorage.OfferToBuyShowed);
                driver.Tap(ChooseSteps.Center(new TextModalDialogMap(new Vector2(480, 800)).Build()[button]));
                if (storeOpens)
                {
                    driver.Screen<MorePacksScreen>();
                    Assert.DoesNotContain(driver.ScreenManager.GetScreens(), screen => screen is LevelSelectionScreen);
                    return;
                }

                Assert.Same(list, driver.Screen<LevelSelectionScreen>());
                // Played again (it is in progress now), the last level brings no second offer.
                ChooseSteps.TapLevel(driver, 9);
                driver.Screen<TextModalDialog>();
                driver.Tap(ChooseSteps.Center(new TextModalDialogMap(new Vector2(480, 800)).Build()["right_button_small_window"]));
                driver.Screen<PlayScreen>();
                driver.Back();
                Assert.Same(list, driver.Screen<LevelSelectionScreen>());
                driver.Frames(10);
                Assert.Same(list, driver.Top);
            }
        }
    }
}
