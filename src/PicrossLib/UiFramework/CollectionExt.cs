/*
 * Array helpers for the [x, y] grids the game uses. They pull out rows and columns, turn cell
 * states into true, false or unknown for clue checks, pair arrays, and fill, copy or visit
 * rectangular regions. Rectangles use exclusive right and bottom edges, and jagged arrays convert
 * to grids with the outer index as x.
 */
using LevelCompressor.ConflictFinder;
using System;
using System.Collections.Generic;
using System.Linq;
using Picross.Libwp8.Resources.LevelIO.Readonly;
using Microsoft.Xna.Framework;

namespace PicrossLib.UiFramework
{
	public static class CollectionExt
	{
		
		/// <summary>
		/// Returns a new array running along y for a fixed x, as long as the grid's second
		/// dimension.
		/// </summary>
		public static T[] GetColumn<T> (this T[,] array, int x)
		{
			var height = array.GetLength(1);
			var res = new T[height];
			for (int j = 0; j < height; j++) 
			{
				res[j] = array [x, j];
			}
			return res;
		}

		public static T[] GetRow<T>(this T[,] array, int y)
		{
			var width = array.GetLength(0);
			var res = new T[width];
			for (int j = 0; j < width; j++) 
			{
				res[j] = array [j, y]; //2d-arr indexing starts from {x, y}-corner
			}
			return res;
		}

		/// <summary>
		/// Painted becomes true, White becomes false, and None or Marked become unknown, the form
		/// the clue verifiers take.
		/// </summary>
		public static bool?[] ToBools(this GameField.CellState[] states)
		{
			bool?[] res = new bool?[states.Length];
			for (int i = 0; i < states.Length; i++) 
			{
				switch (states [i]) {
				case GameField.CellState.White:
					res [i] = false;
					break;
				case GameField.CellState.Painted:
					res [i] = true;
					break;
				default:
					res [i] = default(bool?);
					break;
				}
			}

			return res;
		}

		/// <summary>
		/// Stops at the shorter array: lengths 3 and 5 give 3 results.
		/// </summary>
		public static T3[] Zip<T1, T2, T3>(this T1[] l, T2[] r, Func<T1, T2, T3> s)
		{
			var size = Math.Min (l.Length, r.Length);
			var res = new T3[size];
			for (int i = 0; i < size; i++) 
			{
				res [i] = s (l[i], r[i]);
			}
			return res;
		}

		public static IEnumerable<T3> OuterZip<T1, T2, T3>(this IEnumerable<T1> l, IEnumerable<T2> r, Func<T1, T2, T3> s)
		{
			var i = l.GetEnumerator ();
			var j = r.GetEnumerator ();
			bool ih, jh;
			// The non-short-circuit | advances both enumerators on every step, so the shorter side
			// is padded with default values. For example, 1, 2, 3 zipped with a, b yields (1, a),
			// (2, b), (3, null).
			while ((ih = i.MoveNext()) | (jh = j.MoveNext()))
				yield return s (ih ? i.Current : default(T1), jh ? j.Current : default(T2));
		}

		public static void Fill2D<T> (this T[,] dst, Rectangle rect, T value)
		{
			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				for (int x = rect.Left; x < rect.Right; x++)
				{
					dst[x, y] = value;
				}
			}
		}

		public static void CopyTo2D<T> (this T[,] src, T[,] dst, Rectangle srcR, Point dstPt)
		{
			var dsty = dstPt.Y;
			var dstx = dstPt.X;

			for (int y = srcR.Top; y < srcR.Bottom; y++)
			{
				for (int x = srcR.Left; x < srcR.Right; x++)
				{
					// Source rows map to destination rows starting at dstPt, and x is reset after
					// each row. A destination too small for the region throws on the out-of-range
					// write.
					dst[dstx, dsty] = src[x, y];
					dstx++;
				}
				dsty++;
				dstx = dstPt.X;
			}
		}

		///src - array
		///dst - destination array
		///scrR - source rect to iterate
		///dstPt - the point where copied array should be placed in destination array
		///cb - callback
		public static void Each<T>(this T[,] src, T[,] dst, Rectangle srcR, Point dstPt, Action<int, int, T> cb)
		{
			var dsty = dstPt.Y;
			var dstx = dstPt.X;

			for (int srcy = srcR.Top; srcy < srcR.Bottom; srcy++) //points where to copy
			{
				for (int srcx = srcR.Left; srcx < srcR.Right; srcx++)
				{
					// The callback receives the destination row, then the destination column (y
					// before x), and then the source value.
					cb(dsty, dstx, src[srcx, srcy]);
					dstx++;
				}
				//next line
				dsty++;
				dstx = dstPt.X;
			}
		}

		public static T[,] ToMultidimentional <T>(this T[][] stateStore)
		{
			if (stateStore == null)
				return null;
			var width = stateStore.Length;
			// The height comes from the first inner array. An empty outer array therefore throws,
			// and a shorter inner array throws when it is read past its end.
			var height = stateStore [0].Length;
			T[,] state = new T[width, height];
			for (int i = 0; i < width; i++) 
			{
				for (int j = 0; j < height; j++) 
				{
					state [i, j] = stateStore [i] [j];
				}
			}
			return state;
		}

		public static T[][] ToJagged<T>(this T[,] value)
		{
			if (value == null)
				return null;
			var width = value.GetLength(0);
			var res = new T[width][];
			for (int i = 0; i < width; i++) 
			{
				// Each inner array holds one column, the reverse of ToMultidimentional.
				res[i] = value.GetColumn(i);
			}
			return res;
		}
	}
}
