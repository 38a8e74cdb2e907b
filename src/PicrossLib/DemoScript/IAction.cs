using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace PicrossLib.DemoScript
{
    /// <summary>
    /// One step of a demo script: initialised when it starts, updated and drawn until Done, then
    /// torn down.
    /// </summary>
    public interface IAction
    {
        bool Done { get; }
        void Update(TimeSpan time, TimeSpan elapsed);
        void Draw(SpriteBatch spriteBatch);
        void Init(TimeSpan time);
        bool OnReleased(TouchLocation touch);
        void Teardown();
    }
}
