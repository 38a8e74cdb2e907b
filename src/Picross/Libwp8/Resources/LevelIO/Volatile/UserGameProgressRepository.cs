/*
 * Stores each level's progress as its own JSON file in the UserLevelProgress directory of the
 * app's isolated storage, named by level id. GetById never returns null: a missing or unreadable
 * file yields a fresh row. Save creates the directory on first use and overwrites the file. Remove
 * deletes the file if it is present.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Newtonsoft.Json;
using PicrossLib.Selection;

namespace Picross.Libwp8.Resources.LevelIO.Volatile
{
    public class UserGameProgressRepository : IUserStateRepository<UserGameProgressRow> 
    {
        private readonly IsolatedStorageFile _store;
        internal UserGameProgressRepository()
        {
            _store = IsolatedStorageFile.GetUserStoreForApplication();
        }

        private const string RepositoryDirectory = "UserLevelProgress";

        public UserGameProgressRow GetById(string levelId)
        {
            var path = GetFileName(levelId);
            // A fresh row is not written to storage until Save is called.
            return GetByFileName(path) ?? DefaultNewObject(levelId);
        }

        public void Save(UserGameProgressRow row)
        {
            if (!_store.DirectoryExists(RepositoryDirectory))
            {
                _store.CreateDirectory(RepositoryDirectory);
            }
            
            // The file is chosen by row.LevelId, so the row's id decides which level's progress
            // gets overwritten.
            using (var fs = _store.OpenFile(GetFileName(row.LevelId), FileMode.Create))
            using (var sw = new StreamWriter(fs))
            {
                sw.Write(JsonConvert.SerializeObject(row));
            }
        }

        public void Remove(string id)
        {
            var path = GetFileName(id);
            if (_store.FileExists(path))
            {
                _store.DeleteFile(path);
            }
        }

        private UserGameProgressRow GetByFileName(string fileName)
        {
            if (_store.FileExists(fileName))
            {
                try
                {
                    using (var fs = _store.OpenFile(fileName, FileMode.Open))
                    using (var sr = new StreamReader(fs))
                    {
                        return JsonConvert.DeserializeObject<UserGameProgressRow>(sr.ReadToEnd());
                    }
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        private UserGameProgressRow DefaultNewObject(string levelId)
        {
            return new UserGameProgressRow
            {
                LevelId = levelId,
                UndoQueue = new BoardCommandMemento[0],
                State = null,
            };
        }

        private static string GetFileName(string levelId)
        {
            // The level id is used as the file name unchanged, inside the repository directory.
            return Path.Combine(RepositoryDirectory, levelId);
        }
    }
}
