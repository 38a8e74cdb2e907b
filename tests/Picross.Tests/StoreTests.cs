/*
 * Exercises the pack store reached from pack selection: opening it, cancelled and successful
 * purchases, "buy all", the free share pack, licence storage, and how long packs count as new. UI
 * tests start at pack selection through StartAtPacks, open the store by swiping to the panorama's
 * last item, and wait until its private loading flag clears. Private fields are read and written
 * by reflection through the Field, SetLoading and Loading helpers. Capture redirects Console
 * output, so that the printed intents, billing requests and transaction lines can be checked. The
 * licence tests work on isolated storage and Singletons, which are shared state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using MonoGameWidgets.Widgets;
using Picross.Libwp8.Services;
using Picross.Screens;
using Xamarin.InAppBilling;
using Xunit;

namespace Picross.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Fixed tap points in screen pixels, not read from a layout map, so they hold only while
        /// the rendered layout keeps these places.
        /// </summary>
        private static readonly Vector2 Play = new Vector2(240, 360);
        private static readonly Vector2 StoreItem = new Vector2(240, 310);
        private static readonly Vector2 BuyAll = new Vector2(207, 166);
        /// <summary>
        /// The pictures of the store's first and second list rows (with "buy all" shown).
        /// </summary>
        private static readonly Vector2 FirstRow = new Vector2(80, 300);
        private static readonly Vector2 SecondRow = new Vector2(80, 450);
        private static readonly Vector2 DialogRight = new Vector2(403, 572);

        /// <summary>
        /// Looks the field up on the object's runtime type. A wrong name makes GetField return
        /// null, so GetValue then throws, and a wrong T makes the cast throw.
        /// </summary>
        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static void SetLoading(MorePacksScreen store, bool loading)
        {
            // Writes the flag directly, so the screen's own loading logic does not run.
            typeof(MorePacksScreen).GetField("_loading", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(store, loading);
        }

        private static bool Loading(GameDriver driver)
        {
            // Reads "_loading" from whatever screen is on top, so it only works while that is a
            // MorePacksScreen.
            return Field<bool>(driver.Top, "_loading");
        }

        /// <summary>
        /// From pack selection, swipes to its last item (the store) and taps it.
        /// </summary>
        private static MorePacksScreen OpenStore(GameDriver driver)
        {
            var packs = driver.Screen<PackSelectionScreen>();
            int items = Field<int>(packs, "_panoramaItemsCount");
            // The store is the last of the panorama items, so count minus one right-to-left swipes
            // reach it; with 3 items that is 2 swipes, each followed by 30 frames so the panorama
            // can settle.
            for (int i = 1; i < items; i++)
            {
                driver.Drag(new Vector2(400, 500), new Vector2(80, 500));
                driver.Frames(30);
            }
            driver.Tap(StoreItem);
            return driver.Screen<MorePacksScreen>();
        }

        private static void WaitLoaded(GameDriver driver)
        {
            // The type test comes first, and && stops there, so Loading never reads a screen that
            // lacks the field.
            driver.Until(() => driver.Top is MorePacksScreen && !Loading(driver));
        }

        private static GameDriver StartAtPacks()
        {
            // The caller owns the returned driver and must dispose of it, as the tests do with
            // using.
            GameDriver driver = GameDriver.Start();
            driver.Screen<MainMenuScreen>();
            driver.Tap(Play);
            driver.Screen<PackSelectionScreen>();
            return driver;
        }

        /// <summary>
        /// Sets up a success answer for the next purchase only. Without it, as the first test
        /// shows, the purchase ends with nothing bought.
        /// </summary>
        private static void AnswerNextPurchaseOk()
        {
            ((PackLicensingServiceAndroid)Singletons.PackLicensingService).ServiceConnection.BillingHandler.AnswerNextPurchaseOk();
        }

        private static string Capture(Action action)
        {
            // The previous writer is restored in finally, so a failing action cannot leave Console
            // pointed at the captured buffer.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void APurchaseTheStoreCancelsBuysNothingAndTheListComesBack()
        {
            using (GameDriver driver = StartAtPacks())
            {
                MorePacksScreen store = OpenStore(driver);
                WaitLoaded(driver);
                // Back is blocked while the store loads (the stand-in answers within a frame or
                // two, so the loading state is held here).
                SetLoading(store, true);
                // With loading held true, the back key does nothing: after 30 frames the same
                // store is still on top and Active. It is set false again so that the taps below
                // work.
                driver.Back();
                driver.Frames(30);
                Assert.Same(store, driver.Top);
                Assert.Equal(ScreenState.Active, store.ScreenState);
                SetLoading(store, false);

                // On the store's first look every pack is new: each row carries the mark.
                var rows = Field<List<WidgetVerticalScrollItem>>(Field<object>(store, "_verticalScroll"), "_items").Skip(1);
                // Skip(1) leaves out the list's first item. Every other row's picture button must
                // be showing a second texture, and that texture must be set.
                Assert.All(rows.Select(row => Field<TextureButton>(row.Widget, "_packImageAsButton")),
                    image => Assert.True(image.ShowSecondTexture && image.SecondTexture != null));

                string output = Capture(() =>
                {
                    // The second row is the "summer" product. With no success answer prepared, the
                    // purchase request is printed, but no transaction line follows and no licence
                    // is granted.
                    driver.Tap(SecondRow);
                    driver.Until(() => !Loading(driver));
                });

                Assert.Contains("com.android.vending.billing.PURCHASE {PRODUCT_ID=summer}", output);
                Assert.DoesNotContain("&t=transaction", output);
                Assert.False(Singletons.PackLicensingService.GetPackLicense("summer").Purchased);
                Assert.IsType<MorePacksScreen>(driver.Top);
                // Both packs are still offered after the cancelled purchase.
                Assert.Equal(new[] { "music", "summer" }, Field<List<string>>(driver.Top, "_packsLoadedBeforeShopping"));

                // The store's answer is kept.
                string licences;
                // Reads the licence file straight from isolated storage to check that the store's
                // product details for "summer" were saved as JSON.
                using (var reader = new StreamReader(IsolatedStorageFile.GetUserStoreForApplication().OpenFile("picrosslicesesstorage.json", FileMode.Open)))
                {
                    licences = reader.ReadToEnd();
                }
                Assert.Contains("\"summer\":{\"ProductId\":\"summer\",\"Price\":\"$0.99\",\"Description\":\"A pack of new puzzles\"}", licences);

                driver.Back();
                driver.Screen<PackSelectionScreen>();
            }
        }

        [Fact]
        public void PaidPurchasesOpenTheirPackAndBuyAllOpensEvery()
        {
            using (GameDriver driver = StartAtPacks())
            {
                OpenStore(driver);
                WaitLoaded(driver);
                // The success answer is armed before the tap, since the purchase starts on the
                // tap.
                AnswerNextPurchaseOk();
                string output = Capture(() =>
                {
                    driver.Tap(SecondRow);
                    driver.Screen<PackSelectionScreen>();
                });

                // A paid purchase prints a transaction line and an item line, and the revenue 0.99
                // matches the product price.
                Assert.Contains("&t=transaction", output);
                Assert.Contains("&t=item", output);
                Assert.Contains("&tr=0.99", output);
                Assert.True(Singletons.PackLicensingService.GetPackLicense("summer").Purchased);
                var packs = (PackSelectionScreen)driver.Top;
                // First steps, Summer and the store; the panorama shows Summer.
                Assert.Equal(3, Field<int>(packs, "_panoramaItemsCount"));
                // "_current" counts from zero, so 1 is the second item, the bought pack.
                Assert.Equal(1, Field<int>(Field<object>(packs, "_panorama"), "_current"));

                OpenStore(driver);
                WaitLoaded(driver);
                // The bought pack is no longer offered.
                Assert.Equal(new[] { "music" }, Field<List<string>>(driver.Top, "_packsLoadedBeforeShopping"));
                AnswerNextPurchaseOk();
                // No row is needed; the "buy all" button buys every remaining pack at once.
                driver.Tap(BuyAll);
                packs = driver.Screen<PackSelectionScreen>();

                // The three packs and no store item.
                Assert.True(Field<PackLicenseInformation>(packs, "_allPacksLicense").Purchased);
                // The count stays at 3, now made up of three packs after the store item was
                // dropped.
                Assert.Equal(3, Field<int>(packs, "_panoramaItemsCount"));
            }
        }

        [Fact]
        public void TheSharePackIsGivenForASharing()
        {
            using (GameDriver driver = StartAtPacks())
            {
                OpenStore(driver);
                WaitLoaded(driver);
                string output = Capture(() =>
                {
                    // The first row is the share pack. Tapping it starts a send intent and shows a
                    // dialog, whose right button grants the pack.
                    driver.Tap(FirstRow);
                    driver.Screen<TextModalDialog>();
                });
                Assert.Contains("StartActivity: android.intent.action.SEND", output);
                // No purchase screen: the pack is not sold.
                Assert.DoesNotContain("PURCHASE", output);

                driver.Tap(DialogRight);
                var packs = driver.Screen<PackSelectionScreen>();
                // First steps, Music and the store; the panorama shows Music.
                Assert.Equal(3, Field<int>(packs, "_panoramaItemsCount"));
                Assert.Equal(1, Field<int>(Field<object>(packs, "_panorama"), "_current"));

                // The offer is gone; only the paid pack is left.
                OpenStore(driver);
                WaitLoaded(driver);
                // Once "music" has been given, only "summer" is still offered.
                Assert.Equal(new[] { "summer" }, Field<List<string>>(driver.Top, "_packsLoadedBeforeShopping"));
            }
        }

        [Fact]
        public void LicencesComeFromTheStoresProductsAndPurchases()
        {
            // Storage is cleared without starting a driver, so the licences below are the only
            // ones on file.
            GameDriver.ClearStorage();
            var storage = new LicensesStorage();
            storage.UpdatOrAddLicese(new Product { ProductId = "summer", Price = "$0.99", Description = "Sunny pictures" });
            storage.UpdatOrAddLicese(new Product { ProductId = "music", Price = "$0.99" });
            storage.UpdatOrAddLicese(new Product { ProductId = "buy_all", Price = "$2.99" });
            // The purchase for "music" is added after its product, and the purchase is the one
            // that counts.
            storage.UpdatOrAddLicese(new Purchase { ProductId = "music" });
            storage.SaveAll();

            // A purchase outranks the offer of the same product.
            PackLicenseInformation music = storage.PackLicenseGet("music");
            Assert.True(music.Purchased);
            Assert.False(music.Available);
            Assert.Equal("0", music.Price);
            PackLicenseInformation summer = storage.PackLicenseGet("summer");
            Assert.True(summer.Available);
            Assert.False(summer.Purchased);
            Assert.Equal("$0.99", summer.Price);
            Assert.Equal("Sunny pictures", summer.Description);
            // The storage itself has no entry for an id it was never given.
            Assert.Null(storage.PackLicenseGet("autumn"));

            // The service reads them back from the file: offered and not bought are for sale; an
            // id the store never named is a free placeholder.
            var service = new IAPServiceAndroid(new InAppBillingServiceConnection(null, "key"), null, false);
            // Only offered and unbought products are returned, in the order they were added;
            // "music" is left out because it was bought.
            Assert.Equal(new[] { "summer", "buy_all" }, service.GetPacksLicensesAvailableForPurchase().Select(license => license.Key));
            // Unlike the storage, the service returns a placeholder for an unknown id: available,
            // not purchased, priced "0".
            PackLicenseInformation unknown = service.GetPackLicense("autumn");
            Assert.True(unknown.Available);
            Assert.False(unknown.Purchased);
            Assert.Equal("0", unknown.Price);
        }

        [Fact]
        public void PacksAreMarkedNewForOneDayFromWhenTheStoreFirstShowedThem()
        {
            // The driver is started only for its start-up effects on Singletons and storage, and
            // it is disposed of at the end.
            using (GameDriver.Start())
            {
                // The start recorded every pack; the store's first look starts their day.
                Assert.Equal(new[] { "first", "summer", "music" }, Singletons.NewPacksInfo.CheckNewPacks());

                // Timers set 23 and 25 hours back put "first" inside its day and "summer" past it,
                // while "music" keeps the timer recorded at start.
                Singletons.IsolatedStorage.SetPackTimer("first", DateTime.Now.AddHours(-23));
                Singletons.IsolatedStorage.SetPackTimer("summer", DateTime.Now.AddHours(-25));
                var later = new NewPacksInfo();
                // A new instance must read the storage before CheckNewPacks reflects the changed
                // timers.
                later.CheckIsolatedStorage();
                Assert.Equal(new[] { "first", "music" }, later.CheckNewPacks());

                // Once over, it stays over.
                var evenLater = new NewPacksInfo();
                // A third instance reading the same storage gives the same answer, so "summer"
                // does not come back.
                evenLater.CheckIsolatedStorage();
                Assert.Equal(new[] { "first", "music" }, evenLater.CheckNewPacks());
            }
        }
    }
}
