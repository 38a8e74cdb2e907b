/*
 * Defines the new-pack screen layout: a single stretched background pinned to the top-left corner.
 * Unlike most sibling maps, it does not call the base initialisers.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
    public class NewPackOpenedScreenScreenMap : ScreenMapBase
    {
        public NewPackOpenedScreenScreenMap(Vector2 realResolution) 
            : base(realResolution)
        {
        }

        #region implemented abstract members of ScreenMapBase

        public override void InitDefaultWXGA()
        {
            Element("bg", Sz(480, 800, ScaleMode.Stretch).Top().Left());
        }

        public override void InitRa169Example()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
