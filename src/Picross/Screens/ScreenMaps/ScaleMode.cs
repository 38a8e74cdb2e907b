namespace Picross.Screens.ScreenMaps
{
    /// <summary>
    /// How PositionBuilder fits an element's size when the real viewport differs from the virtual
    /// one.
    /// </summary>
    public enum ScaleMode
    {
        Square,
        Stretch,
        Crop,
        Addition
    }
}
