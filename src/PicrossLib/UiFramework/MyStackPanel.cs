/*
 * Stacks child elements in a column (the default) or in a row. Measure computes the panel size
 * once and caches it, together with each child's size: a column is as wide as its widest child and
 * as tall as all children together, and a row is the reverse. SetDrawingRect uses those cached
 * sizes to place the stack against the bottom or right edge of the given rectangle, centred on the
 * other axis, and passes each child its own rectangle. Draw draws the children in the order they
 * were added. Touch queries are not passed on to the children.
 */
using MonoGameWidgets;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.Linq;
namespace PicrossLib.UiFramework
{
	public class MyStackPanel:IMyUIElement
	{
		private readonly System.Collections.Generic.List<IMyUIElement> _children = new System.Collections.Generic.List<IMyUIElement>();
		private bool _vertial;
		public MyStackPanel()
		{
			SetVertial();
		}
		public void SetVertial()
		{
			_vertial=true;
		}
		public void SetHoriontal()
		{
			_vertial=false;
		}
		public void Add(IMyUIElement e)
		{
			_children.Add(e);
		}
		Rectangle _target;
		Vector2? _measured;
		System.Collections.Generic.List<Vector2> _measures;
		/// <summary>
		/// Once it has been computed, the size never changes, so children added or an orientation
		/// changed afterwards are not reflected.
		/// </summary>
		public Vector2? Measure()
		{
			if (_measured.HasValue==false)
				_measured = MeasureInner();
			return _measured;
		}
		Vector2? MeasureInner()
		{
			// Each child must return a size from Measure. DefaultIfEmpty lets an empty panel
			// measure (0,0) instead of Max throwing.
			_measures = _children.Select(q => q.Measure().Value).ToList();
			if (_vertial==true)
				return new Vector2(_measures.DefaultIfEmpty().Max(q => q.X),
				                   _measures.Sum(q => q.Y));
			else
				return new Vector2(_measures.Sum(q => q.X),
				                   _measures.DefaultIfEmpty().Max(q => q.Y));
		}
		/// <summary>
		/// Column example: for r = (0,0,100,200) and a measured size of (40,60), y = 200-60 = 140
		/// and x = 50-20 = 30. Each child then gets x 30 and width 40 and is stacked downward from
		/// y 140. The float values are truncated to int.
		/// </summary>
		public void SetDrawingRect(Rectangle r)
		{
			_target = r;
			float x;
			float y;
			var measured=Measure().Value;
			if (_vertial==true)
			{
				y = r.Bottom-measured.Y;
				x = r.Center.X-measured.X/2;
			}
			else
			{
				x = r.Right-measured.X;
				y = r.Center.Y-measured.Y/2;
			}
			Vector2 measure;
			for(int i=0;i<_children.Count;++i)
			{
				measure=_measures[i];
				if (_vertial==true)
				{
					_children[i].SetDrawingRect(new Rectangle((int)x,
					                                         (int)y,
					                                         (int)measured.X,
					                                         (int)measure.Y));
					y+=measure.Y;
				}
				else
				{
					_children[i].SetDrawingRect(new Rectangle((int)x,
					                                         (int)y,
					                                         (int)measure.X,
					                                         (int)measured.Y));
					x+=measure.X;
				}
			}
		}
		public Rectangle GetDrawingRect()
		{
			return _target;
		}
		public void Draw(SpriteBatch sb)
		{
			foreach(var x in _children)
				x.Draw(sb);
		}
		public IMyUIElement FindTouchedElement(Vector2 touchPoint)
		{
			return null;
		}
		public int GetTouchDistance(Vector2 touchPoint)
		{
			return int.MaxValue;
		}
	}
}
