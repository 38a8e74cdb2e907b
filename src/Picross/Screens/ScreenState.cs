namespace Picross.Screens
{
    /// <summary>
    /// Where a screen is in the stack: shown and taking input, hidden, or fading in or out.
    /// </summary>
    public enum ScreenState
    {
        Active,
        Hidden,
        InTransition
    }
}
