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
    /// One page of a panorama: a widget laid out for the first page.
    /// </summary>
    public class WidgetPanoramaItem
    {
        public IWidget Widget { get; private set; }

        /// <summary>
        /// The widget draws itself with its own sprite batch.
        /// </summary>
        public WidgetPanoramaItem(SpriteBatch spriteBatch, IWidget widget)
        {
            Widget = widget;
        }
    }

    /// <summary>
    /// The pattern strip behind a panorama: the left and right pattern textures in turn, with the
    /// line under them, long enough for every page at its speed (a share of the items' speed).
    /// </summary>
    public class MonoPanoramaBackgroundItem
    {
        private readonly float _speed;
        private readonly Texture2D _leftPattern;
        private readonly Texture2D _rightPattern;
        private readonly Texture2D _line;
        private readonly SpriteBatch _spriteBatch;
        private readonly Vector2 _patternPosition;
        private readonly Vector2 _patternSize;
        private readonly Vector2 _linePosition;
        private readonly Vector2 _lineSize;
        private readonly float _length;
        private float _offset;

        public MonoPanoramaBackgroundItem(int itemsCount, float speed, Texture2D leftPattern, Texture2D rightPattern, Texture2D line,
                                          SpriteBatch spriteBatch, Vector2 patternPosition, Vector2 patternSize,
                                          Vector2 linePosition, Vector2 lineSize)
        {
            _speed = speed;
            _leftPattern = leftPattern;
            _rightPattern = rightPattern;
            _line = line;
            _spriteBatch = spriteBatch;
            _patternPosition = patternPosition;
            _patternSize = patternSize;
            _linePosition = linePosition;
            _lineSize = lineSize;
            var pageWidth = Singletons.VirtualScreenSize.X;
            _length = pageWidth + Math.Max(0, itemsCount - 1) * pageWidth * speed;
        }

        /// <summary>
        /// Takes the items' offset; the strip moves by its share of it.
        /// </summary>
        public void SetDrawOffset(Vector2 offset)
        {
            _offset = offset.X * _speed;
        }

        public void Draw(GameTime gameTime)
        {
            DrawStrip(_patternPosition, _patternSize, true);
            DrawStrip(_linePosition, _lineSize, false);
        }

        private void DrawStrip(Vector2 position, Vector2 size, bool pattern)
        {
            if (size.X <= 0)
            {
                return;
            }
            var tile = 0;
            for (var x = 0f; x < _length; x += size.X, tile++)
            {
                var tilePosition = new Vector2(position.X + x + _offset, position.Y);
                if (tilePosition.X + size.X < 0 || tilePosition.X > Singletons.VirtualScreenSize.X)
                {
                    continue;
                }
                var texture = !pattern ? _line : tile % 2 == 0 ? _leftPattern : _rightPattern;
                _spriteBatch.DrawInBox(texture, tilePosition, size, Color.White);
            }
        }
    }

    /// <summary>
    /// Pages side by side, one screen wide each. A swipe moves to the next or previous page and
    /// snaps to it; the background moves slower than the pages.
    /// </summary>
    public class MonoPanorama
    {
        #region Private members

        /// <summary>
        /// A touch must move this far sideways before the panorama takes it over from its items.
        /// </summary>
        private const float DragThreshold = 10;
        /// <summary>
        /// A swipe turns the page when it goes this share of a page or faster than FlickSpeed.
        /// </summary>
        private const float TurnShare = 0.2f;
        private const float FlickSpeed = 600;
        private const float SnapRate = 12;

        private readonly List<WidgetPanoramaItem> _items = new List<WidgetPanoramaItem>();
        private MonoPanoramaBackgroundItem _background;
        private int _current;
        private float _offset;

        private int? _touchId;
        private bool _dragging;
        private Vector2 _touchStart;
        private float _touchLastX;
        private TimeSpan _touchLastTime;
        private float _speed;

        #endregion

        private static float PageWidth
        {
            get { return Singletons.VirtualScreenSize.X; }
        }

        public void AddPanoramaItem(WidgetPanoramaItem item)
        {
            _items.Add(item);
        }

        public void AddBackgorund(MonoPanoramaBackgroundItem background)
        {
            _background = background;
        }

        /// <summary>
        /// Starts at the first page.
        /// </summary>
        public void Initialize()
        {
            NavigateToItem(0);
        }

        /// <summary>
        /// Shows the page at index at once (clamped to the pages there are).
        /// </summary>
        public void NavigateToItem(int index)
        {
            _current = Math.Max(0, Math.Min(index, _items.Count - 1));
            _offset = -_current * PageWidth;
            Layout();
        }

        public void HandleInput(InputManager inputManager)
        {
            TouchLocation touch;
            if (_touchId.HasValue)
            {
                if (!inputManager.FindById(_touchId.Value, out touch) || inputManager.IsClaimed(touch.Id))
                {
                    EndTouch(_touchLastX);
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
                    if (t.State == TouchLocationState.Pressed && !inputManager.IsClaimed(t.Id))
                    {
                        _touchId = t.Id;
                        _dragging = false;
                        _touchStart = t.Position;
                        _touchLastX = t.Position.X;
                        _touchLastTime = inputManager.CurrentTime;
                        _speed = 0;
                        break;
                    }
                }
            }

            foreach (var item in _items)
            {
                item.Widget.HandleInput(inputManager);
            }
        }

        private void FollowTouch(InputManager inputManager, TouchLocation touch)
        {
            var moved = touch.Position - _touchStart;
            if (!_dragging && Math.Abs(moved.X) > DragThreshold && Math.Abs(moved.X) > Math.Abs(moved.Y))
            {
                _dragging = true;
            }
            if (_dragging)
            {
                // Claimed before the items see it, so their buttons let it go.
                inputManager.Claim(touch.Id);
                var x = touch.Position.X;
                _offset = MathHelper.Clamp(_offset + x - _touchLastX, -(_items.Count - 1) * PageWidth - PageWidth * TurnShare, PageWidth * TurnShare);
                var seconds = (float)(inputManager.CurrentTime - _touchLastTime).TotalSeconds;
                if (seconds > 0)
                {
                    _speed = MathHelper.Lerp(_speed, (x - _touchLastX) / seconds, 0.5f);
                }
                Layout();
            }
            _touchLastX = touch.Position.X;
            _touchLastTime = inputManager.CurrentTime;

            if (touch.State == TouchLocationState.Released || touch.State == TouchLocationState.Invalid)
            {
                EndTouch(touch.Position.X);
            }
        }

        private void EndTouch(float x)
        {
            if (_dragging)
            {
                var swiped = x - _touchStart.X;
                if (swiped < -PageWidth * TurnShare || _speed < -FlickSpeed)
                {
                    _current = Math.Min(_current + 1, _items.Count - 1);
                }
                else if (swiped > PageWidth * TurnShare || _speed > FlickSpeed)
                {
                    _current = Math.Max(_current - 1, 0);
                }
            }
            _touchId = null;
            _dragging = false;
        }

        public void Update(GameTime gameTime)
        {
            var target = -_current * PageWidth;
            if (!_dragging && _offset != target)
            {
                _offset += (target - _offset) * Math.Min(1, SnapRate * (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (Math.Abs(target - _offset) < 0.5f)
                {
                    _offset = target;
                }
                Singletons.IsAnyAnimationIsPlaying = true;
            }

            Layout();
            foreach (var item in _items)
            {
                item.Widget.Update(gameTime);
            }
        }

        public void Draw(GameTime gameTime)
        {
            Layout();
            if (_background != null)
            {
                _background.Draw(gameTime);
            }
            for (var i = 0; i < _items.Count; i++)
            {
                // Only pages at least partly on the screen are drawn.
                if (Math.Abs(i * PageWidth + _offset) < PageWidth)
                {
                    _items[i].Widget.Draw(gameTime);
                }
            }
        }

        private void Layout()
        {
            for (var i = 0; i < _items.Count; i++)
            {
                _items[i].Widget.SetDrawOffset(new Vector2(i * PageWidth + _offset, 0));
            }
            if (_background != null)
            {
                _background.SetDrawOffset(new Vector2(_offset, 0));
            }
        }
    }
}
