// Working replacement for the widget library MonoGameWidgets that the screens use.
using Microsoft.Xna.Framework;

namespace MonoGameWidgets.Utils
{
    /// <summary>
    /// Axis-aligned box given by its top-left and bottom-right corners.
    /// </summary>
    public struct AABB
    {
        public Vector2 Min;
        public Vector2 Max;

        public AABB(Vector2 min, Vector2 max)
        {
            Min = min;
            Max = max;
        }

        public AABB(Rectangle r)
            : this(new Vector2(r.Left, r.Top), new Vector2(r.Right, r.Bottom))
        {
        }

        /// <summary>
        /// A copy grown by amount on every side.
        /// </summary>
        public AABB Inflate(Vector2 amount)
        {
            return new AABB(Min - amount, Max + amount);
        }

        /// <summary>
        /// True inside the box or on its edges.
        /// </summary>
        public bool Contains(Vector2 point)
        {
            return point.X >= Min.X && point.X <= Max.X && point.Y >= Min.Y && point.Y <= Max.Y;
        }
    }
}
