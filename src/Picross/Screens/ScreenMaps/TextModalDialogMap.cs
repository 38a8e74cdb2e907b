/*
 * Lays out text dialogs: button pairs for small and big windows, a small-window header and text,
 * and a rate dialog with three stacked buttons, each with a text anchor. Small-window and button
 * entries use AdjustScaleModeSquare, so their Y offsets follow Square scaling. The rate entries
 * use plain Adjust, so their offsets stay in unscaled virtual units.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
    public class TextModalDialogMap : ScreenMapBase
    {
        public TextModalDialogMap(Vector2 realResolution) : base(realResolution)
        {
        }

        #region implemented abstract members of ScreenMapBase
        public override void InitDefaultWXGA()
        {
            base.InitDefaultWXGA();

            // Top().XCenter() puts the button at Y 0, horizontally centred. Then X shifts ±163
            // unscaled and Y shifts by 523 scaled.
            Element("left_button_small_window", Sz(98, 99, ScaleMode.Square).Top().XCenter().AdjustScaleModeSquare(-163, 523));
            Element("right_button_small_window", Sz(98, 99, ScaleMode.Square).Top().XCenter().AdjustScaleModeSquare(163, 523));

            // Based on the viewport centre rather than the top, so the 280 Y offset is measured
            // from the middle.
            Element("left_button_big_window", Sz(98, 99, ScaleMode.Square).Center().AdjustScaleModeSquare(-163, 280));
            Element("right_button_big_window", Sz(98, 99, ScaleMode.Square).Center().AdjustScaleModeSquare(163, 280));

            Element("dialog_small_header", Sz(0, 0, ScaleMode.Square).Top().XCenter().AdjustScaleModeSquare(0, 190));
            // Left pins X to 0, so the text starts 65 units in and spans 360 units.
            Element("dialog_small_text", Sz(360, 0, ScaleMode.Square).Top().Left().AdjustScaleModeSquare(65, 270));

            //rate
            Element("dialog_rate_header", Sz(0, 0).Top().XCenter().Adjust(0, 138));
            Element("dialog_rate_text", Sz(340, 0).Top().Left().Adjust(70, 204));
            // The three buttons are spaced 76 and 102 units apart; each text anchor sits 30 units
            // below its button's top.
            Element("dialog_rate_btn_now", Sz(252, 58, ScaleMode.Square).Top().XCenter().Adjust(0, 400));
            Element("dialog_rate_btn_now_text", Sz(0, 0).Top().XCenter().Adjust(0, 430));
            Element("dialog_rate_btn_no", Sz(252, 58, ScaleMode.Square).Top().XCenter().Adjust(0, 476));
            Element("dialog_rate_btn_no_text", Sz(0, 0).Top().XCenter().Adjust(0, 506));
            Element("dialog_rate_btn_later", Sz(252, 58, ScaleMode.Square).Top().XCenter().Adjust(0, 578));
            Element("dialog_rate_btn_later_text", Sz(0, 0).Top().XCenter().Adjust(0, 608));
        }

        

        public override void InitRa169Example()
        {
            base.InitRa169Example();
            throw new NotImplementedException();
        }

        

        #endregion
    }
}
