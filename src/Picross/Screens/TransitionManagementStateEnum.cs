namespace Picross.Screens
{
    /// <summary>
    /// Progress of one TransitionScreenPair: queued, fading, or done.
    /// </summary>
    public enum TransitionManagementStateEnum
    {
        PendingToBeStarted,
        InProgress,
        Finished
    }
}
