/*
 * Lays out the level-solved window: a background, a centred Square window and two message lines. A
 * 340-unit preview is framed by four 2-unit border strips, and two buttons sit below it. The
 * preview size and vertical shift are local variables, so the preview and its borders move
 * together when either value changes.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
    public class LevelSolvedScreenMap : ScreenMapBase
    {
        public LevelSolvedScreenMap(Vector2 realResolution)
            : base(realResolution)
        {
        }


        #region implemented abstract members of ScreenMapBase

        public override void InitDefaultWXGA()
        {
            base.InitDefaultWXGA();

            Element("bg", Sz(480, 800, ScaleMode.Stretch).Top().Left());
            Element("window", Sz(423, 658, ScaleMode.Square).Center());

            Element("txt_msg1", Sz(480, 50).Top().Left().Adjust(0, 110));

            // Borders use Stretch, so their sizes are not rescaled and the arithmetic holds. On a
            // 480-wide viewport the preview X is 70 and the left border X is 240-1-170=69. The
            // right border X is 239+170=409, next to the preview's right edge at 410.
            var previewSize = 340;
			var yOffset = -25;
            Element("level_preview", Sz(previewSize, previewSize, ScaleMode.Stretch).Center().Adjust(0, yOffset));
			Element("left_border", Sz(2, previewSize, ScaleMode.Stretch).Center().Adjust(-previewSize / 2, yOffset));
			Element("right_border", Sz(2, previewSize, ScaleMode.Stretch).Center().Adjust(previewSize / 2, yOffset));
            Element("top_border", Sz(previewSize, 2, ScaleMode.Stretch).Center().Adjust(0, -previewSize / 2 + yOffset));
            Element("bottom_border", Sz(previewSize, 2, ScaleMode.Stretch).Center().Adjust(0, previewSize / 2 + yOffset));

            Element("txt_msg2", Sz(480, 50).Top().Left().Adjust(0, 577));

            // AdjustScaleModeSquare scales the 281 Y offset by the same factor as Square sizes.
            // The ±163 X offset stays unscaled.
            Element("left_button", Sz(98, 99, ScaleMode.Square).Center().AdjustScaleModeSquare(-163, 281));
            Element("right_button", Sz(98, 99, ScaleMode.Square).Center().AdjustScaleModeSquare(163, 281));
        }

        public override void InitRa169Example()
        {
            base.InitRa169Example();
            throw new NotImplementedException();
        }

        #endregion
    }
}
