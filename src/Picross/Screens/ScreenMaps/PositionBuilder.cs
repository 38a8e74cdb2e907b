/*
 * Computes an element's position and size in virtual-viewport units through chained calls. The
 * constructor fixes the element size, scaling its height for Square mode when the real and virtual
 * viewports differ. Center, XCenter, Top, Left, Bottom and Right overwrite one or both
 * coordinates, while Adjust and AdjustScaleModeSquare add offsets. Call order therefore matters:
 * offsets must come after anchors, and IgnoreSize must come before Bottom.
 */
using Microsoft.Xna.Framework;
using System;

namespace Picross.Screens.ScreenMaps
{
    public class PositionBuilder
    {
        readonly Vector2 _virtualViewPortSize;
        readonly Vector2 _realViewPortSize;
        readonly ScaleMode? _scaleMode;
        /// <summary>
        /// Null when built through the three-argument constructor.
        /// </summary>
        readonly float? _yScale;


        Vector2 _position = Vector2.Zero;
        Vector2 _elementSize;

        /// <summary>
        /// Read only by Bottom.
        /// </summary>
        bool _ignoreSize;

        public Vector2 Position { get { return _position; } }
        public Vector2 ElementSize { get { return _elementSize; } }


        /// <summary>
        /// Only the height is rescaled; width always stays as given. Example: a yScale of 0.9 turns
        /// a Square height of 99 into (int)89.1 = 89. Stretch sizes are left untouched. When the
        /// two viewport sizes are equal, no scaling happens at all.
        /// </summary>
        public PositionBuilder(Vector2 virtualViewPortSize, Vector2 realViewPortSize, Vector2 elementSize, ScaleMode scaleMode, float yScale)
        {
            _virtualViewPortSize = virtualViewPortSize;
            _realViewPortSize = realViewPortSize;
            _scaleMode = scaleMode;
            _yScale = yScale;

            if (_realViewPortSize != _virtualViewPortSize)
            {
                switch (scaleMode)
                {
                    case ScaleMode.Square:
                        elementSize.Y = SquareScaleY(elementSize.Y);
                        break;
                    case ScaleMode.Stretch:
                        break;
                    case ScaleMode.Crop:
                        throw new InvalidOperationException("Functionality not implemented");
                    case ScaleMode.Addition:
                        throw new InvalidOperationException("Functionality not implemented");
                }
            }

            _elementSize = elementSize;
        }

        /// <summary>
        /// Truncates toward zero. If _yScale is null (three-argument constructor), the nullable
        /// product is null, and the cast to int throws InvalidOperationException.
        /// </summary>
        int SquareScaleY(float y)
        {
            return (int)(y * _yScale);
        }

        /// <summary>
        /// Leaves the scale mode and yScale null, so AdjustScaleModeSquare cannot be used on
        /// builders made this way.
        /// </summary>
        public PositionBuilder(Vector2 virtualViewPortSize, Vector2 realViewPortSize, Vector2 elementSize)
        {
            _virtualViewPortSize = virtualViewPortSize;
            _realViewPortSize = realViewPortSize;
            _elementSize = elementSize;
        }

        public PositionBuilder IgnoreSize()
        {
            _ignoreSize = true;
            return this;
        }

        public PositionBuilder Center()
        {
            // Uses the already-scaled size. For a 480 by 800 viewport and a 100 by 100 element,
            // the result is (190, 350).
            _position = (_virtualViewPortSize - _elementSize) * 0.5f;
            return this;
        }

        public PositionBuilder XCenter()
        {
            _position.X = (_virtualViewPortSize.X - _elementSize.X) * 0.5f;
            return this;
        }

        public PositionBuilder Adjust(int x, int y)
        {
            // Offsets are added unscaled, in virtual units.
            _position += new Vector2(x, y);
            return this;
        }

        public PositionBuilder AdjustScaleModeSquare(int x, int y)
        {
            // Only Y is scaled, and it is scaled regardless of whether the viewports differ. X is
            // added as given.
            _position += new Vector2(x, SquareScaleY(y));
            return this;
        }

        /// <summary>
        /// Discards any earlier Y, including offsets, so Top and Left must precede Adjust.
        /// </summary>
        public PositionBuilder Top()
        {
            _position.Y = 0;
            return this;
        }

        public PositionBuilder Left()
        {
            _position.X = 0;
            return this;
        }

        public PositionBuilder Bottom()
        {
            // With IgnoreSize set, Y becomes the viewport height itself, so the element's top sits
            // at the bottom edge. Otherwise the element's bottom sits on the edge.
            _position.Y = _virtualViewPortSize.Y - (_ignoreSize ? 0 : _elementSize.Y);
            return this;
        }

        public PositionBuilder Right()
        {
            // Does not honour _ignoreSize: the element width is always subtracted.
            _position.X = _virtualViewPortSize.X - _elementSize.X;
            return this;
        }
    }
}
