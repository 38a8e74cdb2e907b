/*
 * Gives the gamepad element a 180 by 180 size with Square scaling.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
    public class GamePadMap : ScreenMapBase
    {
        public GamePadMap(Vector2 realResolution)
            : base(realResolution)
        {
        }


        #region implemented abstract members of ScreenMapBase

        public override void InitDefaultWXGA()
        {
            base.InitDefaultWXGA();

            // No position calls are chained here, so only the size carries layout information.
            Element("gamepad", Sz(180, 180, ScaleMode.Square));
        }

        public override void InitRa169Example()
        {
            base.InitRa169Example();
            throw new NotImplementedException();
        }

        #endregion
    }
}
