/*
 * Lays out the play screen: a background, a centred 456-unit grid raised 70 units, and bottom
 * controls. It also defines three size-only values for counters.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
    public class PlayScreenMap : ScreenMapBase
    {
        public PlayScreenMap(Vector2 realResolution)
            : base(realResolution)
        {
        }


        #region implemented abstract members of ScreenMapBase

        public override void InitDefaultWXGA()
        {
            base.InitDefaultWXGA();

            Element("bg", Sz(480, 800, ScaleMode.Stretch));

            // Both cross buttons are bottom-aligned and horizontally centred. The 232-wide back is
            // 63 units wider, so it extends 31.5 units past the button on each side.
            Element("btn_cross", Sz(169, 141, ScaleMode.Square).Bottom().XCenter().Adjust(0, 0));
            Element("btn_undo", Sz(99, 99, ScaleMode.Square).Bottom().Right().Adjust(0, 0));
            Element("grid", Sz(456, 456, ScaleMode.Square).Center().Adjust(0, -70));
            Element("btn_cross_back", Sz(232, 142, ScaleMode.Square).Bottom().XCenter());

            // These three entries set no position. Only their Square-scaled sizes carry values: a
            // counter background, a small text offset and a spacing.
            Element("counter_bg", Sz(42, 41, ScaleMode.Square));
            Element("counter_text_offset", Sz(1, 2, ScaleMode.Square));
            Element("counter_offset", Sz(70, 70, ScaleMode.Square));

        }

        public override void InitRa169Example()
        {
            base.InitRa169Example();
            throw new NotImplementedException();
        }

        #endregion
    }
}
