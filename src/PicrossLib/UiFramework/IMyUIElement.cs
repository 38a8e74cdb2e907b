using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PicrossLib.UiFramework
{
    /// <summary>
    /// Element of the play screen's layout: measured, placed, drawn and hit-tested.
    /// </summary>
    public interface IMyUIElement
    {
        Vector2? Measure();
        void SetDrawingRect(Rectangle r);
        void Draw(SpriteBatch sb);
        IMyUIElement FindTouchedElement(Vector2 touchPoint);
    }
}
