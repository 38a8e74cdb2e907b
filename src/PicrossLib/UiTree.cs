/*
 * Groups four TextureUIElement buttons and a MainScreenUIElement root under one object; it has no
 * logic, and each property stays null until assigned.
 */
using Picross.Libwp8;
using Picross.Screens.ScreenMaps;
using PicrossLib.UiFramework;

namespace PicrossLib
{
    public class UiTree
    {
        #region Public properties
        
        public TextureUIElement UndoButton { get; set; }
        
        public TextureUIElement CrossButton { get; set; }

        public TextureUIElement BackButton { get; set; }

        public TextureUIElement HomeButton { get; set; }
	
        public MainScreenUIElement RootVisual { get; set; }

        #endregion
    }
}
