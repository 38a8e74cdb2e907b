/*
 * Runs board selection as a chain of touch states that replace one another through ChangeState and
 * the factory. From the start state, a touch on a cell begins a one-row or one-column selection,
 * and a touch on the cross button drags a pointer that marks one cell. A finished selection opens
 * a circular gamepad whose three sectors set the rectangle's cells to White, None or Painted
 * through the undo queue. All states share the grid's selection highlight, and each one sets or
 * resets it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using PicrossLib.UiFramework;
using System.Linq;
using Picross.Screens;
using System.Globalization;
using Picross.Screens.ScreenMaps;
using Picross.Libwp8.Services;

namespace PicrossLib.Selection
{
    public class CellStartSelectionInputHandler : SelectionHandler
    {
        private readonly TextureUIElement _cross;
        private BoardCellUiElement _startCellUiElement;

        public CellStartSelectionInputHandler(TextureUIElement cross)
        {
	        _cross = cross;
        }

        public override void OnPressed(TouchLocation touch)
        {
			// A touch on the cross button takes priority over the cell underneath it and switches
			// to dragging the cross.
			if (_cross.FindTouchedElement(touch.Position) != null) {
				ChangeState(Factory.CreateStartCrossSelection());
				return;
			}
			
            // Touches off the board leave the handler in this state, ready for the next press or
            // move.
            _startCellUiElement = FindCellAtPosition(touch.Position);
            if (_startCellUiElement == null)
                return;
			// Passes false, so cells are found under the finger itself, without the thumb offset
			// that the cross path uses.
			ChangeState(Factory.CreateSelectionInProcess(_startCellUiElement, false, touch.Position));
        }

        public override void OnMoved(TouchLocation touch)
        {
            _startCellUiElement = FindCellAtPosition(touch.Position);
            if (_startCellUiElement == null)
                return;
            ChangeState(Factory.CreateSelectionInProcess(_startCellUiElement, false, touch.Position));
        }
    }

    public class CellSelectionInProcessInputHandler : SelectionHandler
    {
        private readonly SpriteFont _hintFont;
        private readonly bool _adjutForThumb;
        private readonly BoardCellUiElement _startCellUiElement;
        private Vector2? _hintPosition;
        private Rectangle _rect;
        private Rectangle _previousRect;
        private bool _userIsActing;
        private TimeSpan? _firstUpdateTime;
        /// <summary>
        /// The position passed in at creation. The gamepad opens here when the idle timeout fires.
        /// </summary>
        private readonly Vector2 _lastTouch;
        private int _selectionLength = 1;

        public CellSelectionInProcessInputHandler(BoardCellUiElement uiBoardCellUiElement, SpriteFont hintFont, bool adjutForThumb, Vector2 lastTouch)
        {
            _startCellUiElement = uiBoardCellUiElement;
            _hintFont = hintFont;
            _adjutForThumb = adjutForThumb;
	        _lastTouch = lastTouch;

            var boardPosition = _startCellUiElement.BoardPosition;
            // Starts as a 1x1 rectangle on the start cell, so releasing or timing out without a
            // move acts on that cell alone.
            _rect = new Rectangle(boardPosition.X, boardPosition.Y, 1, 1);
        }

        protected override BoardCellUiElement FindCellAtPosition(Vector2 position, bool isFirstTouch = true)
        {
            // For a handler created from the cross pointer, positions are shifted by the thumb
            // adjustment, so the cell under the pointer is found rather than the cell under the
            // finger.
            return _adjutForThumb 
                ? base.FindCellAtPosition(position + GetThumbAdjustment(position), isFirstTouch) 
                : base.FindCellAtPosition(position, isFirstTouch);
        }

        public override void OnMoved(TouchLocation touch)
        {
            _userIsActing = true;
            var position = touch.Position;

            var isFirstSelectionAtThisMove = _rect.Width <= 0 && _rect.Height <= 0;
            var cellUiElement = FindCellAtPosition(position, isFirstSelectionAtThisMove);

            UpdateHintPosition(position);

            if (cellUiElement == null)
                return;

            var startBoardPosition = _startCellUiElement.BoardPosition;
            var endBoardPosition = cellUiElement.BoardPosition;

            var l = Math.Min(startBoardPosition.X, endBoardPosition.X);
            var t = Math.Min(startBoardPosition.Y, endBoardPosition.Y);

            var r = Math.Max(startBoardPosition.X, endBoardPosition.X);
            var b = Math.Max(startBoardPosition.Y, endBoardPosition.Y);

            var deltaX = Math.Abs(l - r);
            var deltaY = Math.Abs(t - b);

            // The selection is kept to one row or column along the axis with the larger extent,
            // pinned to the start cell; ties choose the column. For example, with start (3,5) and
            // finger on (6,4), deltaX 3 > deltaY 1, so the rectangle is (3,5,4,1) and the length
            // is 4.
            if (deltaX > deltaY)
            {
                t = b = startBoardPosition.Y;
                _selectionLength = deltaX + 1;
            }
            else
            {
                l = r = startBoardPosition.X;
                _selectionLength = deltaY + 1;
            }

            _rect = new Rectangle(l, t, r - l + 1, b - t + 1);

            _previousRect = _rect;
            
            PicrossGridElement.SetSelectionRect(_rect);
        }

        private void UpdateHintPosition(Vector2 position)
        {
            _hintPosition = position;
        }

        public override void OnPressed(TouchLocation touch)
        {
            _userIsActing = true;
            base.OnPressed(touch);
        }

        public override void OnReleased(TouchLocation touch)
        {
            // Only a rectangle with positive size at a non-negative board position opens the
            // gamepad; otherwise the handler stays in this state.
            if (_rect.Width > 0 && _rect.Height > 0 && _rect.X >= 0 && _rect.Y >= 0) {
				ChangeState(Factory.CreatePickAction(_rect, touch.Position));
			}
        }

        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            // The first Update only records the time, so the timeout counts from the first frame
            // this handler receives.
            if (_firstUpdateTime == null)
            {
                _firstUpdateTime = time;
            }
            else
            {
                // Until a press or move arrives, the cross button is brought back. Once more than
                // 0.7 seconds have passed, the gamepad opens for the current rectangle at
                // _lastTouch, so a selection dropped by the cross pointer proceeds without another
                // touch.
                if(!_userIsActing)
				{
					Factory.ShowCrossButton();
                    var span = time - _firstUpdateTime;
                    if (span > TimeSpan.FromSeconds(.7))
                    {
                        ChangeState(Factory.CreatePickAction(_rect, _lastTouch));
                    }
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (_hintPosition != null)
            {
                var hintText = _selectionLength.ToString(CultureInfo.InvariantCulture);
                var bgTexture = Context.Resources.CounterBg;
                var bgRect = Context.Resources.CounterBgPlacement.Size;
                var offsetRect = Context.Resources.CounterOffset.Size;
                // The background is offset from the finger by CounterOffset, then shifted by the
                // difference between the background's half size and the text's half size.
                var backgroundPoint = _hintPosition.Value - offsetRect;
                var hintMeasures = _hintFont.MeasureString(hintText);

                var bgRectCenterOffset = new Vector2(bgRect.X/2, bgRect.Y/2);
                var hintRectCenterOffset = hintMeasures/2;

                var delta = bgRectCenterOffset - hintRectCenterOffset;


                spriteBatch.Draw(bgTexture, backgroundPoint-delta, Color.White);


                var textOffsetRect = Context.Resources.CounterTextOffset.Size;
                var textPositionPoint = backgroundPoint + textOffsetRect;
                spriteBatch.DrawStringCentered(
					_hintFont,
					hintText,
					new ElementPlacementInfo(hintMeasures, textPositionPoint),
					Singletons.Design.FontHintPrimary
					);
            }

            base.Draw(spriteBatch);
        }
    }

    public class CrossSelectionHandler : SelectionHandler
    {
	    private readonly TextureUIElement _crossPointer;
	    private BoardCellUiElement _startCellUiElement;
	    /// <summary>
	    /// Half the pointer size, subtracted from the touch so that the pointer's drawing rectangle
	    /// is centred on the finger before the thumb adjustment is added.
	    /// </summary>
	    private readonly Vector2 _offset;
		private readonly Vector2 _size;
	    private readonly PlayScreen _playScreen;
	    private readonly TextureUIElement _crossButton;
	    private bool _isCrossPickingAnimationDone;

		public CrossSelectionHandler(PlayScreen playScreen, TextureUIElement crossButton)
        {
	        _playScreen = playScreen;
	        _crossButton = crossButton;
	        _crossPointer = crossButton.Clone();
		    var pointerRect = _crossPointer.GetDrawingRect();
		    _size = new Vector2(pointerRect.Width, pointerRect.Height);
			_offset = new Vector2(_size.X/2, _size.Y/2);
        }

		private BoardCellUiElement FindCellAtAdjustedPosition(TouchLocation touch)
		{
			var adjustment = GetThumbAdjustment(touch.Position);
            // Looks for the cell at the thumb-adjusted point, which matches where the pointer is
            // drawn.
            return FindCellAtPosition(touch.Position + adjustment);
		}

		public override void OnPressed(TouchLocation touch)
        {
	        SetCurrentCell(FindCellAtAdjustedPosition(touch));
        }

	    private void SetCurrentCell(BoardCellUiElement cell)
	    {
			_startCellUiElement = cell;

			// A cell is highlighted as a 1x1 selection. Leaving the board clears both the
			// highlight and the cell, so a release then returns to the start state.
			if (_startCellUiElement != null)
			{
				PicrossGridElement.SetSelectionRect(new Rectangle(_startCellUiElement.BoardPosition.X, _startCellUiElement.BoardPosition.Y, 1, 1));
			}
			else
			{
				PicrossGridElement.ResetSelection();
			}
	    }

	    public override void OnMoved(TouchLocation touch)
        {
	        if (!_isCrossPickingAnimationDone)
	        {
		        _isCrossPickingAnimationDone = true;
		        _playScreen.CrossCurrentPosition = touch.Position - _offset + GetThumbAdjustment(touch.Position);
		        _playScreen.StartCrossPickingAnimation();
	        }

            // While the animation plays, the pointer is not placed by hand. Once it ends, the real
            // button is disabled so that Draw shows the clone, and the clone follows the finger.
            if (!_playScreen.IsCrossAnimationPlaying)
            {
                _crossButton.Disabled = true;

                var pointerPosition = touch.Position - _offset + GetThumbAdjustment(touch.Position);
                _playScreen.CrossCurrentPosition = pointerPosition;

                var pointerRect = _crossPointer.GetDrawingRect();

                _crossPointer.SetDrawingRect(new Rectangle((int)pointerPosition.X, (int)pointerPosition.Y, pointerRect.Width, pointerRect.Height));
            }
            SetCurrentCell(FindCellAtAdjustedPosition(touch));
        }

        public override void OnReleased(TouchLocation touch)
        {
        	// Dropping the pointer on a cell starts a line selection from that cell with thumb
        	// adjustment on; dropping it off the board returns to the start state. The parking
        	// animation then sends the cross back.
        	ChangeState(_startCellUiElement != null
				            ? Factory.CreateSelectionInProcess(_startCellUiElement, true, touch.Position)
				            : Factory.CreateStartSelection());
            base.OnReleased(touch);
            _playScreen.StartCrossParkingAnimation();
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
	        // Neither the clone nor the base drawing appears until a move after the picking
	        // animation has disabled the cross button.
	        if (!_crossButton.Disabled)
		        return;
            _crossPointer.Draw(spriteBatch);
            base.Draw(spriteBatch);
        }
    }

    public class CellActionInputHandler : SelectionHandler
    {
        private readonly Rectangle _selectedRect;
        private readonly Texture2D _selectionTexture;
        private readonly GameContext _ctx;
		private readonly TextureUIElement _cross;
	    private Vector2 _displayPoint;
	    private Vector2 _lastTouch;
	    private Vector2 _halfSize;
	    private Vector2 _gamepadPosition;
	    /// <summary>
	    /// The square of half the gamepad width. A touch farther from the centre than this is
	    /// outside the gamepad circle.
	    /// </summary>
	    private double _radiusSq;
	    private Vector2 _gamePadSize;
	    private Vector2 _gamePadScale;
	    private readonly Texture2D _backlightTexture;
	    private Vector2[] _backlightPosition;
	    private Vector2 _backlightScale;
	    private short _backlightPositionIndex;
	    private bool _highlighted;
	    private readonly float _firstSectorEndAngle;
	    private readonly float _secondSectorEndAngle;

	    public CellActionInputHandler(Rectangle selectedRect, Vector2 lastTouch, Texture2D selectionTexture, Texture2D backlightTexture, GameContext ctx, 
			TextureUIElement cross, Viewport viewPort)
        {
            _selectedRect = selectedRect;
	        _lastTouch = lastTouch;
            _selectionTexture = selectionTexture;
	        _backlightTexture = backlightTexture;
            _ctx = ctx;
			_cross = cross;

			_gamePadSize = new GamePadMap(new Vector2(viewPort.Width, viewPort.Height))
				.Build()["gamepad"]
				.Size;
	        // The scale that stretches the texture to the gamepad size that GamePadMap gives for
	        // this viewport; the highlight reuses the same scale.
	        _gamePadScale = _gamePadSize/_selectionTexture.Size();

			_backlightScale = _gamePadScale;

			//Define the bounding point
			CalculateDisplayPosition();

	        // The circle is split at 120 and 240 degrees into three sectors, measured by the angle
	        // formula in OnMoved and OnReleased.
	        _firstSectorEndAngle = 120f;
	        _secondSectorEndAngle = 2f*_firstSectorEndAngle;
        }

        private void CalculateDisplayPosition()
        {
	        var screenWidth =Singletons.Screen.VirtualSize.X;
	        var screenHeight = Singletons.Screen.VirtualSize.Y;

	        _halfSize = new Vector2(_gamePadSize.X / 2, _gamePadSize.Y / 2);
	        _radiusSq = Math.Pow(_gamePadSize.X / 2, 2);

				float x = _lastTouch.X;
				float y = _lastTouch.Y;

				// Clamps the centre so the gamepad stays on screen. For example, with width 480,
				// half width 100 and touch x 450, 450 + 100 > 480, so x becomes 380. The
				// lower-bound check runs second and wins if the gamepad is wider than the screen.
				if (x + _halfSize.X > screenWidth)
					x = screenWidth - _halfSize.X;
				if (x - _halfSize.X < 0)
					x = _halfSize.X;

				if (y + _halfSize.Y > screenHeight)
					y = screenHeight - _halfSize.Y;
				if (y - _halfSize.Y < 0)
					y = _halfSize.Y;

			//Update display point
	        _displayPoint = new Vector2(x, y);

	        _gamepadPosition = _displayPoint - _halfSize;

			_backlightPosition = new[]
			{
				new Vector2(_gamepadPosition.X + _halfSize.X, _gamepadPosition.Y),
                new Vector2(_gamepadPosition.X + _halfSize.X/2, _gamepadPosition.Y+ _halfSize.Y),
                _gamepadPosition
			};
        }

        public override void OnPressed(TouchLocation touch)
        {
            base.OnPressed(touch);
        }

        public override void OnMoved(TouchLocation touch)
        {
            base.OnMoved(touch);
	        // Moving outside the circle only turns the highlight off; the gamepad stays open until
	        // release.
	        var displayVector = touch.Position - this._displayPoint;
	        if (displayVector.LengthSquared() > _radiusSq)
	        {
		        //Not is inside the circle
		        _highlighted = false;
		        return;
	        }

			// Gives degrees clockwise from straight up on the y-down screen: right is 90, down is
			// 180 and left is 270. Straight up comes out as 0 and, like angles past 240, selects
			// the third sector.
			var angle = Math.Atan2(displayVector.Y, displayVector.X) * 180 / Math.PI + 180 - 90;

	        _highlighted = true;

			if(angle>0 && angle< _firstSectorEndAngle)//first position
			{
				_backlightPositionIndex = 0;
			}
			else if(angle>= _firstSectorEndAngle && angle<= _secondSectorEndAngle)
			{
				_backlightPositionIndex = 1;
			}
			else
			{
				_backlightPositionIndex = 2;
			}
        }

        public override void OnReleased(TouchLocation touch)
        {
	        _highlighted = false;
	        var displayVector = touch.Position - this._displayPoint;
	        // Releasing outside the circle cancels: the selection is cleared and the start state
	        // returns without changing the board.
	        if (displayVector.LengthSquared() > Math.Pow(_gamePadSize.X / 2, 2))
	        {
		        ChangeState(Factory.CreateStartSelection());
		        PicrossGridElement.ResetSelection();
				return;
	        }

			var angle = Math.Atan2(displayVector.Y, displayVector.X) * 180 / Math.PI + 180 - 90;

			// Uses the same sectors as the highlight: 0 to 120 degrees sets White, 120 to 240 sets
			// None, and the rest sets Painted. A release exactly at the centre gives 90 degrees,
			// so White.
			if (angle > 0 && angle < _firstSectorEndAngle)//first position
			{
				PerformSelect(GameField.CellState.White);
			}
			else if (angle >= _firstSectorEndAngle && angle <= _secondSectorEndAngle)
			{
				PerformSelect(GameField.CellState.None);
			}
			else
			{
				PerformSelect(GameField.CellState.Painted);
			}
        }

    	private void PerformSelect(GameField.CellState state)
    	{
    		
    		// Clears the highlight and returns to the start state, then applies the new state to
    		// every cell of the rectangle through the undo queue, which runs the command as it
    		// stores it.
    		PicrossGridElement.ResetSelection();
    		ChangeState(Factory.CreateStartSelection());
    		var cmd = _ctx.BoardCommandFactory.CreateChangeStateCommand(_selectedRect, state);
    		_ctx.UndoQueue.Add(cmd);
    	}

    	public override void Draw(SpriteBatch spriteBatch)
    	{
    		spriteBatch.Draw(
				_selectionTexture,
				_gamepadPosition,
				null, 
				null,
				null, 
				0,
				_gamePadScale,
				null);

			if (_highlighted)
			{
				spriteBatch.Draw(
				_backlightTexture,
				_backlightPosition[_backlightPositionIndex],
				null,
				null , 
				null,
				0,
				_backlightScale,
				null);
			}

    		base.Draw(spriteBatch);
    	}
    }
}
