// Working replacement for the widget library MonoGameWidgets that the screens use.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using MonoGameWidgets.Utils;
using MonoGameWidgets.Widgets.Common;

namespace MonoGameWidgets.Widgets
{
    /// <summary>
    /// One entry of a vertical list: a widget and the height it takes.
    /// </summary>
    public class WidgetVerticalScrollItem
    {
        public IWidget Widget { get; private set; }
        public float Height { get; private set; }

        /// <summary>
        /// The widget draws itself with its own sprite batch.
        /// </summary>
        public WidgetVerticalScrollItem(SpriteBatch spriteBatch, IWidget widget, float height)
        {
            Widget = widget;
            Height = height;
        }
    }

    /// <summary>
    /// A list of items stacked top-down by their heights, seen from the top offset given to
    /// Initialize to the bottom of the screen. Each item is laid out for the list's top and gets
    /// the content offset plus the heights above it through SetDrawOffset. A drag scrolls the
    /// list, which coasts on after the release and comes back inside the content's bounds.
    /// </summary>
    public class MonoVerticalScroll
    {
        #region Private members

        /// <summary>
        /// A touch must move this far before the list takes it over from its items.
        /// </summary>
        private const float DragThreshold = 10;
        /// <summary>
        /// Coasting speed dies out by this factor per second; below the minimum it stops.
        /// </summary>
        private const float Friction = 4;
        private const float MinSpeed = 20;
        private const float SettleRate = 12;

        private readonly List<WidgetVerticalScrollItem> _items = new List<WidgetVerticalScrollItem>();
        private readonly List<bool> _itemsTakeInput = new List<bool>();
        private float _top;
        private float _contentOffset;
        private float _speed;
        private bool _settling;
        private bool _blockedOnce;

        private int? _touchId;
        private bool _dragging;
        private float _touchStartY;
        private float _touchLastY;
        private TimeSpan _touchLastTime;

        #endregion

        /// <summary>
        /// handleInput false keeps input from the item.
        /// </summary>
        public void AddVerticalScrollItem(WidgetVerticalScrollItem item, bool handleInput = true)
        {
            _items.Add(item);
            _itemsTakeInput.Add(handleInput);
        }

        /// <summary>
        /// Starts at the top of the content; the list is seen from top down to the screen's bottom.
        /// </summary>
        public void Initialize(float top = 0)
        {
            _top = top;
            _contentOffset = 0;
            _speed = 0;
            _settling = false;
            LayoutItems();
        }

        public void Clear()
        {
            _items.Clear();
            _itemsTakeInput.Clear();
            _contentOffset = 0;
            _speed = 0;
            _settling = false;
            _touchId = null;
            _dragging = false;
        }

        /// <summary>
        /// Puts the content at offset as it is, even outside its bounds, and stops any motion.
        /// </summary>
        public void SetContentOffset(float offset)
        {
            _contentOffset = offset;
            _speed = 0;
            _settling = false;
            LayoutItems();
        }

        /// <summary>
        /// The next HandleInput moves nothing.
        /// </summary>
        public void BlockScrollOnce()
        {
            _blockedOnce = true;
        }

        public void UnBlockScroll()
        {
            _blockedOnce = false;
        }

        /// <summary>
        /// Stops the motion; the content then comes back inside its bounds.
        /// </summary>
        public void OnScrollFinished()
        {
            _speed = 0;
            _settling = true;
        }

        #region Bounds

        private float ContentHeight
        {
            get
            {
                var height = 0f;
                foreach (var item in _items)
                {
                    height += item.Height;
                }
                return height;
            }
        }

        private float MinOffset
        {
            get { return Math.Min(0, Singletons.VirtualScreenSize.Y - _top - ContentHeight); }
        }

        /// <summary>
        /// Moves the content by delta but never further out of its bounds than it already is.
        /// Returns false when it was held back.
        /// </summary>
        private bool MoveBy(float delta)
        {
            var wanted = _contentOffset + delta;
            _contentOffset = MathHelper.Clamp(wanted, Math.Min(MinOffset, _contentOffset), Math.Max(0, _contentOffset));
            return _contentOffset == wanted;
        }

        #endregion

        public void HandleInput(InputManager inputManager)
        {
            TouchLocation touch;
            if (_touchId.HasValue)
            {
                if (!inputManager.FindById(_touchId.Value, out touch) || inputManager.IsClaimed(touch.Id))
                {
                    EndTouch();
                }
                else
                {
                    FollowTouch(inputManager, touch);
                }
            }
            else
            {
                foreach (var t in inputManager)
                {
                    if (t.State == TouchLocationState.Pressed && !inputManager.IsClaimed(t.Id) && t.Position.Y >= _top)
                    {
                        _touchId = t.Id;
                        _dragging = false;
                        _touchStartY = _touchLastY = t.Position.Y;
                        _touchLastTime = inputManager.CurrentTime;
                        // A touch stops a coasting list.
                        _speed = 0;
                        _settling = false;
                        break;
                    }
                }
            }
            _blockedOnce = false;

            for (var i = 0; i < _items.Count; i++)
            {
                if (_itemsTakeInput[i])
                {
                    _items[i].Widget.HandleInput(inputManager);
                }
            }
        }

        private void FollowTouch(InputManager inputManager, TouchLocation touch)
        {
            var y = touch.Position.Y;
            if (!_blockedOnce)
            {
                if (!_dragging && Math.Abs(y - _touchStartY) > DragThreshold)
                {
                    _dragging = true;
                }
                if (_dragging)
                {
                    // Claimed before the items see it, so their buttons let it go.
                    inputManager.Claim(touch.Id);
                    MoveBy(y - _touchLastY);
                    var seconds = (float)(inputManager.CurrentTime - _touchLastTime).TotalSeconds;
                    if (seconds > 0)
                    {
                        _speed = MathHelper.Lerp(_speed, (y - _touchLastY) / seconds, 0.5f);
                    }
                    LayoutItems();
                }
            }
            _touchLastY = y;
            _touchLastTime = inputManager.CurrentTime;

            if (touch.State == TouchLocationState.Released || touch.State == TouchLocationState.Invalid)
            {
                EndTouch();
            }
        }

        private void EndTouch()
        {
            if (!_dragging)
            {
                _speed = 0;
            }
            _touchId = null;
            _dragging = false;
            _settling = true;
        }

        public void Update(GameTime gameTime)
        {
            var seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (!_touchId.HasValue && (_speed != 0 || _settling))
            {
                if (_speed != 0)
                {
                    if (!MoveBy(_speed * seconds))
                    {
                        _speed = 0;
                    }
                    _speed *= (float)Math.Exp(-Friction * seconds);
                    if (Math.Abs(_speed) < MinSpeed)
                    {
                        _speed = 0;
                    }
                }
                else
                {
                    var target = MathHelper.Clamp(_contentOffset, MinOffset, 0);
                    _contentOffset += (target - _contentOffset) * Math.Min(1, SettleRate * seconds);
                    if (Math.Abs(target - _contentOffset) < 0.5f)
                    {
                        _contentOffset = target;
                        _settling = false;
                    }
                }
                Singletons.IsAnyAnimationIsPlaying = true;
            }

            LayoutItems();
            foreach (var item in _items)
            {
                item.Widget.Update(gameTime);
            }
        }

        public void Draw(GameTime gameTime)
        {
            LayoutItems();
            var y = _top + _contentOffset;
            foreach (var item in _items)
            {
                // Items wholly off the screen are not drawn.
                if (y + item.Height >= 0 && y <= Singletons.VirtualScreenSize.Y)
                {
                    item.Widget.Draw(gameTime);
                }
                y += item.Height;
            }
        }

        private void LayoutItems()
        {
            var offset = _contentOffset;
            foreach (var item in _items)
            {
                item.Widget.SetDrawOffset(new Vector2(0, offset));
                offset += item.Height;
            }
        }
    }
}
