/*
 * Serves as the base for selection states in an input handler chain; its touch methods do nothing
 * and are overridden by subclasses. A state switches to another through ChangeState, which
 * installs the new state as the NextHandler of InputHandlerChainTail. Helpers give subclasses cell
 * lookup on the grid and a thumb offset.
 */
using System;
using PicrossLib.UiFramework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace PicrossLib.Selection
{
	public class SelectionHandler : IUserInputHandler
	{
	    public InputHandlerFactory Factory;

		/// <summary>
		/// Protected, so only subclasses create instances.
		/// </summary>
		protected SelectionHandler( )
		{}

		public IUserInputHandler InputHandlerChainTail { private get; set; }

        public MainScreenUIElement GameFieldWithHints { private get; set; }

		public GameContext Context { protected get; set; }

	    public PicrossGridElement PicrossGridElement { protected get; set; }
		#region Implementation of IUserInputHandler

        public virtual void OnMoved(TouchLocation touch)
		{}

        public virtual void OnReleased(TouchLocation touch)
		{}

        public virtual void OnPressed(TouchLocation touch)
		{}

		public IUserInputHandler NextHandler { private get; set; }

		public virtual void Draw(SpriteBatch spriteBatch)
		{
		    if(NextHandler != null)
                NextHandler.Draw(spriteBatch);
		}

        /// <summary>
        /// Does nothing and does not forward to NextHandler, unlike Draw.
        /// </summary>
        public virtual void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            
        }

        public IUserInputHandler Than(IUserInputHandler h)
		{
			NextHandler = h;
			return this;
		}


	    protected void ChangeState(SelectionHandler newState)
	    {
	        InputHandlerChainTail.NextHandler = newState;
	    }


	    protected virtual BoardCellUiElement FindCellAtPosition(Vector2 position, bool isFirstTouch = true)
	    {
	        return PicrossGridElement.FindTouchedCell(position, isFirstTouch);
	    }

		#endregion

		/// <summary>
		/// k is the touch's horizontal fraction across the field. With left 0 and width 480, X 240
		/// gives (0,-80), the left edge gives (-80,-80) and the right edge gives (80,-80).
		/// </summary>
		protected Vector2 GetThumbAdjustment(Vector2 position)
		{
			Rectangle rect = GameFieldWithHints.GetDrawingRect();
            float k = (position.X - rect.Left) / rect.Width;
            return new Vector2(k * 160 - 80, -80);
		}

        public void Reset()
        {
            PicrossGridElement.ResetSelection();
        }
	}
}
