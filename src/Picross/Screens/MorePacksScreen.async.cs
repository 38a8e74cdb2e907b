/*
 * Loads and refreshes the pack store screen. LoadContent builds the fixed widgets and placements
 * once, then awaits ContentLoadAsync, which asks the licensing service for its listing and fills
 * the vertical scroll with packs still for sale, plus an optional Twitter pack. A tap on an item
 * or on the buy-all button runs PurchaseAsync, which buys through the licensing service and then
 * reloads the listing. LoadingFinished then compares the pack ids listed before and after the
 * purchase to tell whether the purchase went through. The _loading flag stays raised for the whole
 * round trip and gates drawing and input. When a purchase removes a pack from the list, the screen
 * exits.
 */
namespace Picross.Screens
{
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using MonoGameWidgets.Widgets.Common;
    using MonoGameWidgets.Widgets;
    using MobilePlatformSpecific;
    using Picross.Libwp8.Services;
    using Picross.Screens.Base;
    using Picross.Screens.ScreenMaps;
    using Picross.Libwp8.Resources.LevelIO.Readonly;

    public partial class MorePacksScreen
    {
        /// <summary>
        /// Any pack name left from an earlier visit is cleared, so a later exit reports only a pack
        /// bought during this visit. A pack gained here is kept: the store is activated again when
        /// the share dialog closes, right before it exits.
        /// </summary>
        public override async void OnScreenActivated()
        {
            if (!this._somePackIsBought)
            {
                Singletons.LastBoughtPack = string.Empty;
            }
            base.OnScreenActivated();
        }

        /// <summary>
        /// Because this method is async void, its caller resumes at the first await below.
        /// Everything after ContentLoadAsync runs only once the store listing has loaded. Until
        /// then Draw shows the spinner, because _loading starts true.
        /// </summary>
        public override async void LoadContent()
        {
            base.LoadContent();

            this.InputManager = this.ScreenManager.InputManager;
            this._viewport = this.ScreenManager.GraphicsDevice.Viewport;
            this._spriteBatch = this.ScreenManager.SpriteBatch;

            ContentManager contentManager = this.ScreenManager.Game.Content;

            this._screenMap = new MorePacksScreenMap(
                new Vector2(this._viewport.Width, this._viewport.Height))
                .Build();
            this._textModalDialogScreenMap = new TextModalDialogMap(
                new Vector2(
                    this.ScreenManager.GraphicsDevice.Viewport.Width,
                    this.ScreenManager.GraphicsDevice.Viewport.Height))
                .Build();
            this.headerText = new TextInfo(
                this._screenMap["header_text"],
                Singletons.Strings.MorePacksScreenHeader,
                this.FontPtSansBold42,
                this.ColorPrimary,
                0,
                false,
                false);

            // Background
            this._background = this.LoadTexture(Singletons.ResourcesStrings.SharedTextures.Bg);
            this._backgroundPlacement = this._screenMap["bg"];

            this.BackButtonShow(contentManager, this._screenMap);

            // Buy all button
            this._buyAllButton = new TextureButton(
                this.LoadTexture(Singletons.ResourcesStrings.MorePacksScreenTextures.BuyAllButton),
                this.ButtonBacklight,
                this._screenMap["buy_all_button"].Position,
                this._screenMap["buy_all_button"].Size,
                this._spriteBatch,
                false,
                true);
            // The task the lambda returns is discarded. PurchaseAsync raises _loading before its
            // first await, and HandleInput then stops passing taps on until the purchase finishes.
            this._buyAllButton.OnTap += () => this.PurchaseAsync("buy_all");

            this._buyAllBackground = new TextureInfo(
                this._screenMap["buy_all_bg"],
                this.LoadTexture(Singletons.ResourcesStrings.MorePacksScreenTextures.BuyAllBg));
            this._buyAllText = new TextInfo(
                this._screenMap["buy_all_text"],
                Singletons.Strings.MorePacksScreenBuyAll,
                this.FontPtSansBold36,
                Color.White,
                0,
                true,
                false);

            // loading texture 
            this._loadingFrame = new TextureInfo(
                this._screenMap["loadong_circle"],
                this.LoadTexture(Singletons.ResourcesStrings.SharedTextures.LoadingFrame1));
            // Each frame is loaded as the shared frame base name with a suffix from 1 to 8 and
            // stored at index i - 1. NextFrame cycles through them with a 1-based counter.
            this._loadingFrames = new Texture2D[8];
            for (int i = 1; i <= 8; i++)
            {
                this._loadingFrames[i - 1] = this.LoadTexture(Singletons.ResourcesStrings.SharedTextures.LoadingFramesGeneral + i);
            }

            // Coming soon
            this._comingSoonSign = new TextInfo(
                this._screenMap["coming_soon_sign"],
                Singletons.Strings.MorePacksScreenComingSoon,
                this.FontPtSansRegular40,
                Color.White,
                0,
                true,
                false);
            this._comingSoon = new TextureInfo(
                this._screenMap["coming_soon"],
                this.LoadTexture(Singletons.ResourcesStrings.MorePacksScreenTextures.ComingSoon));

            this._placementBgCap = this._screenMap["bg_cap"];
            this._bgCap = this.LoadTexture(Singletons.ResourcesStrings.SharedTextures.Bg);
            // This button uses the background texture over the cap area. HandleInput and Update
            // feed it only after loading is done, and ContentLoadAsync stretches its size when the
            // buy-all strip is shown.
            this._bgCapButton = new TextureButton(
                this._bgCap,
                this.ButtonBacklight,
                this._placementBgCap.Position,
                this._placementBgCap.Size,
                this._spriteBatch,
                false,
                false);

            this._licensingService = Singletons.PackLicensingService;
            this._verticalScroll = new MonoVerticalScroll();

            // These are the ids of packs marked new; each PackPurchaseElement shows its new badge
            // when its pack id is in this list.
            this.newPacksId = Singletons.NewPacksInfo.CheckNewPacks();
            
            await this.ContentLoadAsync();

            // The bool constructor sets this flag when a screen is resurrected after sharing. The
            // result dialog is shown only after the listing has loaded, and the flag is then
            // cleared so the dialog does not appear twice.
            if (this._isTwitterSharingJustDone)
            {
                this.OnTwitterSharingCompleted(this._sharingSucceed);
                this._isTwitterSharingJustDone = false;
            }
        }

        /// <summary>
        /// The scroll is rebuilt from scratch on each call, so a reload after a purchase lists only
        /// what is still for sale.
        /// </summary>
        private async Task ContentLoadAsync()
        {
            this._loading = true;
            this._verticalScroll.Clear();
            
            await this._licensingService.LoadListOfItems();
            var downloadedPacks = this._licensingService.GetPacksAvailableForPurchase();
            var packInfos = Singletons.LevelsRepository.GetLevelPacks();
            var allPackLicense = this._licensingService.GetPackLicense("buy_all");

            // When the bundle is already owned, no item is added and the after-list stays empty.
            // LoadingFinished then treats every id listed before as gone, and the first of them
            // becomes LastBoughtPack. On a first load nothing was listed before, so nothing is
            // reported.
            if (allPackLicense.Purchased)
            {
                this.LoadingFinished();
                this._buyAllAvailable = false;
                return;
            }

            this._buyAllAvailable = allPackLicense.Available;

            // if buyall is available then need to set offset for other items
            this._placementBgCap = this._screenMap["bg_cap"];

            // A fresh resource set is built on each load, so the PlacementMoveDown shifts below do
            // not pile up across reloads.
            this._packPurchaseElementResources = new PackPurchaseElementResources()
            {
                PlacementIconDownload = this._screenMap["verticalScrollItem_DowloadIcon"],
                PlacementIconNewRight = this._screenMap["verticalScrollItem_NewRight"],
                PlacementIconNewLeft = this._screenMap["verticalScrollItem_NewLeft"],
                PlacementImage = this._screenMap["verticalScrollItem_Image"],
                PlacementName = this._screenMap["verticalScrollItem_Name"],
                PlacementDescription = this._screenMap["verticalScrollItem_Description"],
                PlacementPrice = this._screenMap["verticalScrollItem_Price"],
                IconNewRight = this.LoadTexture(Singletons.ResourcesStrings.MorePacksScreenTextures.IconNewRight),
                IconNewLeft = this.LoadTexture(Singletons.ResourcesStrings.MorePacksScreenTextures.IconNewLeft),
                ButtonBacklight = this.ButtonBacklight,
                IconDowload = this.LoadTexture(Singletons.ResourcesStrings.MorePacksScreenTextures.IconDownload),
                IconImage = this.LoadTexture(Singletons.ResourcesStrings.MorePacksScreenTextures.BoxOrange),
                FontPackName = this.FontPtSansBold30,
                FontPackDescription = this.FontPtSansRegular20,
                FontPackPrice = this.FontPtSansRegular24,
                BoxColor = BoxColor.Orange,
            };

            if (this._buyAllAvailable)
            {
                this._buyAllPriceText = new TextInfo(
                    this._screenMap["buy_all_price_text"],
                    allPackLicense.Price,
                    this.FontPtSansBold30,
                    Color.White,
                    0,
                    true,
                    false);

                // Example: with an offset height of 100, the cap grows from height h to h + 100 at
                // the same position, and a name placed at Y 40 moves to Y 140. Every item
                // placement is shifted by the same amount.
                float buyAllOffset = this._screenMap["bg_cap_buy_all_offset"].Size.Y;
                this._placementBgCap = new ElementPlacementInfo(
                    new Vector2(this._placementBgCap.Size.X, this._placementBgCap.Size.Y + buyAllOffset),
                    this._placementBgCap.Position);
                this._bgCapButton.Size = this._placementBgCap.Size;
                this._packPurchaseElementResources.PlacementIconDownload = this.PlacementMoveDown(
                    this._packPurchaseElementResources.PlacementIconDownload, buyAllOffset);
                this._packPurchaseElementResources.PlacementIconNewRight = this.PlacementMoveDown(
                    this._packPurchaseElementResources.PlacementIconNewRight, buyAllOffset);
                this._packPurchaseElementResources.PlacementIconNewLeft = this.PlacementMoveDown(
                    this._packPurchaseElementResources.PlacementIconNewLeft, buyAllOffset);
                this._packPurchaseElementResources.PlacementImage = this.PlacementMoveDown(
                    this._packPurchaseElementResources.PlacementImage, buyAllOffset);
                this._packPurchaseElementResources.PlacementName = this.PlacementMoveDown(
                    this._packPurchaseElementResources.PlacementName, buyAllOffset);
                this._packPurchaseElementResources.PlacementDescription = this.PlacementMoveDown(
                    this._packPurchaseElementResources.PlacementDescription, buyAllOffset);
                this._packPurchaseElementResources.PlacementPrice = this.PlacementMoveDown(
                    this._packPurchaseElementResources.PlacementPrice, buyAllOffset);
            }

            // The top spacer is a blank NullWidget row as tall as the spacer placement. It goes
            // straight into the scroll and not through AddVerticalScrollItem, so it counts toward
            // neither _packsLoadedAfterShopping nor _scrollHasAnyItem.
            this._verticalScroll.AddVerticalScrollItem(
                new WidgetVerticalScrollItem(
                    this._spriteBatch,
                    new NullWidget(),
                    this._screenMap["verticalScroll_TopSpacer"].Size.Y));

            // The dictionary is keyed by license Key and serves only as a membership test on those
            // keys. ToDictionary throws if the service returns two packs with the same key.
            var dict = downloadedPacks.ToDictionary(q => q.Key);

            // The Twitter pack is offered only until GetPackForTwitt sets IsPackForTwittMined. Its
            // license is made up locally rather than taken from the store, and it is placed first
            // after the spacer.
            if (!Singletons.IsolatedStorage.IsPackForTwittMined)
            {
                GamePackInfo packInfo = packInfos.FirstOrDefault(p => p.IsPackForTwitt);

                if (packInfo != null)
                {
                    var packLicense = new PackLicenseInformation
                    {
                        Price = Singletons.Strings.TwitterGetItForTwitt,
                        Available = true,
                        Purchased = false,
                        Key = packInfo.PackId,
                        Description = string.Empty
                    };
                    ElementPlacementInfo elementPlacementInfo = this._screenMap["verticalScrollItem_icon_twitter"];
                    Texture2D icon = this.LoadTexture(Singletons.ResourcesStrings.MorePacksScreenTextures.IconTwitter);
                    var additionalIcon = new TextureInfo(elementPlacementInfo, icon);

                    this.AddVerticalScrollItem(packLicense, packInfo, () => this.GetPackForTwitt(packInfo.PackId), additionalIcon);
                }
            }

            foreach (GamePackInfo packInfo in packInfos)
            {
                // add downloadable pack
                if (dict.ContainsKey(packInfo.PackId) && !packInfo.IsPackForTwitt)
                {
                    var packLicense = this._licensingService.GetPackLicense(packInfo.PackId);

                    if (!packInfo.IsFreePack && !packLicense.Purchased)
                    {
                        this.AddVerticalScrollItem(
                            packLicense,
                            packInfo,
                            () => this.PurchaseAsync(packLicense.Key));
                    }
                }
            }
            float spacerOffset = this._screenMap["bg_cap"].Size.Y;
            float buyAllButtonOffset = this._buyAllAvailable ? this._screenMap["bg_cap_buy_all_offset"].Size.Y : 0;

            // The scroll starts below the cap, plus the buy-all strip when that strip is shown.
            // For example, a cap of 200 and a strip of 100 give 300.
            var scrollOffset = spacerOffset + buyAllButtonOffset;

            this._verticalScroll.Initialize(scrollOffset);
            // Only packs added through AddVerticalScrollItem count here. When there are none, Draw
            // shows the coming soon sign instead of the list.
            this._scrollHasAnyItem = this._packsLoadedAfterShopping.Any();
            this.LoadingFinished();
        }

        /// <summary>
        /// Setting _exitAfterLoading keeps LoadingFinished from lowering _loading, so the spinner
        /// stays up until this method decides whether to exit or resume. _somePackIsBought is
        /// cleared first so that only the reload below can report a purchase.
        /// </summary>
        private async Task PurchaseAsync(string key)
        {
            this._loading = true;
            this._exitAfterLoading = true;
            this._somePackIsBought = false;

            await this._licensingService.Buy(key);
            await Task.Delay(50);
            await this.ContentLoadAsync();

            // LoadingFinished sets this flag when a pack listed before the purchase is missing
            // after the reload. If no listed pack disappeared, the screen stays and input is
            // enabled again.
            if (this._somePackIsBought)
            {
                this._licensingService.GetPackLicense("buy_all");
                this.ExitScreen();
            }
            else
            {
                this.ScreenManager.ResetActivityDetect();
                this._loading = false;
            }
        }
    }
}
