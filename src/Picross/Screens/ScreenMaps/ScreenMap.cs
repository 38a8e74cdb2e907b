/*
 * Gives keyed access to element placements and produces a placement for the whole screen from the
 * base resolution.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Picross.Screens.ScreenMaps
{
	public class ScreenMap
	{
		/// <summary>
		/// Holds the dictionary passed in rather than a copy, so writes through the indexer are
		/// visible to its other holders.
		/// </summary>
		IDictionary<string, ElementPlacementInfo> _map;

		readonly Vector2 _baseResolution;

		public ScreenMap(IDictionary<string, ElementPlacementInfo> map, Vector2 baseResolution)
		{
			_map = map;
			_baseResolution = baseResolution;
		}

		public ElementPlacementInfo this [string key]
		{
			get
			{
				// Per the IDictionary contract, a missing key throws KeyNotFoundException; the
				// setter adds or replaces.
				return _map [key];
			}
			set
			{
				_map [key] = value;
			}
		}

		public ElementPlacementInfo WholeScreen()
		{
            // Creates a new placement on each call, from the base resolution and a zero vector.
            return new ElementPlacementInfo(_baseResolution, Vector2.Zero);
        }
	}
}
