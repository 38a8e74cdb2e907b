namespace PicrossLib
{
    /// <summary>
    /// Builds the game field a level is played on.
    /// </summary>
    public interface IGameFieldFactory
    {
        GameField CreateGameField();
    }
}
