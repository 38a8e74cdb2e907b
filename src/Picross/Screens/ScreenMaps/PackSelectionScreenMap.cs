/*
 * Lays out pack selection: a bottom patterned band and line, a background, and centred pack,
 * opened-pack, backlight and store images, each shifted upward. The pack and store captions share
 * one spot.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
    public class PackSelectionScreenMap : ScreenMapBase
    {
        public PackSelectionScreenMap(Vector2 realResolution) : 
            base(realResolution)
        {
        }

        #region implemented abstract members of ScreenMapBase

        public override void InitDefaultWXGA()
        {
            base.InitDefaultWXGA();

            // Each Bottom uses the element's own Square-scaled height, so the 116-high pattern and
            // 16-high line share the same bottom edge, 50 units above the viewport bottom.
            Element("bg_pattern", Sz(240, 116, ScaleMode.Square).Bottom().Left().Adjust(0, -50));
            Element("bg_line", Sz(240, 16, ScaleMode.Square).Bottom().Left().Adjust(0, -50));

            Element("bg", Sz(480, 800, ScaleMode.Stretch).Top().Left());
            Element("pack_image", Sz(335, 355, ScaleMode.Square).Center().Adjust(0, -129));
            // Same size and offset as pack_image, so the two overlap exactly.
            Element("opened_pack_image", Sz(335, 355, ScaleMode.Square).Center().Adjust(0, -129));
            // The backlight is larger (399 by 417) and raised further (-160), so it extends beyond
            // the pack art on every side.
            Element("opened_pack_backlight", Sz(399, 417, ScaleMode.Square).Center().Adjust(0, -160));
            Element("store_image", Sz(282, 280, ScaleMode.Square).Center().Adjust(0, -90));
            Element("store_text", Sz(0, 0).Center().Adjust(0, 110));
            Element("pack_text", Sz(0, 0).Center().Adjust(0, 110));
            
        }

        public override void InitRa169Example()
        {
            base.InitRa169Example();
            throw new NotImplementedException();
        }

        #endregion
    }
}
