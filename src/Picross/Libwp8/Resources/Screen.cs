/*
 * Stores the virtual and real screen sizes and recomputes the real aspect ratio each time a real
 * size is assigned. The image postfix is read through GetImagePostfix and starts empty.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Picross.Libwp8.Resources
{
	public class Screen
	{
		public enum AvailableRatioAspects
		{
			RA_4_3,
			RA_3_2,
			RA_16_10,
			RA_15_9,
			RA_71_40,
			RA_16_9
		}

		public const bool AllowAlternativeScreenMaps = false;

		public Vector2 VirtualSize = new Vector2(480, 800);

		public Vector2 RealSize
		{
			get { return _realSize; }
			set
			{
				_realSize = value;
				// The ratio is height over width: 480 by 800 gives 800 / 480 ≈ 1.667. A zero width
				// yields an infinite or NaN float instead of an exception.
				RealAspectRatio = _realSize.Y/_realSize.X;
				SetImagePostfix();
			}
		}
		public bool AlternativeScreenMaps = false;
		public float ScaleY = 1;
		private Vector2 _realSize;

		public Dictionary<AvailableRatioAspects, bool> IsCurrentRatio = new Dictionary<AvailableRatioAspects, bool>
		{
			{AvailableRatioAspects.RA_4_3, false},
			{AvailableRatioAspects.RA_3_2, false},
			{AvailableRatioAspects.RA_16_10, false},
			{AvailableRatioAspects.RA_15_9, false},
			{AvailableRatioAspects.RA_71_40, false},
			{AvailableRatioAspects.RA_16_9, false}
		};

		public float RealAspectRatio;

		private String _imagePostfix = "";

		public String GetImagePostfix()
		{
			return _imagePostfix;
		}

		public void SetImagePostfix()
		{
		}
	}

}
