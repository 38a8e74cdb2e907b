namespace PicrossLib
{
    /// <summary>
    /// The screen a level is played on, as the game context knows it.
    /// </summary>
    public interface IGameScreen
    {
    }
}
