/*
 * Dictionary lookup extension that returns the supplied default when the key is absent.
 */
using System.Collections.Generic;

namespace Picross.Libwp8
{
	public static class Util
	{
		public static TV GetValue<TK,TV>(this IDictionary<TK,TV> dict, TK key, TV defaultValue)
		{
			TV value;
			return dict.TryGetValue(key, out value) ? value : defaultValue;
		}
	}
}
