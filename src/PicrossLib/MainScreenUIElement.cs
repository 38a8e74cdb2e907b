using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Picross.Screens.ScreenMaps;
using PicrossLib.UiFramework;

namespace PicrossLib
{
    /// <summary>
    /// Root of the play screen: the board built from the game field, and the cross, undo and back
    /// buttons drawn over it.
    /// </summary>
    public class MainScreenUIElement
    {
        #region Private members

        private readonly GameField _field;
        private readonly TextureUIElement _cross;
        private readonly TextureUIElement _undo;
        private readonly TextureUIElement _back;
        private readonly GameResources _resources;
        private Rectangle _rect;

        #endregion

        #region Public properties

        /// <summary>
        /// Built by SetDrawingRect, so it is null until the element is placed.
        /// </summary>
        public PicrossGridElement PicrossGridElement { get; private set; }

        #endregion

        #region Public interface

        public MainScreenUIElement(GameField field, TextureUIElement cross, TextureUIElement undo, TextureUIElement back, GameResources resources)
        {
            _field = field;
            _cross = cross;
            _undo = undo;
            _back = back;
            _resources = resources;
        }

        /// <summary>
        /// Builds the board with the field's size and hints and lays it out in the placement.
        /// </summary>
        public void SetDrawingRect(ElementPlacementInfo placement)
        {
            _rect = placement.ToRectangle();
            PicrossGridElement = new PicrossGridElement(_resources, placement.Size, placement.Position, _field.Field.SizeY, _field.Field.SizeX);
            PicrossGridElement.SetColHints(_field.ColHints);
            PicrossGridElement.SetRowHints(_field.RowHints);
            PicrossGridElement.UpdateLayout();
            PicrossGridElementBuilder.UpdateCellAndHintStatesFromField(PicrossGridElement, _field);
        }

        /// <summary>
        /// The whole board area, hints included.
        /// </summary>
        public Rectangle GetDrawingRect()
        {
            return _rect;
        }

        public void Draw(SpriteBatch sb)
        {
            PicrossGridElement.Draw(sb, 1f);
            _cross.Draw(sb);
            _undo.Draw(sb);
            _back.Draw(sb);
        }

        #endregion
    }
}
