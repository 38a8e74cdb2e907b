/*
 * Lays out the tutorial screen, using one shared Init for both layout variants, so the two produce
 * identical placements. It places a button, a header, text, two grid variants, a full-screen text
 * area, a scaled hand and the cross button.
 */
using Microsoft.Xna.Framework;

namespace Picross.Screens.ScreenMaps
{
    public class TutorialScreenMap : ScreenMapBase
    {
        public TutorialScreenMap(Vector2 realResolution) : base(realResolution)
        {
        }


        /// <summary>
        /// Does not call the base initialisers.
        /// </summary>
        void Init()
        {
            Element("right_button", Sz(98, 99, ScaleMode.Square).Center().AdjustScaleModeSquare(163, 280));

            Element("header", Sz(347, 80).XCenter().Top().Adjust(0, 104));
            Element("text", Sz(370, 120).Center().Adjust(0, 130));

            var gridY = -53;
            Element("grid", Sz(388, 334).Center().Adjust(0, gridY));
            // Same grid size, raised a further 40 units.
            Element("grid31", Sz(388, 334).Center().Adjust(0, gridY - 40));
            Element("text_full_screen", Sz(347, 494).Center());

            // Each dimension is scaled then truncated: 140*0.8 = 112 and 189*0.8 = 151.2, giving
            // 151.
            var scale = 0.8f;
            Element("hand", Sz((int)(140 * scale), (int)(189 * scale), ScaleMode.Square));

            Element("btn_cross", Sz(169, 141, ScaleMode.Square).Bottom().XCenter().Adjust(0, 0));
        }

        #region implemented abstract members of ScreenMapBase

        public override void InitDefaultWXGA()
        {
            Init();
        }

        public override void InitRa169Example()
        {
            Init();
        }

        #endregion
    }
}
