namespace Picross.Screens
{
    /// <summary>
    /// Picks the dialog window texture and placement: the small window or the big one.
    /// </summary>
    public enum DialogSize
    {
        Small,
        Big
    }
}
