// Working replacement for the widget library MonoGameWidgets that the screens use.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using MonoGameWidgets.Utils;
using MonoGameWidgets.Widgets.Common;

namespace MonoGameWidgets.Widgets
{
    /// <summary>
    /// A button follows the touch pressed on it; releasing that touch over the button is a tap.
    /// Whoever claims the touch first in a frame keeps it (a list dragging claims it from its
    /// buttons), so the button then lets it go without a tap.
    /// </summary>
    public abstract class ButtonBase : IWidget
    {
        #region Private members

        private const float HighlightedScale = 0.95f;
        private readonly bool _captureInputEvenIfNotPainted;
        private int? _touchId;
        private TimeSpan _pressTime;
        /// <summary>
        /// False while the button was last drawn fully transparent.
        /// </summary>
        private bool _painted = true;

        #endregion

        /// <summary>
        /// Fires after the frame's input, when a touch pressed on the button is released over it.
        /// </summary>
        public event Action OnTap;

        /// <summary>
        /// Milliseconds a touch must rest on the button before it is highlighted.
        /// </summary>
        public int HighlitingDelay { get; set; }

        public bool Highlighted { get; private set; }

        /// <summary>
        /// Drawing scale about the button's centre; it shrinks a little while highlighted when
        /// ScaleOnHighlight is set.
        /// </summary>
        public float Scale { get; private set; } = 1f;

        public Color TintColor { get; set; } = Color.White;

        protected bool ScaleOnHighlight { get; set; }

        /// <summary>
        /// A button drawn fully transparent takes no new touch, unless
        /// captureInputEvenIfNotPainted is set.
        /// </summary>
        protected ButtonBase(bool captureInputEvenIfNotPainted = false)
        {
            _captureInputEvenIfNotPainted = captureInputEvenIfNotPainted;
        }

        public void HandleInput(InputManager inputManager)
        {
            TouchLocation touch;
            if (_touchId.HasValue)
            {
                // Lost, or claimed by someone before us this frame: let it go without a tap.
                if (!inputManager.FindById(_touchId.Value, out touch) || inputManager.IsClaimed(touch.Id))
                {
                    Release();
                    return;
                }

                inputManager.Claim(touch.Id);
                var inside = InActiveArea(touch.Position);
                if (touch.State == TouchLocationState.Released || touch.State == TouchLocationState.Invalid)
                {
                    if (inside && touch.State == TouchLocationState.Released && OnTap != null)
                    {
                        inputManager.QueueTap(OnTap);
                    }
                    Release();
                    return;
                }

                Highlighted = inside && (inputManager.CurrentTime - _pressTime).TotalMilliseconds >= HighlitingDelay;
                return;
            }

            if (!_painted && !_captureInputEvenIfNotPainted)
            {
                return;
            }

            foreach (var t in inputManager)
            {
                if (t.State == TouchLocationState.Pressed && !inputManager.IsClaimed(t.Id) && InActiveArea(t.Position))
                {
                    inputManager.Claim(t.Id);
                    _touchId = t.Id;
                    _pressTime = inputManager.CurrentTime;
                    Highlighted = HighlitingDelay <= 0;
                    return;
                }
            }
        }

        private void Release()
        {
            _touchId = null;
            Highlighted = false;
        }

        public virtual void Update(GameTime gameTime)
        {
            Scale = ScaleOnHighlight && Highlighted ? HighlightedScale : 1f;
        }

        public abstract void Draw(GameTime gameTime);

        /// <summary>
        /// Draws with tintColor in place of TintColor when given.
        /// </summary>
        public abstract void Draw(GameTime gameTime, Color? tintColor);

        public abstract void SetDrawOffset(Vector2 offset);

        /// <summary>
        /// Whether a touch at position is on the button.
        /// </summary>
        protected abstract bool InActiveArea(Vector2 position);

        /// <summary>
        /// Called by Draw with the colour drawn: a fully transparent one leaves the button unpainted.
        /// </summary>
        protected void SetPainted(Color color)
        {
            _painted = color.A > 0;
        }
    }
}
