/*
 * Keeps every level's progress row in an in-memory list, loaded once from a JSON file in the
 * application's isolated storage when the repository is constructed. Lookups are served from the
 * list. Save, Remove and RemoveAll change the list and then rewrite the whole file. Rows are
 * matched by LevelId, and only the first match is considered.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Newtonsoft.Json;
using PicrossLib.DataAccess.Database;

namespace Picross.Libwp8.Resources.LevelIO.Volatile
{
    public class UserProgressRepository : IUserStateRepository<UserProgressRow>, IUserStateRepositoryAll<UserProgressRow>, IUserStateRepositoryRemove<UserProgressRow>
    {
        private const string StatesFileName = "states.json";
        private readonly IsolatedStorageFile _store;
        private readonly List<UserProgressRow> _states;

        internal UserProgressRepository()
        {
            _states = new List<UserProgressRow>();

            _store = IsolatedStorageFile.GetUserStoreForApplication();

            if (_store.FileExists(StatesFileName))
            {
                // Any exception while opening or parsing the file is swallowed, so an unreadable
                // file leaves the list empty and the next write replaces it.
                try
                {
                    using (IsolatedStorageFileStream isolatedStorageFile = _store.OpenFile(StatesFileName, FileMode.Open))
                    {
                        using (StreamReader sr = new StreamReader(isolatedStorageFile))
                        {
                            // An empty file or the JSON literal null reads as null, which keeps the
                            // empty list.
                            _states = JsonConvert.DeserializeObject<List<UserProgressRow>>(sr.ReadToEnd()) ?? _states;
                        }
                    }
                }
                catch 
                {
                }
                
            }
        }

        /// <summary>
        /// An unknown id yields a fresh NotStarted row that is not added to the list; it is stored
        /// only once it is passed to Save.
        /// </summary>
        public UserProgressRow GetById(string levelId)
        {
            return _states.FirstOrDefault(q => q.LevelId == levelId) ?? DefaultNewObject(levelId);
        }

        public void Save(UserProgressRow row)
        {
            UserProgressRow match = _states.FirstOrDefault(q => q.LevelId == row.LevelId);
            // This is a reference comparison. If this same instance is already stored, only the
            // file is rewritten. Otherwise a stored row with the same LevelId is dropped and the
            // new row is appended at the end of the list.
            if (match != row)
            {
                if (match != null)
                    _states.Remove(match);
                _states.Add(row);
            }

            Save();
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a Save or Remove during an ongoing
        /// enumeration makes the enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerable<UserProgressRow> All()
        {
            return _states;
        }

        public void RemoveAll()
        {
            _states.Clear();
            Save();
        }

        public void Remove( string levelId )
        {
            var existing = _states.FirstOrDefault(q => q.LevelId == levelId );
            if (existing != null)
                _states.Remove(existing);
            // The file is rewritten even when no row matched the id.
            Save();
        }

        public void Save()
        {
            // FileMode.Create truncates an existing file, so each call replaces the stored JSON
            // with the full current list.
            using (IsolatedStorageFileStream isostore = _store.OpenFile(StatesFileName, FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(isostore))
                {
                    sw.Write(JsonConvert.SerializeObject(_states));
                }
            }
        }

        private UserProgressRow DefaultNewObject(string levelId)
        {
	        return new UserProgressRow
	        {
		        LevelId = levelId,
		        LevelProgress = LevelProgress.NotStarted
	        };
        }
    }
}
