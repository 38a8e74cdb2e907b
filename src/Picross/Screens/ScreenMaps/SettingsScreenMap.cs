/*
 * Lays out the settings screen: a background, a centred header, a header cap, and an element
 * background below it. Two right-aligned button slots follow, then four header-and-text pairs.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
	public class SettingsScreenMap : ScreenMapBase
	{
		public SettingsScreenMap(Vector2 realResolution)
			: base(realResolution)
		{
		}

		#region implemented abstract members of ScreenMapBase

		public override void InitDefaultWXGA()
		{
			base.InitDefaultWXGA();

			Element("bg", Sz(480, 800, ScaleMode.Stretch));
			Element("ScreenHeader", Sz(0, 0).Center().Top().Adjust(0, 60));

			Element("header_cap", Sz(480, 123, ScaleMode.Stretch).Left().Top().Adjust(0, 0));
			Element("element_bg", Sz(480, 205, ScaleMode.Square).Left().Top().Adjust(0, 123));
			// IgnoreSize only affects Bottom, so Right still subtracts the 82 width here. Top
			// resets Y before the 167 offset.
			Element("element_button_1", Sz(82, 120, ScaleMode.Square).IgnoreSize().Top().Right().Adjust(0, 167));
			Element("element_button_2", Sz(82, 120, ScaleMode.Square).IgnoreSize().Top().Right().Adjust(0, 155));
			Element("reset_header", Sz(0, 0).Top().Left().Adjust(28, 160));
			Element("reset_text", Sz(0, 0).Top().Left().Adjust(28, 208));

			// All pairs share X 28, and each text sits 47 to 55 units below its header.
			Element("rate_header", Sz(0, 0).Top().Left().Adjust(28, 150));
			Element("rate_text", Sz(0, 0).Top().Left().Adjust(28, 205));

			Element("feedback_header", Sz(0, 0).Top().Left().Adjust(28, 147));
			Element("feedback_text", Sz(0, 0).Top().Left().Adjust(28, 194));

			Element("restore_header", Sz(0, 0).Top().Left().Adjust(28, 145));
			Element("restore_text", Sz(0, 0).Top().Left().Adjust(28, 193));
		}

		public override void InitRa169Example()
		{
			base.InitRa169Example();
			throw new NotImplementedException();
		}

		#endregion
	}
}
