/*
 * Lays out the store-style packs screen: a header, a top cap, a buy-all strip with button and
 * texts, and a set of per-item scroll entries. It ends with a centred coming-soon panel.
 * Top-anchored elements take absolute Y values. The verticalScroll* entries set no vertical
 * anchor, so their Y values are plain offsets from zero, and how they become screen positions is
 * decided by the code that reads them.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
    public class MorePacksScreenMap : ScreenMapBase
    {
        /// <summary>
        /// Read only as the X offset of the scroll item image within this file.
        /// </summary>
        private const int BuyAllOffset = 20;

        public MorePacksScreenMap(Vector2 realResolution) 
            : base(realResolution)
        {
        }

        #region implemented abstract members of ScreenMapBase

        public override void InitDefaultWXGA()
        {
            base.InitDefaultWXGA();

            Element("bg", Sz(480, 800, ScaleMode.Stretch));

            Element("header_text", Sz(0, 0).Center().Top().Adjust(0, 53));
            Element("bg_cap", Sz(480, 100, ScaleMode.Stretch).Left().Top().Adjust(0, 0));
            // The buy-all strip starts at Y 120, 20 units below the 100-high cap.
            Element("buy_all_bg", Sz(480, 96, ScaleMode.Square).Left().Top().Adjust(0, 120));

            // Zero width; only its 110 stretched height carries information.
            Element("bg_cap_buy_all_offset", Sz(0, 110, ScaleMode.Stretch).Left().Top().Adjust(0, 0));

            Element("buy_all_button", Sz(242, 64, ScaleMode.Square).Left().Top().Adjust(86, 134));
            Element("buy_all_text", Sz(0, 0).Left().Top().Adjust(210, 168));
            Element("buy_all_price_text", Sz(0, 0).Left().Top().Adjust(410, 168));

            // Height-only spacer value, scaled as Square.
            Element("verticalScroll_TopSpacer", Sz(0, 10, ScaleMode.Square));
            // Left sets X to 0 and leaves Y alone, so Y here is just the 120 from Adjust.
            Element("verticalScrollItem_Image", Sz(119, 137, ScaleMode.Square).Left().Adjust(BuyAllOffset, 120));
            Element("verticalScrollItem_NewLeft", Sz(41, 40, ScaleMode.Square).Left().Adjust(29, 187));
            Element("verticalScrollItem_NewRight", Sz(40, 40, ScaleMode.Square).Left().Adjust(89, 191));
            Element("verticalScrollItem_Name", Sz(250, 140, ScaleMode.Square).Left().Adjust(160, 130));
            Element("verticalScrollItem_Description", Sz(250, 140, ScaleMode.Square).Left().Adjust(160, 167));
            Element("verticalScrollItem_Price", Sz(250, 140, ScaleMode.Square).Left().Adjust(160, 199));
            // Right subtracts the icon's 66 width, so it sits flush with the right edge before the
            // Y offset.
            Element("verticalScrollItem_DowloadIcon", Sz(66, 95, ScaleMode.Square).Right().Adjust(0, 130));
            Element("verticalScrollItem_icon_twitter", Sz(64, 64, ScaleMode.Square).Right().Adjust(-25, 220));

            // Centred, then raised 35 units; the sign text sits 17 units below centre.
            Element("coming_soon", Sz(381, 300, ScaleMode.Square).Center().Adjust(0, -35));
            Element("coming_soon_sign", Sz(0, 0).Center().Adjust(0, 17));
        }

        public override void InitRa169Example()
        {
            base.InitRa169Example();
            throw new NotImplementedException();
        }

        #endregion
    }
}
