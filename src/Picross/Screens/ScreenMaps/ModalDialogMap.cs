/*
 * Lays out modal dialogs: a full background, a big centred window, and a smaller window anchored
 * near the top. The header and body text are placed with Y offsets that follow Square scaling.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
    public class ModalDialogMap : ScreenMapBase
    {
        public ModalDialogMap(Vector2 realResolution) : base(realResolution)
        {
        }


        #region implemented abstract members of ScreenMapBase

        public override void InitDefaultWXGA()
        {
            base.InitDefaultWXGA();

            Element("bg", Sz(480, 800, ScaleMode.Stretch).Top().Left());
            Element("big_window", Sz(424, 658, ScaleMode.Square).Center());
            // Top zeroes Y before the scaled 132 offset is added, so the window's top edge moves
            // with the Square factor.
            Element("small_window", Sz(424, 490, ScaleMode.Square).Top().XCenter().AdjustScaleModeSquare(0, 132));
            // Zero size makes XCenter give the horizontal midpoint exactly.
            Element("dialog_header", Sz(0, 0, ScaleMode.Square).Top().XCenter().AdjustScaleModeSquare(0, 208));
            Element("dialog_text", Sz(340, 0, ScaleMode.Square).Top().Left().AdjustScaleModeSquare(70, 288));
        }

        public override void InitRa169Example()
        {
            base.InitRa169Example();
            throw new NotImplementedException();
        }

        #endregion


    }
}
