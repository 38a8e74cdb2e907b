/*
 * Collects the game's content paths into one nested class per screen, plus fonts and shared
 * textures. A ResourcesStrings instance creates one object of each group in its fields. Every path
 * is a verbatim string, so backslashes stay literal, and the names carry no file extension. The
 * fields are public and not readonly, so any holder of an instance can replace a path.
 */
namespace Picross.Libwp8.Resources
{
	/// <summary>
	/// Each nested class can also be created on its own, giving a fresh set of path fields
	/// independent of any ResourcesStrings instance.
	/// </summary>
	public class ResourcesStrings
	{
		/// <summary>
		/// Font paths under the Fonts folder, named by typeface, weight and the number in the file
		/// name.
		/// </summary>
		public class FontsStrings
		{
			public string PtSansBold30 = @"Fonts\PTSans_Bold_30";
			public string PtSansBold36 = @"Fonts\PTSans_Bold_36";
			public string PtSansBold42 = @"Fonts\PTSans_Bold_42";

			public string PtSansRegular20 = @"Fonts\PTSans_Regular_20";
			public string PtSansRegular24 = @"Fonts\PTSans_Regular_24";
			public string PtSansRegular28 = @"Fonts\PTSans_Regular_28";
			public string PtSansRegular31 = @"Fonts\PTSans_Regular_31";
			public string PtSansRegular34 = @"Fonts\PTSans_Regular_34";
			public string PtSansRegular40 = @"Fonts\PTSans_Regular_40";
			public string PtSansRegular12 = @"Fonts\PTSans_Regular_12";
		}

		/// <summary>
		/// Textures used across screens: backgrounds, dialog windows and their buttons, back and
		/// home icons, loading art and generic buttons.
		/// </summary>
		public class SharedStrings
		{
			public string Bg = @"Screens\Shared\bg";
			public string DialogBg = @"Screens\Shared\bg_dialog";
			public string DialogWindow = @"Screens\Shared\dialog_window";
			public string DialogWindowSmall = @"Screens\Shared\dialog_window_small";
			public string IconBack = @"Screens\Shared\icon_back";
			public string IconHome = @"Screens\Shared\icon_home";
			public string LoadingColorline = @"Screens\Shared\loading_colorline";
			public string LoadingFirework = @"Screens\Shared\loading_firework";
			public string Square2Px = @"Screens\Shared\square_2px";
			public string WhiteRect = @"Screens\Shared\whiterect";
			public string HintHighlight = @"Screens\Shared\hinthighlight";
			public string BacklightHalo = @"Screens\Shared\halo";
			public string PopupOk = @"Screens\Shared\dialog_ok";
			public string PopupLevels = @"Screens\Shared\dialog_grid";
			public string PopupArrow = @"Screens\Shared\dialog_next";
			public string PopupClose = @"Screens\Shared\dialog_close";
			public string PopupReset = @"Screens\Shared\dialog_reset";
			public string PopupResetR = @"Screens\Shared\dialog_reset_r";

			/// <summary>
			/// LoadingFramesGeneral is the common stem of the eight numbered frames, so appending a
			/// digit gives a frame path; for example, the stem plus 3 equals LoadingFrame3.
			/// </summary>
			public string LoadingFramesGeneral = @"Screens\Shared\Loading\loading_frame";
			public string LoadingFrame1 = @"Screens\Shared\Loading\loading_frame1";
			public string LoadingFrame2 = @"Screens\Shared\Loading\loading_frame2";
			public string LoadingFrame3 = @"Screens\Shared\Loading\loading_frame3";
			public string LoadingFrame4 = @"Screens\Shared\Loading\loading_frame4";
			public string LoadingFrame5 = @"Screens\Shared\Loading\loading_frame5";
			public string LoadingFrame6 = @"Screens\Shared\Loading\loading_frame6";
			public string LoadingFrame7 = @"Screens\Shared\Loading\loading_frame7";
			public string LoadingFrame8 = @"Screens\Shared\Loading\loading_frame8";

			public string ButtonPrimary = @"Screens\Shared\button_primary";
			public string ButtonSecondary = @"Screens\Shared\button_secondary";

		}

		/// <summary>
		/// Level selection screen paths: its background and the in-progress puzzle texture.
		/// </summary>
		public class LevelSelectionScreenStrings
		{
			public string LevelBg = @"Screens\LevelSelection\menu_background";
			public string LevelInProgress = @"Screens\LevelSelection\select_puzzle_puzzle_in_progress";
		}

		/// <summary>
		/// Declares no paths. The explicit empty constructor behaves like the default one, so the
		/// matching field holds an object with no members.
		/// </summary>
		public class LevelSolvedScreenStrings
		{
			public LevelSolvedScreenStrings()
			{	}
		}

		/// <summary>
		/// Main menu textures, including separate normal and active images for the play button.
		/// </summary>
		public class MainMenuScreenStrings
		{
			public string Logo = @"Screens\Main\main_screen_logo";
			public string Firework = @"Screens\Main\main_screen_bg";
			public string MenuIcon = @"Screens\Main\main_screen_settings";
			public string PlayIcon = @"Screens\Main\main_screen_play";
			public string PlayIconActive = @"Screens\Main\main_screen_play_active";
			public string FacebookLinkButton = @"Screens\Main\main_facebook_link";
		}

		/// <summary>
		/// More-packs screen textures: left and right new icons, a download icon, three coloured
		/// boxes and the buy-all art.
		/// </summary>
		public class MorePacksScreenStrings
		{
			public string IconNewRight = @"Screens\MorePacks\icon_new_right";
			public string IconNewLeft = @"Screens\MorePacks\icon_new_left";
			public string IconDownload = @"Screens\MorePacks\icon_dowload";
			public string BoxBlue = @"Screens\MorePacks\Box_more_packs_blue";
			public string BoxGreen = @"Screens\MorePacks\Box_more_packs_green";
			public string BoxOrange = @"Screens\MorePacks\Box_more_packs_orange";
			public string ComingSoon = @"Screens\MorePacks\coming_soon";
			public string BuyAllBg = @"Screens\MorePacks\buy_all_bg";
			public string BuyAllButton = @"Screens\MorePacks\buy_all_button";
			public string IconTwitter = @"Screens\MorePacks\icon_twitter";
		}

        /// <summary>
        /// Unlike the other groups, this one mixes folder paths and a name suffix with texture
        /// paths.
        /// </summary>
        public class PackSelectionScreenStrings
        {
            /// <summary>
            /// ContentLevelPacks begins at the Content folder. LevelPacks is relative and ends with
            /// a backslash, so a pack file name can be appended directly without adding a
            /// separator.
            /// </summary>
            public string ContentLevelPacks = @"Content\LevelPacks";
            public string LevelPacks = @"LevelPacks\";
            public string PackLocked = @"Screens\PackSelection\_pack_locked";

            public string PackSelectionLine = @"Screens\PackSelection\package_selection_line";
            public string PackSelectionPatternLeft = @"Screens\PackSelection\package_selection_pattern_left";
            public string PackSelectionPatternRight = @"Screens\PackSelection\package_selection_pattern_right";
            public string SelectPackNewBg = @"Screens\PackSelection\select_pack_new_bg";
            /// <summary>
            /// A plain suffix rather than a path: appending it to "x" gives "x_pack".
            /// </summary>
            public string PackPostfix = "_pack";
            public string PackStore = @"Screens\PackSelection\select_pack_store";
            public string PackStoreActive = @"Screens\PackSelection\select_pack_store_active";
        }


	    /// <summary>
	    /// Play screen textures: gamepad, crosshair, undo and counter art, grid separators and two
	    /// sprite sheets.
	    /// </summary>
	    public class PlayScreenStrings
		{
			public string Gamepad = @"Screens\Play\gamepad";
			public string Crosshair = @"Screens\Play\crosshair";
			public string CrossButtonBack = @"Screens\Play\crossButtonBack";
			public string IconUndo = @"Screens\Play\icon_undo";
			public string CounterBg = @"Screens\Play\counter_bg";

			/// <summary>
			/// Separators come in vertical and horizontal sets of three (plain, a second variant
			/// and a selection variant), the same six kinds held in SeparatorSprites.
			/// </summary>
			public string SeparatorV = @"Screens\Play\separator_v";
			public string SeparatorV2 = @"Screens\Play\separator_v2";
			public string SeparatorVSelection = @"Screens\Play\separator_v_selection";
			public string SeparatorH = @"Screens\Play\separator_h";
			public string SeparatorH2 = @"Screens\Play\separator_h2";
			public string SeparatorHSelection = @"Screens\Play\separator_h_selection";

			public string MarksSpritesheet = @"Screens\Play\marks_spritesheet";
			public string BlackSpritesheet = @"Screens\Play\black_spritesheet";
		}

		/// <summary>
		/// Settings screen button textures.
		/// </summary>
		public class SettingsScreenStrings
		{
			public string Reset = @"Screens\Settings\settings_reset";
			public string Rate = @"Screens\Settings\settings_rate";
			public string Feedback = @"Screens\Settings\settings_feedback";
			public string Restore = @"Screens\Settings\settings_reset";
		}

		public class TutorialScreenStrings
		{
			public string Hand = @"Screens\Tutorial\hand";
		}

		/// <summary>
		/// Each group is created together with its instance, so changing a path in one
		/// ResourcesStrings does not affect another.
		/// </summary>
		public FontsStrings Fonts = new FontsStrings();

		public SharedStrings SharedTextures = new SharedStrings();

		public LevelSelectionScreenStrings LevelSelectionScreenTextures = new LevelSelectionScreenStrings();

		public LevelSolvedScreenStrings LevelSolvedScreenTextures = new LevelSolvedScreenStrings();

		public MainMenuScreenStrings MainMenuScreenTextures = new MainMenuScreenStrings();

		public MorePacksScreenStrings MorePacksScreenTextures = new MorePacksScreenStrings();

		public PackSelectionScreenStrings PackSelectionScreenTextures = new PackSelectionScreenStrings();

		public PlayScreenStrings PlayScreenTextures = new PlayScreenStrings();

		public SettingsScreenStrings SettingsScreenTextures = new SettingsScreenStrings();

		public TutorialScreenStrings TutorialScreenTextures = new TutorialScreenStrings();
	}
}
