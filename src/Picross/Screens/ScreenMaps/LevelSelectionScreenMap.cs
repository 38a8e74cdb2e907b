/*
 * Lays out level selection: a background, a top cap and a divider line above a pack image and
 * text. Two height-only values follow, then a 4 by 4 grid of level images, each with a label. Grid
 * keys are built from the loop indices, so other code must format the same "level_{i}_{j}" names
 * to look them up.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
    public class LevelSelectionScreenMap : ScreenMapBase
    {
        public LevelSelectionScreenMap(Vector2 realResolution)
            : base(realResolution)
        {
        }

        #region implemented abstract members of ScreenMapBase

        public override void InitDefaultWXGA()
        {
            base.InitDefaultWXGA();

            Element("bg", Sz(480, 800, ScaleMode.Stretch).Top().Left());

            Element("top_cap", Sz(480, 190, ScaleMode.Stretch).Top().Left());

            // The line starts at Y 190, exactly where the 190-high top cap ends.
            Element("line", Sz(480, 2, ScaleMode.Stretch).Top().Left().Adjust(0, 190));

            Element("pack_image", Sz(124, 132, ScaleMode.Square).Adjust(66, 33));

            Element("pack_text", Sz(0, 0).Adjust(245, 68));

            Element("levels_row_height", Sz(0, 129, ScaleMode.Square));

            Element("level_label_y_offset", Sz(0, 105, ScaleMode.Square));

            // i picks the column (114-unit stride) and j picks the row (152-unit stride). For i=1,
            // j=2 the image lands at (133, 519) and the label at (133, 624). The image is raised 5
            // units above the row top, while the label sits 100 below the unraised row top.
            for (var i = 0; i < 4; i++)
            {
                for (var j = 0; j < 4; j++)
                {
                    string key = string.Format("level_{0}_{1}", i, j);

                    Element(key + "_img", Sz(100, 100, ScaleMode.Square).Top().Left().Adjust(19 + i * 114, 220 + j * 152 - 5));
                    Element(key + "_label", Sz(100, 29).Top().Left().Adjust(19 + i * 114, 220 + j * 152 + 100));
                }
            }
        }

        public override void InitRa169Example()
        {
            base.InitRa169Example();
            throw new NotImplementedException();
        }

        #endregion
    }
}
