/*
 * Lays out the main menu: background, bottom-centred firework art, a centred play button raised 40
 * units, a bottom-left menu icon, a top logo and a bottom-right link button.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
    class MainMenuScreenMap : ScreenMapBase
    {
        public MainMenuScreenMap(Vector2 realResolution) 
            : base(realResolution)
        {
        }

        #region implemented abstract members of ScreenMapBase

        public override void InitDefaultWXGA()
        {
            base.InitDefaultWXGA();

            Element("bg", Sz(480, 800, ScaleMode.Stretch));

            // Bottom subtracts the element's own Square-scaled height, so the art sits flush with
            // the bottom edge at any scale.
            Element("gridcross_firework", Sz(478, 284, ScaleMode.Square).Bottom().XCenter());

            Element("btn_play", Sz(281, 282, ScaleMode.Square).Center().Adjust(0, -40));

            Element("icon_menu", Sz(145, 145, ScaleMode.Square).Bottom().Left());



            Element("logo", Sz(418, 118, ScaleMode.Square).XCenter().Top().Adjust(0, 32));
            // Bottom().Right() places it in the corner using its own 70 by 70 size. Adjust then
            // insets it 15 units on each axis.
            Element("facebookLinkButton", Sz(70, 70, ScaleMode.Square).Bottom().Right().Adjust(-15, -15));
        }

        public override void InitRa169Example()
        {
            base.InitRa169Example();
            throw new NotImplementedException();
        }

        #endregion
    }
}
