// Every user of LevelProgress sees this namespace.
global using PicrossLib.DataAccess.Database;

namespace PicrossLib.DataAccess.Database
{
    /// <summary>
    /// How far the user got in a level. Void and Started are other names of NotStarted and
    /// InProgress.
    /// </summary>
    public enum LevelProgress
    {
        NotStarted,
        InProgress,
        Solved,
        Void = NotStarted,
        Started = InProgress
    }
}
