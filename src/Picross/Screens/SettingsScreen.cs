/*
 * Builds and runs a scrollable settings screen. LoadContent reads layout rectangles from a
 * settings screen map sized to the viewport and builds four scroll items, in this order: reset,
 * feedback, rate and credits. Each item has a tinted background, a header, wrapped body text and
 * one texture button. Taps open other screens, start the email or rating helpers, or push modal
 * dialogs that are laid out from a shared dialog map and then replace or remove themselves.
 * LoadContent must run before Draw, Update or HandleInput, because those use the fields it
 * assigns.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGameWidgets.Widgets;
using MonoGameWidgets.Widgets.Common;
using MobilePlatformSpecific;
using Picross.Libwp8.Scroll;
using Picross.Libwp8.Services;
using Picross.Screens.Base;
using Newtonsoft.Json;
using Picross.Screens.ScreenMaps;
using MonoGame.Framework;
using Microsoft.Xna.Framework.Input;
using System.Threading.Tasks;

namespace Picross.Screens
{
    /// <summary>
    /// Screen whose tap handlers push, replace and remove modal dialogs through ScreenManager.
    /// Nothing is written to or read from the memento when the screen is tombstoned.
    /// </summary>
    public class SettingsScreen : GameScreen, IThombstonable<SettingsScreen>
    {
        /// <summary>
        /// Holds the four items in the order they are added; it is only initialized after all of
        /// them are added.
        /// </summary>
        private MonoVerticalScroll _verticalScroll;
        /// <summary>
        /// Full-screen background rectangle from the "bg" key, drawn first in every frame.
        /// </summary>
        private ElementPlacementInfo _backgroundPosition;
        private Viewport _viewport;
        private SpriteBatch _spriteBatch;
        private TextInfo _header;
        /// <summary>
        /// Strip behind the screen title; its height is also the offset given to the scroll's
        /// Initialize.
        /// </summary>
        private ElementPlacementInfo _headerCap;
        /// <summary>
        /// Built once in LoadContent; every dialog reads its "dialog_header" and "dialog_text"
        /// placements from here, so dialogs share the same layout.
        /// </summary>
        private ScreenMap _dialogMap;

        public override void LoadContent()
        {
            base.LoadContent();
            // The viewport's width and height size both the screen map and the dialog map.
            _viewport = ScreenManager.GraphicsDevice.Viewport;
            _spriteBatch = ScreenManager.SpriteBatch;
            var contentManager = ScreenManager.Game.Content;

            // Every named placement used below comes from this map, keyed by string.
            var screenMap = new SettingsScreenMap(new Vector2(_viewport.Width, _viewport.Height))
                .Build();
            _dialogMap = new ModalDialogMap(new Vector2(_viewport.Width, _viewport.Height)).Build();

            _backgroundPosition = screenMap["bg"];
            var element_bg = screenMap["element_bg"];
            var element_button_1 = screenMap["element_button_1"];
            var element_button_2 = screenMap["element_button_2"];
            var reset_header = screenMap["reset_header"];
            var reset_text = screenMap["reset_text"];
            var rate_header = screenMap["rate_header"];
            var rate_text = screenMap["rate_text"];
            var feedback_header = screenMap["feedback_header"];
            var feedback_text = screenMap["feedback_text"];
            var restore_header = screenMap["restore_header"];
            var restore_text = screenMap["restore_text"];
            _headerCap = screenMap["header_cap"];

            _verticalScroll = new MonoVerticalScroll();

            // Body text wraps at 72% of the virtual width; for example, a virtual width of 480
            // gives 345.6.
            var maxBodyWidth = Singletons.Screen.VirtualSize.X * 0.72F;

            // Title text; Draw centers it on its placement rather than drawing it through the
            // scroll.
            _header = new TextInfo(
                screenMap["ScreenHeader"],
                Singletons.Strings.SettingsScreenHeader,
                FontPtSansBold42,
                ColorPrimary);

            #region Reset
            {
                // One background texture tinted with the red design colour; it fills the item's
                // element_bg area.
                var container = new TextureInfo[]
                                {
                                    new TextureInfo(element_bg, Background, Singletons.Design.BackgroundRed)
                                };
                // The header is drawn as a single line, while the body is split into lines no
                // wider than maxBodyWidth.
                var texts = new[]
                            {
                                new TextInfo(reset_header, Singletons.Strings.SettingsScreenResetHeader,
                                    FontPtSansRegular34, ColorHeaderRed),
                                new TextInfo(reset_text, Singletons.Strings.SettingsScreenResetLine, FontPtSansRegular24,
                                    ColorPrimary, maxBodyWidth)
                                    .SplitTextByWidth()
                            };
                var resetButtonTexture = LoadTexture(Singletons.ResourcesStrings.SettingsScreenTextures.Reset);
                // Uses element_button_1's position and size, the same slot the rate and credits
                // buttons use.
                var resetButton = new TextureButton(resetButtonTexture, ButtonBacklight,
                    element_button_1.Position, element_button_1.Size, ScreenManager.SpriteBatch);

                // Tapping opens the reset confirmation dialog; nothing is deleted until that
                // dialog's right button is pressed.
                resetButton.OnTap += ResetButtonOnOnTap;
                var scrollElement = new BaseVerticalScrollElement(_spriteBatch, container, texts, new[] { resetButton });
                // Every item gets the height of element_bg, so all four items are the same height.
                var verticalScrollItem = new WidgetVerticalScrollItem(_spriteBatch, scrollElement,
                    element_bg.Size.Y);
                // Adding order is the display order within the scroll.
                _verticalScroll.AddVerticalScrollItem(verticalScrollItem);
            }
            #endregion

            // Kept outside the feedback block so the credits item can reuse the same background
            // array.
            TextureInfo[] feedbackContainer;

            #region Feedback

            {
                var container = new TextureInfo[]
                                {
                                    new TextureInfo(element_bg, Background, Singletons.Design.BackgroundGreen)
                                };
                // The credits item shares this green background array instance with the feedback
                // item.
                feedbackContainer = container;
                var texts = new[]
                            {
                                new TextInfo(feedback_header, Singletons.Strings.SettingsScreenFeedbackHeader,
                                    FontPtSansRegular34, ColorHeaderGreen),
                                new TextInfo(feedback_text, Singletons.Strings.SettingsScreenFeedbackLine1,
                                    FontPtSansRegular24, ColorPrimary, maxBodyWidth)
                                    .SplitTextByWidth()
                            };
                var feedbackButtonTexture =
                    LoadTexture(Singletons.ResourcesStrings.SettingsScreenTextures.Feedback);
                // Placed in the element_button_2 slot, unlike the other three buttons.
                var feedbackButton =
                    new TextureButton(feedbackButtonTexture, ButtonBacklight, element_button_2.Position,
                        element_button_2.Size, ScreenManager.SpriteBatch);
                // Tapping sends feedback by email, passing the app name.
                feedbackButton.OnTap += FeedbackButtonOnOnTap;
                var scrollElement = new BaseVerticalScrollElement(_spriteBatch, container, texts, new[] { feedbackButton });
                var verticalScrollItem = new WidgetVerticalScrollItem(_spriteBatch, scrollElement,
                    element_bg.Size.Y);
                _verticalScroll.AddVerticalScrollItem(verticalScrollItem);
            }

            #endregion
            #region Rate

            {
                var container = new TextureInfo[]
                                {
                                    new TextureInfo(element_bg, Background, Singletons.Design.BackgroundRed)
                                };
                // The two rate lines are joined with a newline before wrapping, so each starts on
                // its own line.
                var texts = new[]
                            {
                                new TextInfo(rate_header, Singletons.Strings.SettingsScreenRateHeader,
                                    FontPtSansRegular34, ColorHeaderRed),
                                new TextInfo(rate_text,
                                    Singletons.Strings.SettingsScreenRateLine1 + "\n" +
                                    Singletons.Strings.SettingsScreenRateLine2, FontPtSansRegular24, ColorPrimary,
                                    maxBodyWidth)
                                    .SplitTextByWidth()
                            };
                var rateButtonTexture = LoadTexture(Singletons.ResourcesStrings.SettingsScreenTextures.Rate);
                var rateButton =
                    new TextureButton(rateButtonTexture, ButtonBacklight, element_button_1.Position,
                        element_button_1.Size, ScreenManager.SpriteBatch);
                // Tapping only constructs a RateApp object.
                rateButton.OnTap += RateButtonOnOnTap;
                var scrollElement = new BaseVerticalScrollElement(_spriteBatch, container, texts, new[] { rateButton });
                var verticalScrollItem = new WidgetVerticalScrollItem(_spriteBatch, scrollElement,
                    element_bg.Size.Y);
                _verticalScroll.AddVerticalScrollItem(verticalScrollItem);
            }

            #endregion
            #region Credits

            {
                // Uses the feedback header and text placements, header colour and button texture,
                // but with the credits strings.
                var texts = new[]
                            {
                                new TextInfo(feedback_header, Singletons.Strings.SettingsScreenCreditsHeader,
                                    FontPtSansRegular34, ColorHeaderGreen),
                                new TextInfo(feedback_text, Singletons.Strings.SettingsScreenCreditsLine,
                                    FontPtSansRegular24, ColorPrimary, maxBodyWidth)
                                    .SplitTextByWidth()
                            };
                var feedbackButtonTexture =
                    LoadTexture(Singletons.ResourcesStrings.SettingsScreenTextures.Feedback);
                var button = new TextureButton(feedbackButtonTexture, ButtonBacklight, element_button_1.Position,
                    element_button_1.Size, ScreenManager.SpriteBatch);
                // Tapping pushes a new CreditsScreen on top of this one.
                button.OnTap += CreditsButtonOnOnTap;
                // Passes feedbackContainer instead of building a new array, so its background
                // matches the feedback item.
                var scrollElement = new BaseVerticalScrollElement(_spriteBatch, feedbackContainer, texts, new[] { button });
                var verticalScrollItem = new WidgetVerticalScrollItem(_spriteBatch, scrollElement,
                    element_bg.Size.Y);
                _verticalScroll.AddVerticalScrollItem(verticalScrollItem);
            }

            #endregion

            // Called once, after all items are added, with the header cap height, which the drawn
            // cap covers.
            _verticalScroll.Initialize(_headerCap.Size.Y);

            // Sets up the back button from the same screen map.
            BackButtonShow(contentManager, screenMap);
            // Assigned last; HandleInput passes this InputManager to the scroll.
            InputManager = ScreenManager.InputManager;
        }

        private void CreditsButtonOnOnTap()
        {
            AddScreen(new CreditsScreen());
        }

        private void FeedbackButtonOnOnTap()
        {
            // A new Email instance is made on each tap.
            new Email().SendFeedback(Singletons.Strings.AppName);
        }

        private void RateButtonOnOnTap()
        {
            new RateApp();
        }

        /// <summary>
        /// Builds three dialogs up front: the confirmation, the success notice and the failure
        /// notice. The two notices share one header and differ only in body text. Only the
        /// confirmation is pushed; the other two appear through ReplaceScreen.
        /// </summary>
        private async void RestoreButtonOnOnTap()
        {
            
            var restoreConfirmationHeader = new TextInfo(
                _dialogMap["dialog_header"],
                Singletons.Strings.SettingsScreenRestorePopup1Header, FontPtSansBold42, Singletons.Design.FontPrimary,
                0f, true);

            var restoreConfirmationBody = new TextInfo(
                _dialogMap["dialog_text"],
                Singletons.Strings.SettingsScreenRestorePopup1Text, FontPtSansRegular28, Singletons.Design.FontPrimary,
                _dialogMap["dialog_text"].Size.X)
                .SplitTextByWidth();
            var restoreConfirmation = new TextModalDialog(restoreConfirmationBody, restoreConfirmationHeader,
                DialogSize.Small);

            var restoreNotificationHeader = new TextInfo(
                _dialogMap["dialog_header"],
                Singletons.Strings.SettingsScreenRestorePopup2Header, FontPtSansBold42, Singletons.Design.FontPrimary,
                0f, true);

            var restoreNotificationBody = new TextInfo(
                _dialogMap["dialog_text"],
                Singletons.Strings.SettingsScreenRestorePopup2Text, FontPtSansRegular28, Singletons.Design.FontPrimary,
                _dialogMap["dialog_text"].Size.X)
                .SplitTextByWidth();

            var restoreNotification = new TextModalDialog(restoreNotificationBody, restoreNotificationHeader,
                DialogSize.Small);

            var restoreNotificationFiledBody = new TextInfo(
                _dialogMap["dialog_text"],
                Singletons.Strings.SettingsScreenRestorePopup2FailedText, FontPtSansRegular28, Singletons.Design.FontPrimary,
                _dialogMap["dialog_text"].Size.X)
                .SplitTextByWidth();

            var restoreFiled = new TextModalDialog(restoreNotificationFiledBody, restoreNotificationHeader,
                DialogSize.Small);

            // Captured by the right-button lambda so the licence reload runs at most once per
            // dialog, however often the arrow is tapped.
            bool confirmed = false;

            

            #region right button

            restoreConfirmation.AddRightButton(async () =>
            {
                // Each tap waits 100 ms before checking the flag. The first continuation to resume
                // sets the flag, and any later ones return without loading.
                await Task.Delay(100);
                if (confirmed)
                    return;
                confirmed = true;
                // The loading icon stays visible for the whole awaited load and is hidden before
                // the dialog switches.
                restoreConfirmation.ShowLoadingIcon();
                // The result picks the follow-up dialog: true shows the success notice, false
                // shows the failure notice.
                var restored = await Singletons.PackLicensingService.LoadListOfItems();
                restoreConfirmation.HideLoadingIcon();
                // Each dialog is deactivated before the screen manager swaps or removes it; the
                // other dialog buttons follow the same order.
                restoreConfirmation.OnScreenDeactivate();
                if(restored)
                    ScreenManager.ReplaceScreen(restoreConfirmation, restoreNotification);
                else
                    ScreenManager.ReplaceScreen(restoreConfirmation, restoreFiled);
            },
                LoadTexture(Singletons.ResourcesStrings.SharedTextures.PopupArrow));

            #endregion

            #region right button

            // The OK button on the success notice just closes it, returning to the settings
            // screen.
            restoreNotification.AddRightButton(() =>
            {
                restoreNotification.OnScreenDeactivate();
                ScreenManager.RemoveScreen(restoreNotification);
            },
                LoadTexture(Singletons.ResourcesStrings.SharedTextures.PopupOk));

            #endregion

            #region right button

            // The failure notice closes the same way; no retry is offered.
            restoreFiled.AddRightButton(() =>
            {
                restoreFiled.OnScreenDeactivate();
                ScreenManager.RemoveScreen(restoreFiled);
            },
                LoadTexture(Singletons.ResourcesStrings.SharedTextures.PopupOk));

            #endregion

            AddScreen(restoreConfirmation);
        }

        private void ResetButtonOnOnTap()
        {
            // Question dialog: the right OK button wipes progress, and the left close button
            // dismisses without changes.
            var resetQuestionHeader = new TextInfo(
                _dialogMap["dialog_header"],
                Singletons.Strings.SettingsScreenResetPopup1Header, FontPtSansBold42, Singletons.Design.FontPrimary,
                0f, true);

            var resetQuestionBody = new TextInfo(
                _dialogMap["dialog_text"],
                Singletons.Strings.SettingsScreenResetPopup1Text, FontPtSansRegular28, Singletons.Design.FontPrimary,
                _dialogMap["dialog_text"].Size.X)
                .SplitTextByWidth();
            var resetQuestion = new TextModalDialog(resetQuestionBody, resetQuestionHeader,
                DialogSize.Small);

            var resetDoneHeader = new TextInfo(
                _dialogMap["dialog_header"],
                Singletons.Strings.SettingsScreenResetPopup2Header, FontPtSansBold42, Singletons.Design.FontPrimary,
                0f, true);

            var resetDoneBody = new TextInfo(
                _dialogMap["dialog_text"],
                Singletons.Strings.SettingsScreenResetPopup2Text, FontPtSansRegular28, Singletons.Design.FontPrimary,
                _dialogMap["dialog_text"].Size.X)
                .SplitTextByWidth();


            // Shown in place of the question once the reset has run.
            var resetDone = new TextModalDialog(resetDoneBody, resetDoneHeader,
                DialogSize.Small);
            #region right button

            resetQuestion.AddRightButton(() =>
            {
                // Removes all user progress, then resets the stored bought-pack opened states and
                // last played value. Nothing here can undo this.
                Singletons.UserProgressRepository.RemoveAll();
                Singletons.IsolatedStorage.ResetBoughtPacksOpenedStatesAndLastPlayed();
                resetQuestion.OnScreenDeactivate();
                // Replaces the question with the done dialog rather than stacking it, so closing
                // the done dialog returns straight to settings.
                ScreenManager.ReplaceScreen(resetQuestion, resetDone);
            },
                LoadTexture(Singletons.ResourcesStrings.SharedTextures.PopupOk));

            #endregion

            #region left button

            // Cancel path: removes the question dialog and leaves stored data untouched.
            resetQuestion.AddLeftButton(() =>
            {
                resetQuestion.OnScreenDeactivate();
                ScreenManager.RemoveScreen(resetQuestion);
            },
                LoadTexture(Singletons.ResourcesStrings.SharedTextures.PopupClose));

            #endregion

            #region right button

            resetDone.AddRightButton(() =>
            {
                resetDone.OnScreenDeactivate();
                ScreenManager.RemoveScreen(resetDone);
            },
                LoadTexture(Singletons.ResourcesStrings.SharedTextures.PopupOk));

            #endregion

            // Only the question dialog is pushed here; resetDone appears only through the replace
            // in the right button.
            AddScreen(resetQuestion);
        }

        private void TurnOffPushButtonOnOnTap()
        {
        }

        public override void Draw(GameTime gameTime)
        {
            // Every draw call below goes through the scale matrix, so layout rectangles are in
            // virtual coordinates.
            _spriteBatch.BeginP(transformMatrix: ScreenManager.ScaleMatrix);

            // Order matters: background first, then the scroll items over it.
            _spriteBatch.Draw(Background, _backgroundPosition, Singletons.Design.BackgroundPrimary);
            _verticalScroll.Draw(gameTime);

            // The header cap and title are drawn after the scroll, so items scrolled up into the
            // header area are covered.
            _spriteBatch.Draw(Background, _headerCap, Singletons.Design.BackgroundPrimary);
            _spriteBatch.DrawStringCentered(_header.Font, _header.Text, _header.Placement, _header.Color);

            // Base drawing happens while this batch is still open, before End.
            base.Draw(gameTime);

            _spriteBatch.End();
        }

        public override void HandleInput()
        {
            // The scroll reads input before the base screen handles it.
            _verticalScroll.HandleInput(InputManager);
            base.HandleInput();
        }

        public override void Update(GameTime gameTime,
            bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Advances the scroll each frame before the base screen update.
            _verticalScroll.Update(gameTime);
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        #region Implementation of IThombstonable<out SettingsScreen>

        public void Thombstone(IScreenMemento m)
        {
        }

        /// <summary>
        /// Returns this same instance; the memento is not read.
        /// </summary>
        public SettingsScreen Resurrect(IScreenMemento m)
        {
            return this;
        }

        #endregion
    }
}
