/*
 * Keeps app settings in one JSON document, settings.json, in the application's isolated storage.
 * The document is read once into a SettingsDto when the object is built. Getters read that copy,
 * and most setters write the whole document back at once. AddPackTimer, SetPackTimer and AddPackId
 * change memory only, and their changes reach the file with the next save. The app version comes
 * from the Android package info.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using Newtonsoft.Json;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Picross.Libwp8.Resources.LevelIO.Volatile
{
    public class IsolatedStorage
    {
        private const string AppStartCountKey = "appStartCount";
        private const string HelpDisplayCountKey = "helpDisplayCount";
        const string VerOfDismissedWelcome = "VersionOfAppWhenWelcomeMessageBeenDismissed";
        private const string ReviewRequestDismissed = "ReviewRequestDismissed";

        /// <summary>
        /// This is the in-memory copy that every member reads and changes; it is set in the
        /// constructor before any other call.
        /// </summary>
        private SettingsDto _settings;
        private IsolatedStorageFile _store;

        void ReadSettings()
        {
            // A missing file means first use, so defaults are used and nothing is written yet.
            if (!_store.FileExists("settings.json"))
            {
                _settings = new SettingsDto();
                return;
            }
            using (var fs = _store.OpenFile("settings.json", FileMode.Open))
            using (var sr = new StreamReader(fs))
            {
                // A file holding JSON null gives defaults. Malformed JSON throws out of the
                // constructor.
                _settings = JsonConvert.DeserializeObject<SettingsDto>(sr.ReadToEnd()) ?? new SettingsDto();
            }
        }

        private void SaveSettings()
        {
            // FileMode.Create truncates an existing file, so each save replaces the whole
            // document.
            using (var fs = _store.OpenFile("settings.json", FileMode.Create))
            using (var sw = new StreamWriter(fs))
            {
                sw.Write(JsonConvert.SerializeObject(_settings));
            }
        }

        public void SaveAll()
        {
            SaveSettings();
        }

        public IsolatedStorage()
        {
            _store = IsolatedStorageFile.GetUserStoreForApplication();
            ReadSettings();
        }

        public void IncrementStartCount()
        {
            try
            {
                // The counter is raised in memory before saving, so if the save fails and the
                // exception is swallowed, the new count is still returned until restart.
                _settings.StartCount = _settings.StartCount + 1;
                SaveSettings();
                return;
            }
            catch (Exception)
            {
            }
        }
        public int GetStartCount()
        {
            return _settings.StartCount;
        }

        public class SettingsDto
        {
            public int StartCount { get; set; }
            public bool ReviewRequestDismissed { get; set; }
            public int HelpDisplayCountKey { get; set; }
            public int? VerOfDismissedWelcome { get; set; }
            /// <summary>
            /// These are public fields rather than properties; Json.NET serializes public fields
            /// too, so they are saved.
            /// </summary>
            public List<string> PacksIds = new List<string>();
            public Dictionary<string, DateTime> NewPacksTimres = new Dictionary<string, DateTime>();
            public int UserType { get; set; }
            public Dictionary<string, object> TombstoneStateData = new Dictionary<string, object>();
            public string LastPlayedPackId { get; set; }
            public bool OfferToBuyShowed { get; set; }
            public bool IsPackForTwittMined { get; set; }
            public Dictionary<string, bool> BoughtPackIsOpened = new Dictionary<string, bool>();
        }

        public bool ReviewRequestBeenDismissed
        {
            get
            {
                try
                {
                    return _settings.ReviewRequestDismissed;
                }
                catch (Exception)
                {
                    // If reading the setting throws, this reports the request as dismissed.
                    return true;
                }
            }
            set
            {
                _settings.ReviewRequestDismissed = value;
                SaveSettings();
            }
        }
        public int GetHelpDisplaysCount()
        {
            return _settings.HelpDisplayCountKey;
        }
        public int? VersionOfAppWhenWelcomeMessageBeenDismissed()
        {
            try
            {
                return _settings.VerOfDismissedWelcome;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void DismissMessage(int currentAppVersion)
        {
            _settings.VerOfDismissedWelcome = currentAppVersion;
            SaveSettings();
        }
        public int CurrentAppVersion
        {
            get { return int.Parse((GetAppVersion()??"0").Replace(".", ""));}
        }

        public string CurrentAppVersionWithDots
        {
            get { return GetAppVersion()??"0";}
        }

        public void SetHelpDisplaysCount(int count)
        {
            _settings.HelpDisplayCountKey = count;
            SaveSettings();
        }

        public static string GetAppVersion()
        {
            var context = global::Android.App.Application.Context;
            // VersionName is the human-readable version string from the Android package manager.
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }
        public void AddPackTimer(string packId, DateTime time)
        {
            // Dictionary.Add throws on a pack id that is already present, whereas SetPackTimer
            // overwrites it.
            _settings.NewPacksTimres.Add(packId, time);
        }

        public void SetPackTimer(string packId, DateTime time)
        {
            _settings.NewPacksTimres[packId] = time;
        }

        public DateTime GetPackTimer(string packId)
        {
            // A pack with no timer throws KeyNotFoundException.
            return _settings.NewPacksTimres[packId];
        }

        public void AddPackId(string packId)
        {
            // Duplicates are not checked.
            _settings.PacksIds.Add(packId);
        }

        /// <summary>
        /// This returns the live list, so changes by callers change the settings and are saved with
        /// the next save.
        /// </summary>
        public List<string> PacksIds { get { return _settings.PacksIds; } }
        
        public void RefreshUserType()
        {
        }

        public int GetUserType()
        {
            return _settings.UserType;
        }

        public bool IsBoughtPackOpened(string id)
        {
            // An unknown id counts as not opened.
            return _settings.BoughtPackIsOpened.ContainsKey(id) && _settings.BoughtPackIsOpened[id];
        }

        public void AddBoughtPack(string id)
        {
            // Only new ids are added, and they start closed; an existing entry keeps its state.
            if (!_settings.BoughtPackIsOpened.ContainsKey(id))
            {
                _settings.BoughtPackIsOpened.Add(id, false);
                SaveAll();
            }
        }

        public void SetBoughtPackOpenedState(string id, bool isOpened)
        {
            // The file is written only when an entry is added or its value actually changes.
            if (_settings.BoughtPackIsOpened.ContainsKey(id))
            {
                if (_settings.BoughtPackIsOpened[id] != isOpened)
                {
                    _settings.BoughtPackIsOpened[id] = isOpened;
                    SaveAll();
                }
            }
            else
            {
                _settings.BoughtPackIsOpened.Add(id, isOpened);
                SaveAll();
            }
        }
        public void ResetBoughtPacksOpenedStatesAndLastPlayed()
        {
            if (_settings.BoughtPackIsOpened.Count > 0)
            {
                // A new dictionary is built because changing values while enumerating the same
                // dictionary would throw.
                var newBought = new Dictionary<string, bool>();
                foreach (var b in _settings.BoughtPackIsOpened)
                {
                    newBought.Add(b.Key, false);
                }
                _settings.BoughtPackIsOpened = newBought;
            }
            // This goes through the property setter; SaveAll below writes even if the setter
            // skipped its save.
            LastPlayedPackId = string.Empty;
            SaveAll();
        }


        public bool OfferToBuyShowed
        {
            get { return _settings.OfferToBuyShowed; }
            set
            {
                _settings.OfferToBuyShowed = value;
                SaveAll();
            }
        }

        public string LastPlayedPackId
        {
            // A stored null reads as an empty string.
            get { return _settings.LastPlayedPackId??string.Empty; }
            set
            {
                // An unchanged value skips the write. A stored null and an empty string differ, so
                // setting "" over null still saves.
                if (value == _settings.LastPlayedPackId)
                {
                    return;
                }
                _settings.LastPlayedPackId = value;
                SaveAll();
            }
        }

        public bool IsPackForTwittMined
        {
            get { return _settings.IsPackForTwittMined; }
            set
            {
                _settings.IsPackForTwittMined = value;
                SaveAll();
            }
        }


        public void ThombstoneStateDataAdd(Dictionary<string, object> state)
        {
            // The caller's dictionary is kept by reference, so later changes to it by the caller
            // also change the settings.
            _settings.TombstoneStateData = state;
            SaveAll();
        }

        public void ThombstoneStateDataClear()
        {
            _settings.TombstoneStateData.Clear();
            SaveAll();
        }

        public Dictionary<string, object> ThombstoneStateDataGet()
        {
            // A non-empty result is the live stored dictionary. An empty result is a new
            // dictionary not connected to the settings.
            if (_settings.TombstoneStateData.Count > 0)
            {
                return _settings.TombstoneStateData;
            }
            return new Dictionary<string, object>();
        }
    }
}
