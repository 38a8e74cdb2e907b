/*
 * Defines shared screen metrics with no elements of its own; both initialisers only run the base
 * versions.
 */
using Microsoft.Xna.Framework;

namespace Picross.Screens.ScreenMaps
{
    public class SharedScreenMap : ScreenMapBase
    {
        const int BuyAllOffset = 20;

        public SharedScreenMap(Vector2 realResolution)
            : base(realResolution)
        {
        }

        #region implemented abstract members of ScreenMapBase

        public override void InitDefaultWXGA()
        {
            base.InitDefaultWXGA();
        }

        public override void InitRa169Example()
        {
            base.InitRa169Example();
        }

        #endregion
    }
}
