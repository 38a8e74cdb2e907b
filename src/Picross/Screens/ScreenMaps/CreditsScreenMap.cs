/*
 * Lays out the credits screen: a stretched background, a height-only total_height entry, and
 * twenty text anchors stacked down the screen. Each Element call pairs a key with a placement
 * chained from Sz. Text0 through Text19 are zero-sized, so they mark points rather than
 * rectangles.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
	public class CreditsScreenMap : ScreenMapBase
	{
		public CreditsScreenMap(Vector2 realResolution)
			: base(realResolution)
		{
		}

		#region implemented abstract members of ScreenMapBase

		public override void InitDefaultWXGA()
		{
			base.InitDefaultWXGA();

			Element("bg", Sz(480, 800, ScaleMode.Stretch));
			// Zero width, so only the 1080 height matters here, scaled as Square.
			Element("total_height", Sz(0, 1080, ScaleMode.Square));

			// A zero-size element centres on the viewport midpoint, so X becomes half the viewport
			// width (240 on a 480-wide viewport). Top then resets Y to 0, and Adjust sets the row
			// offset. The gaps between rows vary (95, 65, 35 and so on) and are not a fixed
			// stride.
			Element("Text0", Sz(0, 0).Center().Top().Adjust(0, 60));
			Element("Text1", Sz(0, 0).Center().Top().Adjust(0, 155));
			Element("Text2", Sz(0, 0).Center().Top().Adjust(0, 220));
			Element("Text3", Sz(0, 0).Center().Top().Adjust(0, 255));
			Element("Text4", Sz(0, 0).Center().Top().Adjust(0, 285));
			Element("Text5", Sz(0, 0).Center().Top().Adjust(0, 345));
			Element("Text6", Sz(0, 0).Center().Top().Adjust(0, 380));
			Element("Text7", Sz(0, 0).Center().Top().Adjust(0, 443));
			Element("Text8", Sz(0, 0).Center().Top().Adjust(0, 478));
			Element("Text9", Sz(0, 0).Center().Top().Adjust(0, 508));
			Element("Text10", Sz(0, 0).Center().Top().Adjust(0, 570));
			Element("Text11", Sz(0, 0).Center().Top().Adjust(0, 605));
			Element("Text12", Sz(0, 0).Center().Top().Adjust(0, 690));
			Element("Text13", Sz(0, 0).Center().Top().Adjust(0, 719));
			Element("Text14", Sz(0, 0).Center().Top().Adjust(0, 748));
			Element("Text15", Sz(0, 0).Center().Top().Adjust(0, 777));
			Element("Text16", Sz(0, 0).Center().Top().Adjust(0, 806));
			Element("Text17", Sz(0, 0).Center().Top().Adjust(0, 899));
			Element("Text18", Sz(0, 0).Center().Top().Adjust(0, 928));
			Element("Text19", Sz(0, 0).Center().Top().Adjust(0, 965));
		}

		public override void InitRa169Example()
		{
			base.InitRa169Example();
			throw new NotImplementedException();
		}

		#endregion
	}
}
