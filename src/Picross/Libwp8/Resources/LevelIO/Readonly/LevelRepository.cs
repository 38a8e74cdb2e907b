/*
 * Loads the pack catalogue from an XML list of packs in the title content, flattens every pack's
 * levels into one list and replaces each pack name with its text for the current language. Level
 * queries join levels with the user's saved progress and build view models with localized texts.
 * They also read each level's picture from content on every evaluation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Picross.Libwp8.Resources.LevelIO.Volatile;
using Picross.Libwp8.Services;

namespace Picross.Libwp8.Resources.LevelIO.Readonly
{
    public class LevelRepository
    {
        private readonly List<GameLevelInfo> _levels = new List<GameLevelInfo>();
        private readonly List<GamePackInfo> _packs = new List<GamePackInfo>();

        internal LevelRepository(string descriptorsPath)
        {
            var serializer = new XmlSerializer(typeof(List<GamePackInfo>));

            using (var fs = TitleContainer.OpenStream(descriptorsPath))
            {
                // This replaces the empty list from the field initializer with the deserialized
                // packs.
                _packs = (List<GamePackInfo>)serializer.Deserialize(fs);
            }

            // combine all levels
            _levels = _packs
                .SelectMany(q => q.Levels)
                .ToList();
            
            // localize names
            foreach (var pack in _packs)
            {
                // Pack names are overwritten in place. Level names stay as loaded and are
                // localized only when view models are built.
                pack.Name = Singletons.LangService.SwitchStringByLang(pack.Name, pack.NameRu);
            }
        }

        public IEnumerable<GamePackInfo> GetLevelPacks()
        {
            return _packs;
        }

        public IEnumerable<GameLevelInfoViewModel> GetLevelsForPack(string packId)
        {
            // Matching is an exact comparison of the pack id string; an unknown id yields an empty
            // sequence.
            var filteredLevels = _levels
                .Where(q => q.PackId == packId);
            return CreateLevelInfo(filteredLevels);

        }

        private static IEnumerable<GameLevelInfoViewModel> CreateLevelInfo(IEnumerable<GameLevelInfo> levels)
        {
            // Progress is fetched when this method is called. The join, localization and picture
            // loads run lazily, each time the result is enumerated.
            var userProgress = Singletons.UserProgressRepository.All();
            return levels
                .GroupJoin(
                    userProgress,
                    l => l.Id,
                    p => p.LevelId,
                    (l, up) => new GameLevelInfoViewModel
                                   {
                                       Id = l.Id,
                                       LevelProgress = up.Select(q => q.LevelProgress).DefaultIfEmpty(LevelProgress.NotStarted).Single(),
                                       Name = Singletons.LangService.SwitchStringByLang(l.Name, l.NameRu),
                                       Description = Singletons.LangService.SwitchStringByLang(l.Description, l.DescriptionRu),
                                       Size = l.Size,
                                       PackId = l.PackId,
                                       Field = LoadNoCache(l),
                                       AnimationScriptName = l.AnimationScriptName
                                   });
        }


        public IEnumerable<string> AllIds()
        {
            return _levels.Select(q=>q.Id);
        }

        public GameLevelInfoViewModel ById(string levelId)
        {
            // Single throws when no level has this id or when more than one does.
            return CreateLevelInfo(_levels.Where(q=>q.Id == levelId)).Single();
        }

        private static GameLevelImage LoadNoCache(GameLevelInfo info)
        {
            // The file path is the level-packs content folder joined with the level's
            // ResourceName; the stream is read to the end of one image.
            using (var stream = TitleContainer.OpenStream(Path.Combine(Singletons.ResourcesStrings.PackSelectionScreenTextures.ContentLevelPacks, info.ResourceName)))
            using (var br = new BinaryReader(stream))
            {
                return GameLevelImage.Read(br);
            }
        }
    }

    /// <summary>
    /// Plain descriptor fields filled by the XML serializer. The Ru variants are the alternatives
    /// passed to SwitchStringByLang.
    /// </summary>
    public class NamedResourceBase
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string NameRu { get; set; }
        public string DescriptionRu { get; set; }
        public string ResourceName { get; set; }
        public string BoxColor { get; set; }
    }

    public class GameLevelInfo : NamedResourceBase
    {
        public string Id { get; set; }
        public Point Size { get; set; }
        public string PackId { get; set; }
        public string AnimationScriptName { get; set; }
    }
    public class GamePackInfo : NamedResourceBase
    {
        public string PackId { get; set; }
        public bool IsFreePack { get; set; }
        public bool IsPackForTwitt { get; set; }
        /// <summary>
        /// Every pack needs a non-null list here, because the constructor flattens all packs'
        /// levels.
        /// </summary>
        public List<GameLevelInfo> Levels { get; set; }
    }
}
