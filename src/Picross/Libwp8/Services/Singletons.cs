/*
 * Global static holder for constants, shared state and service instances. Most services are built
 * by field initializers when the class is first used. LevelsRepository is assigned only inside
 * Initialize, so code that reads it must run after Initialize. Initialize also calls
 * PackLicensingService, so that field has to be set beforehand. The _initialized flag makes later
 * calls to Initialize do nothing.
 */
using System;
using Microsoft.Xna.Framework;
using PicrossWP8;
using Microsoft.Xna.Framework.Graphics;
using Picross.Libwp8.Resources;
using Picross.Libwp8.Resources.LevelIO.Readonly;
using Picross.Libwp8.Resources.LevelIO.Volatile;
using Picross.Resources;
using PicrossWP8.PlatformSpecific;
using PicrossLib.Selection;
using MobilePlatformSpecific;


namespace Picross.Libwp8.Services
{
    public static class Singletons
    {
        /// <summary>
        /// Matches a run of digits, or two runs joined by one operator character; in "12*3" the
        /// first alternative takes the whole text, while "299" falls through to the plain run.
        /// </summary>
        public const string PriceRegexPattern = @"\d+[+-/*]\d+|\d+";
        public const string BuyAllPacksKey = "buy_all";
        public static Type PackLicensingServiceWindowsPhone;
        public const string PackPrefix = "";
        public const string GoolePlayAppId = "com.privetec.picrossmania";
        public const string BuyAllPurchasedCategory = "Purchased buy_all";
        public static PackLicensingServiceBase PackLicensingService;
        private static bool _initialized;
        public static PicrossWP8.Game1 Game;
        public const string AppName = "Picross Mania";
        public static string LastPlayedLevel;
        public static Strings Strings;

        /// <summary>
        /// The flag is set before any work is done, so if a later step throws, further calls will
        /// not retry it. LangService.Init has to come before SwitchActionByLang, which picks
        /// Strings or StringsRu.
        /// </summary>
        public static void Initialize(string contentFolder)
        {
            if (!_initialized)
            {
                _initialized = true;

                Constants.TwitterKey = "YOUR_TWITTER_KEY";
                Constants.TwitterSecret = "YOUR_TWITTER_SECRET";
                Constants.TwitterCallbackUrl = "http://www.privetec.com/apps/picross-mania.html";

                LangService.Init();

                LangService.SwitchActionByLang(() => Strings = new Strings(), ()=> Strings = new StringsRu());

                LevelsRepository = new LevelRepository(contentFolder + "/LevelPacks/descriptor.xml");

                PackLicensingService.GetPackLicense(BuyAllPacksKey); //создает iap гугла

            }
        }


        public static PhoneClassLibrary1.Libwp8.Services.LangService LangService = new PhoneClassLibrary1.Libwp8.Services.LangService();

        public static readonly UserSettings UserSetting = new UserSettings();
        public static readonly UserGameProgressRepository UserGameProgressRepository = new UserGameProgressRepository();
        public static readonly UserProgressRepository UserProgressRepository = new UserProgressRepository();
        public static readonly IsolatedStorage IsolatedStorage = new IsolatedStorage();
        public static NewPacksInfo NewPacksInfo = new NewPacksInfo();
        public static readonly Design Design = new Design();
        public static readonly ResourcesStrings ResourcesStrings = new ResourcesStrings();
        public static Screen Screen = new Screen();
        public static OpenedScreens OpenedScreens = new OpenedScreens();

        /// <summary>
        /// Resets a level in two steps: the progress row is marked NotStarted and saved, then the
        /// undo queue is emptied and saved separately. Both repositories must return a row for
        /// levelId.
        /// </summary>
        public static void ResetLevel(string levelId)
        {
            var progress = UserProgressRepository.GetById(levelId);
            progress.LevelProgress = LevelProgress.NotStarted;
            UserProgressRepository.Save(progress);

            var gameProgress = UserGameProgressRepository.GetById(levelId);
            gameProgress.UndoQueue = new BoardCommandMemento[] { };
            UserGameProgressRepository.Save(gameProgress);
        }

        public static IBrowserPlatfomService BrowserService { get; set; }

        public static string LastBoughtPack = string.Empty;
        public static string PreviousScreen = string.Empty;


        public static LevelRepository LevelsRepository { get; private set; }
        /// <summary>
        /// Read from Analytics.Instance on every access rather than kept here.
        /// </summary>
        public static IAnalyticsEngine Analytics { get { return Picross.Libwp8.Services.Analytics.Instance; } }

    }
}
