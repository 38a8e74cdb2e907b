/*
 * Defines the game screen layout, which holds only a stretched 480 by 800 background on top of
 * whatever the base initialisation sets up.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
    class GameScreenMap : ScreenMapBase
    {
        public GameScreenMap(Vector2 realResolution) 
            : base(realResolution)
        {
        }

        #region implemented abstract members of ScreenMapBase

        public override void InitDefaultWXGA()
        {
            base.InitDefaultWXGA();

            Element("bg", Sz(480, 800, ScaleMode.Stretch));
        }

        public override void InitRa169Example()
        {
            base.InitRa169Example();
            throw new NotImplementedException();
        }

        #endregion
    }
}
