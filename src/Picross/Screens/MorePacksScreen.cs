/*
 * Holds the pack store screen's state, drawing, input and Twitter pack flow, together with the
 * scroll row widget that shows one pack. Each frame, Update and HandleInput drive either the
 * loading spinner or the live widgets, depending on _loading. Draw picks one of three views: the
 * spinner, the pack list or the coming soon sign. Choosing the Twitter pack marks it taken and
 * starts a share; on completion a dialog appears whose close action records the pack as bought and
 * exits the screen. Only the sharing-done flag survives tombstoning: Resurrect builds a new screen
 * from it, and LoadContent then shows the result dialog.
 */
namespace Picross.Screens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Xna.Framework.Graphics;
    using MobilePlatformSpecific;
    using MonoGameWidgets.Utils;
    using MonoGameWidgets.Widgets;
    using MonoGameWidgets.Widgets.Common;
    using Picross.Libwp8.Resources.LevelIO.Readonly;
    using Picross.Libwp8.Services;
    using Picross.Screens.Base;
    using Picross.Screens.ScreenMaps;
    using Microsoft.Xna.Framework;

    public partial class MorePacksScreen : GameScreen, IThombstonable<MorePacksScreen>
    {
        MonoVerticalScroll _verticalScroll;
        PackLicensingServiceBase _licensingService;

        private ScreenMap _screenMap;
        private TextInfo headerText;
        private Texture2D _background;
        private ElementPlacementInfo _backgroundPlacement;

        private TextureInfo _comingSoon;
        private TextInfo _comingSoonSign;
        private TextureInfo _loadingFrame;
        private Texture2D[] _loadingFrames;
        /// <summary>
        /// This is the 1-based index of the current loading frame; NextFrame wraps it after the
        /// last frame.
        /// </summary>
        private short _currentFrame = 1;
        /// <summary>
        /// The field defaults to DateTime.MinValue, so the first Update while loading advances the
        /// frame at once.
        /// </summary>
        private DateTime _lastFrameChanging;
        /// <summary>
        /// Milliseconds each loading frame stays on screen. At 150 ms, the eight frames loop about
        /// every 1.2 seconds.
        /// </summary>
        private int _oneFrameShowingTime = 150;

        private Viewport _viewport;
        private SpriteBatch _spriteBatch;
        /// <summary>
        /// Starts true, so the spinner shows and widget input is ignored until the first listing
        /// has loaded.
        /// </summary>
        private bool _loading = true;
        /// <summary>
        /// PurchaseAsync sets this, so LoadingFinished leaves _loading raised for the whole
        /// purchase round trip.
        /// </summary>
        private bool _exitAfterLoading;
        private bool _scrollHasAnyItem;
        private ElementPlacementInfo _placementBgCap;
        private Texture2D _bgCap;
        private TextureButton _bgCapButton;
        /// <summary>
        /// True when a purchase or the Twitter pack was recorded in LastBoughtPack during this
        /// visit. OnScreenActivated then keeps that name instead of clearing it.
        /// </summary>
        private bool _somePackIsBought;

        private bool _buyAllAvailable;
        private TextureInfo _buyAllBackground;
        private TextureButton _buyAllButton;
        private TextInfo _buyAllText;
        private TextInfo _buyAllPriceText;
        /// <summary>
        /// Pack ids listed by the previous load and by the load in progress. LoadingFinished
        /// compares the two lists to find a pack that vanished after a purchase, then swaps them.
        /// </summary>
        List<string> _packsLoadedBeforeShopping = new List<string>();
        List<string> _packsLoadedAfterShopping = new List<string>();
        List<string> newPacksId;

        private PackPurchaseElementResources _packPurchaseElementResources;

        private ScreenMap _textModalDialogScreenMap;
        private string _packForTwittId;
        private bool _isTwitterSharingJustDone;
        private bool _sharingSucceed;

        public MorePacksScreen()
        {
        }

        /// <summary>
        /// Resurrect uses this constructor. SocialShare.SharingSucceed is read here at
        /// construction, and LoadContent later passes it to OnTwitterSharingCompleted.
        /// </summary>
        public MorePacksScreen(bool isTwitterSharingJustDone)
        {
            this._isTwitterSharingJustDone = isTwitterSharingJustDone;

            this._sharingSucceed = SocialShare.SharingSucceed;
        }

        /// <summary>
        /// Wraps a pack in a PackPurchaseElement built from the current
        /// _packPurchaseElementResources, so it must run after ContentLoadAsync has built them.
        /// Each row is as tall as the item image placement, and the pack id is recorded for the
        /// purchase check in LoadingFinished.
        /// </summary>
        private void AddVerticalScrollItem(
            PackLicenseInformation packLicense,
            GamePackInfo packInfo,
            Action action,
            TextureInfo additionalImage = null)
        {
            var element = new PackPurchaseElement(
                this._spriteBatch,
                packLicense,
                packInfo,
                this.newPacksId,
                this._packPurchaseElementResources,
                action,
                additionalImage);
            var scrollItem = new WidgetVerticalScrollItem(
                this._spriteBatch,
                element,
                this._screenMap["verticalScrollItem_Image"].Size.Y);
            this._verticalScroll.AddVerticalScrollItem(scrollItem, true);
            this._packsLoadedAfterShopping.Add(packInfo.PackId);
        }

        /// <summary>
        /// Detects a purchase by what disappeared: every id in the current listing is removed from
        /// the previous list, and any id left over was bought. Example: before [A, B, C] and after
        /// [A, C] leaves [B], so B becomes LastBoughtPack. On the first load the previous list is
        /// empty and the check is skipped.
        /// </summary>
        private void LoadingFinished()
        {
            if (this._packsLoadedBeforeShopping.Any())
            {
                foreach (string packId in this._packsLoadedAfterShopping)
                {
                    this._packsLoadedBeforeShopping.Remove(packId);
                }

                if (this._packsLoadedBeforeShopping.Any())
                {
                    // When several packs are gone, for instance after the whole set was bought,
                    // only the first one is reported.
                    Singletons.LastBoughtPack = this._packsLoadedBeforeShopping[0];
                    this._somePackIsBought = true;
                }
            }

            // The ids from this load become the baseline for the next load, and a new list starts
            // collecting the next load's ids.
            this._packsLoadedBeforeShopping = this._packsLoadedAfterShopping;
            this._packsLoadedAfterShopping = new List<string>();

            // During a purchase _loading stays raised here, and PurchaseAsync either exits the
            // screen or lowers the flag itself.
            if (!this._exitAfterLoading)
            {
                this.ScreenManager.ResetActivityDetect(1f);
                this._loading = false;
            }
        }

        /// <summary>
        /// Returns a copy shifted down by the offset with its size unchanged. ElementPlacementInfo
        /// takes the size first and the position second.
        /// </summary>
        private ElementPlacementInfo PlacementMoveDown(ElementPlacementInfo placement, float offset)
        {
            return new ElementPlacementInfo(
                placement.Size,
                new Vector2(placement.Position.X, placement.Position.Y + offset));
        }

        /// <summary>
        /// The pack is marked taken in storage before the share starts, so it is not offered again
        /// whatever the share's outcome. The sharing flag is raised so Thombstone stores it if the
        /// app is suspended during the share. The pack id is kept for the completion dialog.
        /// </summary>
        private void GetPackForTwitt(string packId)
        {
            this._packForTwittId = packId;
            Singletons.IsolatedStorage.IsPackForTwittMined = true;
            this._isTwitterSharingJustDone = true;

            var socialShare = new SocialShare(this.OnTwitterSharingCompleted);
            socialShare.Twitter(
                Singletons.Strings.ShareMessageTitle,
                Singletons.Strings.ShareMessage,
                Singletons.Strings.ShareUrl);
        }

        /// <summary>
        /// The message is wrapped to the width of the text placement. When onExitStore is given,
        /// closing the dialog runs it, removes the dialog and exits this screen; otherwise closing
        /// only removes the dialog.
        /// </summary>
        private TextModalDialog BuildCommonDialog(string title, string message, Action onExitStore = null)
        {
            TextInfo messageText = new TextInfo(
                this._textModalDialogScreenMap["dialog_small_text"],
                message,
                this.FontPtSansRegular31,
                Singletons.Design.FontPrimary,
                this._textModalDialogScreenMap["dialog_small_text"].Size.X,
                false,
                false).SplitTextByWidth();
            TextInfo titleText = new TextInfo(
                this._textModalDialogScreenMap["dialog_small_header"],
                title,
                this.FontPtSansBold42,
                Singletons.Design.FontPrimary,
                0,
                true,
                false);

            TextModalDialog dialog = new TextModalDialog(messageText, titleText, DialogSize.Small);
            Action onClose = () =>
            {
                dialog.OnScreenDeactivate();
                if (onExitStore != null)
                {
                    onExitStore();
                    this.ScreenManager.RemoveScreen(dialog, true, false);
                    this.ExitScreen(false, false);
                    return;
                }

                this.ScreenManager.RemoveScreen(dialog, false, false);
            };
            dialog.AddRightButton(onClose, this.LoadTexture(Singletons.ResourcesStrings.SharedTextures.PopupArrow));
            return dialog;
        }

        private void OpenTwittPack(string packId)
        {
            Singletons.LastBoughtPack = packId;
            this._somePackIsBought = true;
        }

        /// <summary>
        /// Both outcomes pass the same close action, so the pack is recorded either way; only the
        /// title and the message differ.
        /// </summary>
        private void OnTwitterSharingCompleted(bool succeed)
        {
            TextModalDialog dialog;
            this.ScreenManager.ResetActivityDetect(1f);

            if (succeed)
            {
                dialog = this.BuildCommonDialog(
                    Singletons.Strings.SharingSucceedTitle,
                    Singletons.Strings.SharingSucceedMessage,
                    () => this.OpenTwittPack(this._packForTwittId));
            }
            else
            {
                dialog = this.BuildCommonDialog(
                    Singletons.Strings.OopsTitle,
                    Singletons.Strings.TwitterSharingFailed,
                    () => this.OpenTwittPack(this._packForTwittId));
            }

            this.AddScreen(dialog);
        }

        /// <summary>
        /// While loading, no widget gets input, and a back press is marked handled.
        /// </summary>
        public override void HandleInput()
        {
            base.HandleInput();

            if (!this._loading)
            {
                if (this._buyAllAvailable)
                {
                    this._buyAllButton.HandleInput(this.InputManager);
                }

                this._bgCapButton.HandleInput(this.InputManager);
                this._verticalScroll.HandleInput(this.InputManager);
            }
            else if (this.InputManager.BackPressed)
            {
                this.InputManager.SetBackHandled();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // One batch with the screen's scale matrix covers everything drawn here, including
            // base.Draw, which runs before End.
            this._spriteBatch.BeginP(SpriteSortMode.Deferred, null, null, null, null, null, this.ScreenManager.ScaleMatrix);
            XnaExtensions.Draw(this._spriteBatch, this._background, this._backgroundPlacement, Singletons.Design.BackgroundPrimary);

            if (this._loading)
            {
                // While loading, the background is drawn a second time without the colour
                // argument, and ActivityDetected is set on every loading frame.
                XnaExtensions.Draw(this._spriteBatch, this._background, this._backgroundPlacement);
                XnaExtensions.Draw(this._spriteBatch, this._loadingFrame.Texture, this._loadingFrame.Placement);
                this.ScreenManager.ActivityDetected = true;
            }
            else if (this._scrollHasAnyItem)
            {
                this._verticalScroll.Draw(gameTime);
                // The cap is drawn after the scroll, so rows scrolled up into the cap area are
                // covered. The buy-all strip is then drawn on top of the cap.
                XnaExtensions.Draw(this._spriteBatch, this._bgCap, this._placementBgCap, Singletons.Design.BackgroundPrimary);

                if (this._buyAllAvailable)
                {
                    XnaExtensions.Draw(this._spriteBatch, this._buyAllBackground.Texture, this._buyAllBackground.Placement);
                    this._buyAllButton.Draw(gameTime);
                    this._spriteBatch.DrawStringCentered(this._buyAllText.Font, this._buyAllText.Text, this._buyAllText.Placement, this._buyAllText.Color);
                    this._spriteBatch.DrawStringCentered(this._buyAllPriceText.Font, this._buyAllPriceText.Text, this._buyAllPriceText.Placement, this._buyAllPriceText.Color);
                }
            }
            else
            {
                XnaExtensions.Draw(this._spriteBatch, this._comingSoon.Texture, this._comingSoon.Placement);
                this._spriteBatch.DrawStringCentered(this._comingSoonSign.Font, this._comingSoonSign.Text, this._comingSoonSign.Placement, this._comingSoonSign.Color);
            }

            // The header is drawn after the list, the cap and the loading view, so it sits above
            // them.
            this._spriteBatch.DrawStringCentered(this.headerText.Font, this.headerText.Text, this.headerText.Placement, this.headerText.Color);

            base.Draw(gameTime);
            this._spriteBatch.End();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.ShowBackButton = !this._loading;

            // Loading frames advance on wall-clock time rather than gameTime: once more than 150
            // ms have passed since the last change, the next frame is shown.
            if (this._loading)
            {
                if (DateTime.Now.Subtract(this._lastFrameChanging).TotalMilliseconds > this._oneFrameShowingTime)
                {
                    this._lastFrameChanging = DateTime.Now;
                    this.NextFrame();
                }
            }
            else
            {
                this._verticalScroll.Update(gameTime);
                this._bgCapButton.Update(gameTime);

                if (this._buyAllAvailable)
                {
                    this._buyAllButton.Update(gameTime);
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Example: frame 8 becomes 9, which exceeds the 8 textures, so it wraps to 1 and index 0
        /// is shown. The first call moves from 1 to 2, because the first texture shown comes from
        /// LoadingFrame1.
        /// </summary>
        private void NextFrame()
        {
            this._currentFrame++;
            if (this._currentFrame > this._loadingFrames.Length)
            {
                this._currentFrame = 1;
            }

            this._loadingFrame.Texture = this._loadingFrames[this._currentFrame - 1];
        }

        /// <summary>
        /// Placements, textures and fonts shared by every pack row of one load. ContentLoadAsync
        /// rebuilds this set and shifts its placements down when the buy-all strip is shown.
        /// </summary>
        private class PackPurchaseElementResources
        {
            public ElementPlacementInfo PlacementIconDownload;

            public ElementPlacementInfo PlacementIconNewRight;

            public ElementPlacementInfo PlacementIconNewLeft;

            public ElementPlacementInfo PlacementImage;

            public ElementPlacementInfo PlacementName;

            public ElementPlacementInfo PlacementDescription;

            public ElementPlacementInfo PlacementPrice;

            public Texture2D IconNewLeft;

            public Texture2D IconNewRight;

            public Texture2D IconDowload;

            public Texture2D ButtonBacklight;

            public Texture2D IconImage;

            public BoxColor BoxColor;

            public SpriteFont FontPackName;

            public SpriteFont FontPackDescription;

            public SpriteFont FontPackPrice;
        }

        /// <summary>
        /// One pack row in the scroll. Its placements hold positions relative to the row; the
        /// scroll passes the row's offset in through SetDrawOffset, and Update and Draw add that
        /// offset to each position.
        /// </summary>
        private class PackPurchaseElement : IWidget
        {
            #region Fields

            private readonly PackLicenseInformation _packLicense;
            private readonly GamePackInfo _packInfo;

            private readonly ElementPlacementInfo _placementImage;
            private readonly ElementPlacementInfo _placementName;
            private readonly ElementPlacementInfo _placementDescription;
            private readonly ElementPlacementInfo _placementPrice;

            private readonly ElementPlacementInfo _placementDowloadIcon;
            private readonly ElementPlacementInfo _placementNewIcon;
            private readonly SpriteBatch _spriteBatch;
            private Vector2 _offset = Vector2.Zero;

            private readonly SpriteFont _fontPackName;
            private readonly SpriteFont _fontPackPrice;
            private readonly SpriteFont _fontPackDescription;
            private readonly string _itemDescription;

            private readonly bool _new;

            private readonly TextureButton _dowloadButton;
            private readonly TextureButton _packImageAsButton;
            private TextureInfo _additinalImage;

            #endregion

            public PackPurchaseElement(
                SpriteBatch spriteBatch, 
                PackLicenseInformation packLicense,
                GamePackInfo packInfo,
                List<string> newPacksId,
                PackPurchaseElementResources resources,
                Action onDownloadTap,
                TextureInfo additionalImage = null)
            {
                this._additinalImage = additionalImage;
                this._spriteBatch = spriteBatch;

                // Placements are copied at construction, so later reassignments of the resource
                // fields do not move rows that already exist.
                this._placementDowloadIcon = resources.PlacementIconDownload;
                this._placementImage = resources.PlacementImage;
                this._placementName = resources.PlacementName;
                this._placementDescription = resources.PlacementDescription;
                this._placementPrice = resources.PlacementPrice;
                this._placementNewIcon = resources.PlacementIconNewLeft;

                this._packLicense = packLicense;
                this._packInfo = packInfo;

                this._itemDescription = string.Empty;
                // Draw skips a null or empty description.
                this._itemDescription = this._packLicense.Description;
                this._fontPackName = resources.FontPackName;
                this._fontPackPrice = resources.FontPackPrice;
                this._fontPackDescription = resources.FontPackDescription;

                Texture2D dowloadIconTexture = resources.IconDowload;
                Texture2D buttonBacklightTexture = resources.ButtonBacklight;
                Texture2D imageTexture = resources.IconImage;

                this._dowloadButton = new TextureButton(
                    dowloadIconTexture,
                    buttonBacklightTexture,
                    this._placementDowloadIcon.Position,
                    this._placementDowloadIcon.Size,
                    this._spriteBatch);

               
                this._packImageAsButton = new TextureButton(
                    imageTexture,
                    buttonBacklightTexture,
                    this._placementImage.Position,
                    this._placementImage.Size,
                    this._spriteBatch);
                // Tapping either the download icon or the pack image runs the same action. The new
                // badge is drawn as the image's second texture.
                this._packImageAsButton.SecondTexture = resources.IconNewLeft;
                this._packImageAsButton.OnTap += onDownloadTap;
                this._dowloadButton.OnTap += onDownloadTap;

                if (newPacksId.Contains(packInfo.PackId))
                {
                    _new = true;
                }
            }

            #region Implementation of IWidget

            public void HandleInput(InputManager inputManager)
            {
                this._dowloadButton.HandleInput(inputManager);
                this._packImageAsButton.HandleInput(inputManager);
            }

            /// <summary>
            /// Both buttons and the badge are moved to their placement plus the offset on every
            /// Update. Draw therefore needs an Update before it to show them at the scrolled
            /// position. The badge is shown only for packs in newPacksId.
            /// </summary>
            public void Update(GameTime gameTime)
            {
                Vector2 buttonOffset = new Vector2(
                    this._placementDowloadIcon.Position.X + this._offset.X, this._placementDowloadIcon.Position.Y + this._offset.Y);

                this._dowloadButton.UpdatePosition(buttonOffset);
                this._dowloadButton.Update(gameTime);

                Vector2 imageOffset = new Vector2(
                  this._placementImage.Position.X + this._offset.X, this._placementImage.Position.Y + this._offset.Y);

                this._packImageAsButton.UpdatePosition(imageOffset);

                Vector2 newIconOffset = new Vector2(
                 this._placementNewIcon.Position.X + this._offset.X, this._placementNewIcon.Position.Y + this._offset.Y);

                this._packImageAsButton.UpdateSecondTexturePosition(newIconOffset);

                this._packImageAsButton.ShowSecondTexture = this._new;

                this._packImageAsButton.Update(gameTime);
            }

            /// <summary>
            /// Texts and the optional extra icon are positioned here from the same offset. The
            /// price string is drawn as given, for example the Twitter text on the Twitter pack's
            /// row.
            /// </summary>
            public void Draw(GameTime gameTime)
            {
                this._dowloadButton.Draw(gameTime);
                this._packImageAsButton.Draw(gameTime);

                Vector2 namePosition = new Vector2(
                   this._placementName.Position.X + this._offset.X, this._placementName.Position.Y + this._offset.Y);

                Vector2 descriptionPosition = new Vector2(
                   this._placementDescription.Position.X + this._offset.X, this._placementDescription.Position.Y + this._offset.Y);

                Vector2 pricePosition = new Vector2(
                   this._placementPrice.Position.X + this._offset.X, this._placementPrice.Position.Y + this._offset.Y);

                this._spriteBatch.DrawStringScaled(this._fontPackName, this._packInfo.Name, namePosition, Singletons.Design.FontPrimary);
                if (!string.IsNullOrEmpty(this._itemDescription))
                {
                    this._spriteBatch.DrawStringScaled(this._fontPackDescription, this._itemDescription, descriptionPosition, Singletons.Design.FontPrimary);
                }

                this._spriteBatch.DrawStringScaled(this._fontPackPrice, this._packLicense.Price, pricePosition, Singletons.Design.FontPrimary);

                if (this._additinalImage != null)
                {
                    var placememt = new ElementPlacementInfo(
                        this._additinalImage.Size,
                        new Vector2(
                            this._additinalImage.Position.X + this._offset.X,
                            this._additinalImage.Position.Y + this._offset.Y));
                    this._spriteBatch.Draw(this._additinalImage.Texture, placememt);
                }
            }


            public void SetDrawOffset(Vector2 offset)
            {
                this._offset = offset;
            }

            #endregion
        }

        private enum BoxColor
        {
            Orange,

            Blue,

            Grren,
        }

        private void SelectBoxColor(GamePackInfo packInfo, ref BoxColor boxColor, ref Texture2D boxTexture)
        {
            boxColor = BoxColor.Orange;
        }

        /// <summary>
        /// Only the sharing flag is saved. The sharing result is read again from SocialShare when
        /// Resurrect calls the bool constructor.
        /// </summary>
        public void Thombstone(IScreenMemento m)
        {
            m.Store("isTwitterSharingJustDone", this._isTwitterSharingJustDone);
        }

        public MorePacksScreen Resurrect(IScreenMemento m)
        {
            return new MorePacksScreen(m.Read<bool>("isTwitterSharingJustDone"));
        }
    }
}
