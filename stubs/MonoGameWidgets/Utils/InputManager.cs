// Working replacement for the widget library MonoGameWidgets that the screens use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace MonoGameWidgets.Utils
{
    /// <summary>
    /// The touches of one frame.
    /// </summary>
    public interface ITouchCollection : IEnumerable<TouchLocation>
    {
        int Count { get; }
        TouchLocation this[int index] { get; }
        bool FindById(int id, out TouchLocation touch);
    }

    /// <summary>
    /// Reads the touches and the back key once a frame, in the virtual screen space. Widgets claim
    /// the touches they follow (one claim per touch and frame, first come first served) and queue
    /// their taps, which fire in FireUnhandledTaps once every screen has had its input.
    /// </summary>
    public class InputManager : ITouchCollection
    {
        #region Private members

        /// <summary>
        /// A touch that starts this close to the top edge and goes this far down is a top swipe.
        /// </summary>
        private const float TopSwipeZone = 30;
        private const float TopSwipeLength = 100;

        private readonly Matrix _realToVirtual;
        private readonly List<TouchLocation> _touches = new List<TouchLocation>();
        /// <summary>
        /// Touches claimed by a widget this frame.
        /// </summary>
        private readonly HashSet<int> _claimed = new HashSet<int>();
        /// <summary>
        /// Touches marked handled by MarkAllAsHandled; they stay hidden until they end.
        /// </summary>
        private readonly HashSet<int> _ignored = new HashSet<int>();
        private readonly List<Action> _taps = new List<Action>();
        private bool _touchesFed;
        private bool _backWasDown;
        private bool _mouseWasDown;
        /// <summary>
        /// Mouse touches count down from -1, apart from the panel's ids.
        /// </summary>
        private int _mouseTouchId;
        private int? _topSwipeId;
        private float _topSwipeStartY;

        #endregion

        public event Action OnTopSwipe;

        /// <summary>
        /// The back key went down this frame.
        /// </summary>
        public bool BackPressed { get; private set; }

        /// <summary>
        /// Someone already acted on this frame's back press.
        /// </summary>
        public bool BackHandled { get; private set; }

        /// <summary>
        /// Game time of the frame, from SetCurrentTime.
        /// </summary>
        internal TimeSpan CurrentTime { get; private set; }

        /// <summary>
        /// scale maps the virtual screen onto the real one; touches are mapped back with its
        /// inverse. On the desktop the mouse's left button is a finger.
        /// </summary>
        public InputManager(Matrix scale)
        {
            _realToVirtual = Matrix.Invert(scale);
            TouchPanel.EnableMouseTouchPoint = true;
        }

        #region Reading

        /// <summary>
        /// Reads the touch panel and the back key (the game pad's Back, or Escape, the back key of
        /// the desktop window). Touches fed through the other overload since the last read are
        /// kept instead.
        /// </summary>
        public void ReadInput()
        {
            var backDown = GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed ||
                           Keyboard.GetState().IsKeyDown(Keys.Escape);
            var backPressed = backDown && !_backWasDown;
            _backWasDown = backDown;

            if (_touchesFed)
            {
                _touchesFed = false;
                BackPressed |= backPressed;
                return;
            }

            ReadInput(ReadTouchPanel(), backPressed);
            _touchesFed = false;
        }

        /// <summary>
        /// The touch panel's touches; when it has none, the left mouse button is a finger (the
        /// desktop's touch panel does not turn the mouse into touches by itself).
        /// </summary>
        private TouchCollection ReadTouchPanel()
        {
            var touches = TouchPanel.GetState();
            var mouse = Mouse.GetState();
            var down = mouse.LeftButton == ButtonState.Pressed;
            var wasDown = _mouseWasDown;
            _mouseWasDown = down;
            if (touches.Count > 0 || (!down && !wasDown))
            {
                return touches;
            }

            if (down && !wasDown)
            {
                _mouseTouchId--;
            }
            var state = !down ? TouchLocationState.Released : wasDown ? TouchLocationState.Moved : TouchLocationState.Pressed;
            var position = new Vector2(mouse.X, mouse.Y);
            int x, y;
            if (SdlGetMouseState != null)
            {
                SdlGetMouseState(out x, out y);
                position = new Vector2(x, y);
            }
            return new TouchCollection(new[] { new TouchLocation(_mouseTouchId, state, position) });
        }

        private delegate uint GetMouseState(out int x, out int y);

        /// <summary>
        /// SDL's mouse position in the window, which follows every motion event. MonoGame's Mouse
        /// reads SDL's global position instead, which a pointer moved by a tool such as xdotool
        /// (a warp, with no raw device motion) leaves behind. Null where SDL is not loaded.
        /// </summary>
        private static readonly GetMouseState SdlGetMouseState = LoadSdlGetMouseState();

        private static GetMouseState LoadSdlGetMouseState()
        {
            IntPtr sdl, function;
            // By its soname dlopen hands back the SDL that MonoGame already loaded.
            if (NativeLibrary.TryLoad("libSDL2-2.0.so.0", out sdl) && NativeLibrary.TryGetExport(sdl, "SDL_GetMouseState", out function))
            {
                return Marshal.GetDelegateForFunctionPointer<GetMouseState>(function);
            }
            return null;
        }

        /// <summary>
        /// Takes these touches (in real screen space) and back press as the frame's input, through
        /// the same path as the touch panel; the next ReadInput() keeps them.
        /// </summary>
        public void ReadInput(TouchCollection touches, bool backPressed = false)
        {
            _claimed.Clear();
            _touches.Clear();
            BackPressed = backPressed;
            BackHandled = false;

            foreach (var touch in touches)
            {
                if (_ignored.Contains(touch.Id))
                {
                    continue;
                }
                var position = Vector2.Transform(touch.Position, _realToVirtual);
                _touches.Add(new TouchLocation(touch.Id, touch.State, position));
                DetectTopSwipe(touch.Id, touch.State, position);
            }

            // An ignored touch is forgotten once it is gone from the panel.
            _ignored.RemoveWhere(id => !Contains(touches, id));
            _touchesFed = true;
        }

        private static bool Contains(TouchCollection touches, int id)
        {
            foreach (var touch in touches)
            {
                if (touch.Id == id)
                {
                    return true;
                }
            }
            return false;
        }

        private void DetectTopSwipe(int id, TouchLocationState state, Vector2 position)
        {
            if (state == TouchLocationState.Pressed && position.Y < TopSwipeZone)
            {
                _topSwipeId = id;
                _topSwipeStartY = position.Y;
            }
            else if (_topSwipeId == id)
            {
                if (position.Y - _topSwipeStartY > TopSwipeLength)
                {
                    _topSwipeId = null;
                    if (OnTopSwipe != null)
                    {
                        OnTopSwipe();
                    }
                }
                else if (state != TouchLocationState.Moved)
                {
                    _topSwipeId = null;
                }
            }
        }

        public void SetCurrentTime(GameTime gameTime)
        {
            CurrentTime = gameTime.TotalGameTime;
        }

        #endregion

        #region Handling

        public void SetBackHandled()
        {
            BackHandled = true;
        }

        /// <summary>
        /// Hides every touch there is now, including those the panel gathered since the last read,
        /// until each of them ends, so nothing pressed meanwhile fires later.
        /// </summary>
        public void MarkAllAsHandled()
        {
            foreach (var touch in _touches)
            {
                _ignored.Add(touch.Id);
            }
            foreach (var touch in TouchPanel.GetState())
            {
                _ignored.Add(touch.Id);
            }
            if (Mouse.GetState().LeftButton == ButtonState.Pressed)
            {
                if (!_mouseWasDown)
                {
                    _mouseTouchId--;
                    _mouseWasDown = true;
                }
                _ignored.Add(_mouseTouchId);
            }
            _touches.Clear();
            _taps.Clear();
        }

        /// <summary>
        /// Fires the taps the widgets queued this frame, in the order they came.
        /// </summary>
        public void FireUnhandledTaps()
        {
            var taps = _taps.ToArray();
            _taps.Clear();
            foreach (var tap in taps)
            {
                tap();
            }
        }

        internal bool IsClaimed(int id)
        {
            return _claimed.Contains(id);
        }

        internal void Claim(int id)
        {
            _claimed.Add(id);
        }

        internal void QueueTap(Action tap)
        {
            _taps.Add(tap);
        }

        #endregion

        #region ITouchCollection

        public int Count
        {
            get { return _touches.Count; }
        }

        public TouchLocation this[int index]
        {
            get { return _touches[index]; }
        }

        public bool FindById(int id, out TouchLocation touch)
        {
            foreach (var t in _touches)
            {
                if (t.Id == id)
                {
                    touch = t;
                    return true;
                }
            }
            touch = default(TouchLocation);
            return false;
        }

        public IEnumerator<TouchLocation> GetEnumerator()
        {
            return _touches.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
