/*
 * Builds the touch-selection handlers that act as the states of the board's input state machine.
 * Each handler receives this factory and calls it to create the handler that replaces it. The
 * constructor copies textures, the font, the viewport and UI elements out of the resources and the
 * UI tree once. Every creator passes the new handler through SetCommonProperties, so all states
 * share the same context, grid element and fallback chain. Handlers also call ShowCrossButton to
 * bring the cross button back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PicrossLib.UiFramework;
using Picross.Screens;

namespace PicrossLib.Selection
{
	public class InputHandlerFactory
    {
	    private readonly MainScreenUIElement _rootVisual;
        private readonly TextureUIElement _crossButton;
        private readonly GameContext _ctx;
        private readonly Texture2D _selectionTexture;
        private readonly Texture2D _backlightTexture;
        private readonly SpriteFont _hintFont;
        private readonly Viewport _viewPort;
		private readonly PlayScreen _playScreen;

        public InputHandlerFactory(PlayScreen playScreen, GameContext ctx, GameResources resources, Texture2D backlightTexture, UiTree uiTree,Viewport viewPort)
        {
	        _playScreen = playScreen;
	        _rootVisual = uiTree.RootVisual;
            _crossButton = uiTree.CrossButton;
            _ctx = ctx;
            _selectionTexture = resources.GamepadTexture;
	        _backlightTexture = backlightTexture;
	        _hintFont = resources.HintFont24;
            _viewPort = viewPort;
        }
        


	    private SelectionHandler SetCommonProperties(SelectionHandler h)
        {
            // Every handler ends its chain at the context's button handler and points back to this
            // factory, which it needs in order to change state.
            h.InputHandlerChainTail = _ctx.ButtonsHandler;
            h.Factory = this;
            h.GameFieldWithHints = _rootVisual;
			h.PicrossGridElement = _rootVisual.PicrossGridElement;
            h.Context = _ctx;
            return h;
        }

        public SelectionHandler CreateStartSelection()
        {
        	ShowCrossButton();
			return SetCommonProperties(new CellStartSelectionInputHandler(_crossButton));
        }

	    public void ShowCrossButton()
	    {
			// Starts the parking animation only for a disabled button, the state
			// CrossSelectionHandler leaves it in after a drag; an enabled button is left alone.
			if (_crossButton.Disabled)
		        _playScreen.StartCrossParkingAnimation();
	    }

	    public SelectionHandler CreatePickAction(Rectangle selectedRect, Vector2 lastTouch)
        {
			return SetCommonProperties(new CellActionInputHandler(selectedRect, lastTouch, _selectionTexture, _backlightTexture, _ctx, _crossButton, _viewPort));
        }

	    public SelectionHandler CreateSelectionInProcess(BoardCellUiElement startCellUiElement, bool adjustForThumb, Vector2 lastTouch)
	    {
		    return SetCommonProperties(new CellSelectionInProcessInputHandler(startCellUiElement, _hintFont, adjustForThumb, lastTouch));
	    }

	    public SelectionHandler CreateStartCrossSelection()
	    {
            return SetCommonProperties(new CrossSelectionHandler(_playScreen, _crossButton));
		}
    }
}
