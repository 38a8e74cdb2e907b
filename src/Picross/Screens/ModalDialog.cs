/*
 * Base for popup dialogs that draw a dimming backdrop plus a small or big window texture, both
 * tinted by a shared alpha coefficient. LoadContent loads the textures first, then builds a
 * ModalDialogMap sized to the viewport and takes the "bg" placement and the window placement that
 * matches the dialog size. ScreenManager drives DrawColorAlphaCoef during transitions, and
 * DrawDialogBackground uses the resulting colors.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Picross.Libwp8.Services;
using Picross.Screens.Base;
using Picross.Screens.ScreenMaps;

namespace Picross.Screens
{
    public abstract class ModalDialog : UiGameScreen
    {
        private Texture2D _dialogWindow;
        protected ElementPlacementInfo DialogWindowPlacement;
        private Texture2D _dialogBackground;
        private ElementPlacementInfo _dialogBackgroundPlacement;
        private readonly DialogSize _dialogSize;
        private readonly Color _baseWhiteColor = Color.White;
        private readonly Color _baseBlackColor = Color.Black;
        /// <summary>
        /// Backing value for DrawColorAlphaCoef; 0 is invisible and 1 is fully opaque.
        /// </summary>
        private float _drawColorAlphaCoef;

        protected ModalDialog(DialogSize dialogSize)
        {
            // Starts fully transparent, so a newly shown dialog fades in as the transition raises
            // the coefficient.
            DrawColorAlphaCoef = 0;
            IsPopup = true;
            _dialogSize = dialogSize;
        }

        protected Color DrawColorWhite = Color.White * 0;
        protected Color DrawColorBlack = Color.Black * 0;
        /// <summary>
        /// Each set recomputes both tint colors by scaling every channel, alpha included; for
        /// example 0.5 turns White into (128,128,128,128), which draws half-opaque under
        /// SpriteBatch's default premultiplied alpha blending.
        /// </summary>
        public float DrawColorAlphaCoef
        {
            get { return _drawColorAlphaCoef; }
            set
            {
                _drawColorAlphaCoef = value;
                DrawColorWhite = _baseWhiteColor * value;
                DrawColorBlack = _baseBlackColor * value;
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();
            LoadWindowContent();

            ScreenMap screenMap = new ModalDialogMap(new Vector2(
                    ScreenManager.GraphicsDevice.Viewport.Width,
                    ScreenManager.GraphicsDevice.Viewport.Height
                )).Build();

            _dialogBackgroundPlacement = screenMap["bg"];

            if (_dialogSize == DialogSize.Small)
            {
                DialogWindowPlacement = screenMap["small_window"];
            }
            else
            {
                DialogWindowPlacement = screenMap["big_window"];
            }
        }

        protected virtual void LoadWindowContent()
        {
            if (_dialogSize == DialogSize.Big)
            {
                _dialogWindow = LoadTexture(Singletons.ResourcesStrings.SharedTextures.DialogWindow);
            }
            else
            {
                _dialogWindow = LoadTexture(Singletons.ResourcesStrings.SharedTextures.DialogWindowSmall);
            }
            _dialogBackground = LoadTexture(Singletons.ResourcesStrings.SharedTextures.DialogBg);
        }

        /// <summary>
        /// Set by ScreenManager when one dialog replaces another, so the backdrop stays solid while
        /// only the windows cross-fade.
        /// </summary>
        public bool DoNotAnimateFog { get; set; }

        protected void DrawDialogBackground(SpriteBatch sb)
        {
            // With DoNotAnimateFog the backdrop uses full white and ignores the fade, but the
            // window itself still fades.
            sb.Draw(_dialogBackground, _dialogBackgroundPlacement, DoNotAnimateFog ? _baseWhiteColor : DrawColorWhite);
            sb.Draw(_dialogWindow, DialogWindowPlacement, DrawColorWhite);
        }
    }
}
