using Microsoft.Xna.Framework.Graphics;
using Picross.Libwp8.Resources;
using Picross.Screens;
using Picross.Screens.ScreenMaps;

namespace PicrossLib
{
    /// <summary>
    /// Fonts, textures, sprites and placements the board and the selection handlers draw with.
    /// </summary>
    public class GameResources
    {
        #region Public members

        public SpriteFont HintFontSmall;
        public SpriteFont HintFontMedium;
        /// <summary>
        /// The largest hint font; the selection counter is written with it too.
        /// </summary>
        public SpriteFont HintFont24;
        public SeparatorSprites SeparatorSprites;
        public BoardSprites BoardSprites;
        public Texture2D BoardBg;
        public Texture2D GamepadTexture;
        public Texture2D CounterBg;
        public ElementPlacementInfo CounterBgPlacement;
        public ElementPlacementInfo CounterTextOffset;
        public ElementPlacementInfo CounterOffset;
        public Texture2D HintHighlight;

        #endregion

        /// <summary>
        /// Takes over what the screen loaded; nothing is loaded here.
        /// </summary>
        public static GameResources Load(GameScreen.GameResourcesContainer container)
        {
            return new GameResources
            {
                HintFontSmall = container.HintFontSmall,
                HintFontMedium = container.HintFontMedium,
                HintFont24 = container.HintFontLarge,
                SeparatorSprites = container.SeparatorSprites,
                BoardSprites = container.BoardSprites,
                BoardBg = container.BoardBg,
                GamepadTexture = container.Gamepad,
                CounterBg = container.CounterBg,
                CounterBgPlacement = container.CounterBgPlacement,
                CounterTextOffset = container.CounterTextOffset,
                CounterOffset = container.CounterOffset,
                HintHighlight = container.HintHighlight
            };
        }
    }
}
