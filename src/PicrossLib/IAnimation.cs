using System;

namespace PicrossLib
{
    /// <summary>
    /// Board animation driven by the game time; it is dropped once Done.
    /// </summary>
    public interface IAnimation
    {
        void Update(TimeSpan absolute, TimeSpan elapsed);
        bool Done { get; }
    }
}
