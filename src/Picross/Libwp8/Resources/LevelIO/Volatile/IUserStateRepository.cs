using System.Collections.Generic;

namespace Picross.Libwp8.Resources.LevelIO.Volatile
{
    /// <summary>
    /// Saved user state, one row per level id.
    /// </summary>
    public interface IUserStateRepository<T>
    {
        /// <summary>
        /// A level with nothing saved gets a fresh row, not null.
        /// </summary>
        T GetById(string levelId);

        void Save(T row);
    }

    public interface IUserStateRepositoryAll<T>
    {
        IEnumerable<T> All();
    }

    public interface IUserStateRepositoryRemove<T>
    {
        void Remove(string levelId);

        void RemoveAll();
    }
}
