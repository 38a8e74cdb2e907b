/*
 * Acts as an input handler in a chain that gives registered buttons the first chance at each touch
 * and passes everything else to NextHandler. A press remembers the first button it hits. Moves
 * while that button is held adjust its backlight, and a release still over the button runs its
 * action. Touches that start outside every button go to NextHandler for press, move and release.
 * Update, OnMoved, OnReleased and OnPressed call NextHandler directly; only Draw checks it for
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using PicrossLib.UiFramework;

namespace PicrossLib.Selection
{
	public class ButtonsHandler : IUserInputHandler
	{
		private readonly List<IMyUIElement> _elements = new List<IMyUIElement>();

		private readonly Dictionary<IMyUIElement, Action> _elementHandlers = new Dictionary<IMyUIElement, Action>();

		private IMyUIElement _touched;

		#region Implementation of IUserInputHandler

		public IUserInputHandler NextHandler { get; set; }

		public void Draw(SpriteBatch spriteBatch)
		{
			if (NextHandler != null)
				NextHandler.Draw(spriteBatch);
		}

        public void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            NextHandler.Update(time, elapsedTime);
        }

        /// <summary>
        /// Returns this handler, not h, so chained calls keep operating on the head of the chain.
        /// </summary>
        public IUserInputHandler Than(IUserInputHandler h)
		{
			NextHandler = h;
			return this;
		}

		public void AddButton(IMyUIElement e, Action handler)
		{
			_elements.Add(e);
			// Registering the same element twice makes Dictionary.Add throw after the element has
			// already been appended to _elements.
			_elementHandlers.Add(e, handler);
		}

        public void OnMoved(TouchLocation touch)
		{
			if (_touched == null)
			{
				NextHandler.OnMoved(touch);
				return;
			}

		    (_touched as TextureUIElement)?.ManageBackLight(touch);
		}

        public void OnReleased(TouchLocation touch)
		{
		    if (_touched != null)
		    {
		        var position = touch.Position;
		        if (_touched.FindTouchedElement(position) != null)
		        {
		            _elementHandlers[_touched]();
		            (_touched as TextureUIElement)?.ManageBackLight(false);
		        }
		    }
		    else
		    {
		        NextHandler.OnReleased(touch);
		    }
		    // Cleared after every release, so releasing off the button cancels it without running
		    // its action.
		    _touched = null;
		}

        public void OnPressed(TouchLocation touch)
		{
			var point = touch.Position;
			// When buttons overlap, the one registered first wins.
			_touched = _elements.FirstOrDefault(q => q.FindTouchedElement(point) != null);
			if (_touched == null)
			{
				NextHandler.OnPressed(touch);
			}
		}

		#endregion
	}
}
