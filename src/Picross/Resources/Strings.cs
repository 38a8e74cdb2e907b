/*
 * Supplies user-facing text as read-only virtual properties whose getters return literals, so a
 * subclass such as StringsRu changes the language by overriding getters one by one. There are no
 * fields: every read runs the getter again. A few getters build text from other members: the push
 * Message1 getters append AppName through a virtual call, and CreditsScreenVersion reads the app
 * version from IsolatedStorage, reached through the static import of Singletons. The banner
 * comments only group members by screen.
 */
using System.Runtime.CompilerServices;
using static Picross.Libwp8.Services.Singletons;

namespace Picross.Resources
{
    /// <summary>
    /// Each property stands alone, so new text means a new virtual getter here and, where wanted,
    /// an override in each language subclass.
    /// </summary>
    public class Strings
    {
        /// <summary>
        /// StringsRu does not override this one, so the Russian strings inherit it unchanged.
        /// </summary>
        public virtual string FacebookPublisherPage
        {
            get { return "YOUR_FACEBOOK_PAGE_ID"; }

        }
		//============================== COMMON ===================== 3

		public virtual string AppName
		{
			// Read by both push-notification Message1 getters, so changing it changes those
			// sentences too.
			get { return "Picross Mania"; }
		}

		//=============================== LEVEL SELECTION 6

		public virtual string LevelSelectionScreenRestartOrContinueHeader
		{
			// Short header for the full question held by LevelSelectionScreenRestartOrContinue
			// below.
			get { return "Continue?"; }
		}

		public virtual string LevelSelectionScreenRestartOrContinue
		{
			get { return "Continue where you left or start over?"; }
		}

		//=============================== GAME SCREEN 10

		public virtual string LevelSolvedCongrat1
		{
			// First of nine short praise lines numbered 1 to 9 only in their names; adding a tenth
			// needs a new property here and an override in StringsRu.
			get { return "Amazing!"; }
		}

		public virtual string LevelSolvedCongrat2
		{
			get { return "Wow!"; }
		}

		public virtual string LevelSolvedCongrat3
		{
			get { return "You did it!"; }
		}

		public virtual string LevelSolvedCongrat4
		{
			get { return "What's that?!"; }
		}

		public virtual string LevelSolvedCongrat5
		{
			get { return "Cool!"; }
		}

		public virtual string LevelSolvedCongrat6
		{
			get { return "Ha!"; }
		}

		public virtual string LevelSolvedCongrat7
		{
			get { return "Nailed it!"; }
		}

		public virtual string LevelSolvedCongrat8
		{
			get { return "Sweet!"; }
		}

		public virtual string LevelSolvedCongrat9
		{
			get { return "Nice!"; }
		}

		/// <summary>
		/// Text for when the Android store app cannot be opened; it holds no placeholders.
		/// </summary>
		public virtual string RateThisAppFiledAndroid
		{
			get { return "Could not open Android market, please install the market app."; }	
		}

        // ============================ POPUPS 20
        public virtual string PleaseRateDialogHeader
        {
            // This header, the text and the three button labels below make one rating prompt, with
            // answers to rate now, decline, or ask later.
            get { return "Rate game"; }
        }

        public virtual string PleaseRateDialogText
        {
            get { return "Enjoying the game? Rate Picross Mania and help other puzzle lovers discover it."; }
        }

        public virtual string PleaseRateDialogRateNow
        {
            get { return "Rate Now"; }
        }

        public virtual string PleaseRateDialogNotRate
        {
            get { return "No, Thanks"; }
        }

        public virtual string PleaseRateDialogLater
        {
            get { return "Ask Me Later"; }
        }

        /// <summary>
        /// Header, text and two button labels for the offer that, by its wording, follows a fully
        /// solved pack.
        /// </summary>
        public virtual string BuyOfferDialogHeader
        {
            get { return "Solved 'em all"; }
        }

        public virtual string BuyOfferDialogText
        {
            get { return "You've brilliantly solved all puzzles in the pack. Get more to continue playing."; }
        }

        public virtual string BuyOfferDialogApply
        {
            get { return "More puzzles"; }
        }

        public virtual string BuyOfferDialogCancel
        {
            get { return "No, thanks"; }
        }

        // =========================== MORE PACKS 
        
        public virtual string MorePacksScreenBuyAll
        {
            // The upper case is part of the literal itself, as with MorePacksScreenComingSoon.
            get { return "BUY ALL"; }
        }

        public virtual string MorePacksScreenHeader
        {
            get { return "More puzzles!"; }
        }

        public virtual string MorePacksScreenComingSoon
        {
            get { return "COMING SOON"; }
        }

        /// <summary>
        /// Same text as MorePacksScreenHeader but a separate property, so each can change on its
        /// own.
        /// </summary>
        public virtual string PackSelectionScreenBuyMore
        {
            get { return "More puzzles!"; }
        }

        /// <summary>
        /// Only a connecting word; the solved and total counts are not part of this string or of
        /// PackSelectionScreenPuzzelsSolved2.
        /// </summary>
        public virtual string PackSelectionScreenPuzzelsSolved1
        {
            get { return "of"; }
        }

        public virtual string PackSelectionScreenPuzzelsSolved2
        {
            get { return "Solved"; }
        }

		// =========================== SETTINGS
		public virtual string SettingsScreenHeader
		{
			get { return "Settings"; }
		}

		/// <summary>
		/// Label pair for the reset entry; the SettingsScreenResetPopup properties hold its
		/// confirmation and result.
		/// </summary>
		public virtual string SettingsScreenResetHeader
		{
			get { return "Reset Game"; }
		}

		public virtual string SettingsScreenResetLine
		{
			get { return "This will clean all your progress"; }
		}

		/// <summary>
		/// Popup1 texts say what an action will do and Popup2 texts report how it went; restore
		/// also has a failure text, SettingsScreenRestorePopup2FailedText.
		/// </summary>
		public virtual string SettingsScreenRestorePopup1Header
		{
			get { return "Restore purchases"; }
		}

		public virtual string SettingsScreenRestorePopup1Text
		{
			get { return "This will restore your purchases"; }
		}

		public virtual string SettingsScreenRestorePopup2Header
		{
			get { return "Restore purchases"; }
		}

		public virtual string SettingsScreenRestorePopup2Text
		{
			get { return "Success. All your purchases have been restored."; }
		}

		public virtual string SettingsScreenRestorePopup2FailedText
		{
			get { return "Restore failed. Please check your internet connection."; ; }
		}

		/// <summary>
		/// Reset confirmation: the text asks before progress is cleared, and the Popup2 pair below
		/// reports completion.
		/// </summary>
		public virtual string SettingsScreenResetPopup1Header
		{
			get { return "Game reset"; }
		}

		public virtual string SettingsScreenResetPopup1Text
		{
			get { return "Do you really want to clear your progress?"; }
		}

		public virtual string SettingsScreenResetPopup2Header
		{
			get { return "Game reset"; }
		}

		public virtual string SettingsScreenResetPopup2Text
		{
			get { return "All done. Enjoy Picross Manina again!"; }
		}

		public virtual string SettingsScreenRestoreHeader
		{
			get { return "Restore Purchases"; }
		}

		public virtual string SettingsScreenRestoreLine
		{
			get { return "This will restore your purchases"; }
		}

		/// <summary>
		/// One header and line serve both directions of the push toggle; only the messages below
		/// come in off and on variants.
		/// </summary>
		public virtual string SettingsScreenTurnOffPushHeader
		{
			get { return "Push notifications"; }
		}

		public virtual string SettingsScreenTurnOffPushLine
		{
			get { return "Disable/Enable push notifications"; }
		}

		/// <summary>
		/// Concatenated on every read; AppName is a virtual call, so a subclass that overrides
		/// AppName but not this getter still gets its own name here.
		/// </summary>
		public virtual string SettingsScreenTurnOffPushMessage1
		{
			get { return "This will turn OFF push notifications for " + AppName; }
		}

		public virtual string SettingsScreenTurnOnPushMessage1
		{
			get { return "This will turn ON push notifications for " + AppName; }
		}

		/// <summary>
		/// Message2 variants report the new state after the toggle and, unlike Message1, do not
		/// include AppName.
		/// </summary>
		public virtual string SettingsScreenTurnOffPushMessage2
		{
			get { return "Notifications are turned off"; }
		}

		public virtual string SettingsScreenTurnOnPushMessage2
		{
			get { return "Notifications are turned on"; }
		}

		/// <summary>
		/// Headers 1 to 4 match the numbered tutorial messages below, which come in three, two, two
		/// and one parts.
		/// </summary>
		public virtual string Tutorial1Header { get { return "Tutorial 1"; } }
		public virtual string Tutorial2Header { get { return "Tutorial 2"; } }
		public virtual string Tutorial3Header { get { return "Tutorial 3"; } }
		public virtual string Tutorial4Header { get { return "Tutorial 4"; } }

		/// <summary>
		/// Line breaks are written in by hand as \r\n, three lines here; new wording needs its
		/// breaks placed again.
		/// </summary>
		public virtual string Tutorial1Message1 { get { return "In Picross, your goal is to reveal\r\na hidden picture by using logic \r\nand math to solve number clues."; } }
		public virtual string Tutorial1Message2 { get { return "The numbers across the top and\r\nalong the side of the grid tell \r\nyou how many squares to fill in."; } }
		public virtual string Tutorial1Message3 { get { return "Drag to select squares. \r\nThen choose: \r\npaint, mark empty, or erase. "; } }

		public virtual string Tutorial2Message1 { get { return "Each number represents a group\r\nof squares."; } }
		public virtual string Tutorial2Message2 { get { return "At least one empty square must\r\nbe left in between groups."; } }

		public virtual string Tutorial3Message1 { get { return "It is not always immediatley \r\nclear which squares should\r\nbe filled in."; } }
		public virtual string Tutorial3Message2 { get { return "Start with what is obvious \r\n(there's always something!), and \r\nthen go back to the tricky ones."; } }

		/// <summary>
		/// Longest message: six hand-broken lines in one string.
		/// </summary>
		public virtual string Tutorial4Message1 { get { return "Sometimes the puzzle gets \r\nso large that is is hard to tap \r\nthe right suqare. \r\nUse target to percisely select \r\nthe fist square, and then \r\ndrag and paint as usual."; } }


		/// <summary>
		/// Feedback header and line; the letter properties further down give the body greeting,
		/// recipient address and subject.
		/// </summary>
		public virtual string SettingsScreenFeedbackHeader
		{
			get { return "Send Feedback"; }
		}

		public virtual string SettingsScreenFeedbackLine1
		{
			get { return "Questions, suggestions, feature requests or want to report an issue? Your feedback is welcome."; }
		}

		public virtual string SettingsScreenCreditsHeader
		{
			get { return "Credits"; }
		}

		public virtual string SettingsScreenCreditsLine
		{
			get { return "See who's behind Picross Mania"; }
		}

		public virtual string SettingsScreenRateHeader
		{
			get { return "Rate Game"; }
		}

		public virtual string SettingsScreenRateLine1
		{
			get { return "We aspired to make a great picross game."; }
		}

		public virtual string SettingsScreenRateLine2
		{
			get { return "Let us now how you like it!"; }
		}

		/// <summary>
		/// Platform labels: Android and IOS here, WP further down after the letter fields.
		/// </summary>
		public virtual string SettingsScreenAndroid
		{
			get { return "Android"; }
		}

		public virtual string SettingsScreenIOS
		{
			get { return "IOS"; }
		}

        public virtual string SettingsScreenLetterBody
        {
            get { return "Hi guys,"; }
        }

        public virtual string SettingsScreenLetterEmail
        {
            get { return "support@puzzlestudio.example"; }
        }

		public virtual string SettingsScreenLetterSubject
		{
			get { return "Feedback: Picross Mania"; }
		}

        public virtual string SettingsScreenWP
        {
            get { return "WP"; }
        }

        public virtual string CreditsScreenHeader
        {
            get { return "Credits"; }
        }

		/// <summary>
		/// Not a constant: returns whatever CurrentAppVersionWithDots reports at the moment of the
		/// call.
		/// </summary>
		public virtual string CreditsScreenVersion
		{
			get { return "Picross Mania v." + IsolatedStorage.CurrentAppVersionWithDots; }
		}
        /// <summary>
        /// Credits blocks pair a header with one or two lines; blocks 5 and 6 have no header.
        /// </summary>
        public virtual string CreditsScreenBlock1Header
        {
			get { return "Programming"; }
        }
        
        public virtual string CreditsScreenBlock1Line1
        {
            get { return "Ivan Petrov"; }
        }

		public virtual string CreditsScreenBlock1Line2
		{
			get { return "Pavel Orlov"; }
		}
        
        public virtual string CreditsScreenBlock2Header
        {
			get { return "Graphics and art"; }
        }

        public virtual string CreditsScreenBlock2Text
        {
            get { return "Olga Belova"; }
        }

        public virtual string CreditsScreenBlock3Header
        {
			get { return "Puzzle design"; }
        }

		public virtual string CreditsScreenBlock3Line1
		{
			get { return "Maria Volkova"; }
		}

		public virtual string CreditsScreenBlock3Line2
		{
			get { return "Elena Morozova"; }
		}

		public virtual string CreditsScreenBlock4Header
		{
			get { return "Producer"; }
		}

		public virtual string CreditsScreenBlock4Text
		{
			get { return "Anna Sidorova"; }
		}

		/// <summary>
		/// One sentence split over Line1 to Line5; the lines read correctly only in that order.
		/// </summary>
		public virtual string CreditsScreenBlock5Line1
		{
			get { return "We would like to say thanks to all"; }
		}

		public virtual string CreditsScreenBlock5Line2
		{
			get { return "Picross Mania fans for your support"; }
		}

		public virtual string CreditsScreenBlock5Line3
		{
			get { return "during the development of the"; }
		}

		public virtual string CreditsScreenBlock5Line4
		{
			get { return "game. We strived to make a great"; }
		}

		public virtual string CreditsScreenBlock5Line5
		{
			get { return "puzzle and we really hope you enjoy it."; }
		}

		public virtual string CreditsScreenBlock6Line1
		{
			get { return "(с) 2014 Solbevo Apps"; }
		}

		/// <summary>
		/// Line2 and Line3 of block 6 return empty strings, here and in StringsRu.
		/// </summary>
		public virtual string CreditsScreenBlock6Line2
		{
			get { return ""; }
		}

		public virtual string CreditsScreenBlock6Line3
		{
			get { return ""; }
		}

		/// <summary>
		/// Sharing texts: a call-to-action line, the share address, the button label, and the title
		/// and body of the share message.
		/// </summary>
		public virtual string TwitterGetItForTwitt
		{
			get { return "Tell your friends!"; }
		}

		public virtual string ShareUrl
		{
			get { return "http://www.puzzlestudio.example/apps/picross-mania.html"; }
		}

        public virtual string TweetButton
        {
            get { return "Tweet"; }
        }

		public virtual string ShareMessageTitle
		{
			get { return "Share"; }
		}

		/// <summary>
		/// The message carries its own short link inside the literal, apart from ShareUrl, so the
		/// two change independently.
		/// </summary>
		public virtual string ShareMessage
		{
			get { return "Check out Picross Mania - a picture puzzle game I've been playing http://bit.ly/picrossmania"; }
		}

        public virtual string SharingSucceedTitle
        {
            get { return "Thank you"; }
        }

        /// <summary>
        /// The puzzle count in this text and in TwitterSharingFailed is written into the literal,
        /// not computed.
        /// </summary>
        public virtual string SharingSucceedMessage
        {
            get { return "Thank you! Enjoy another 40 puzzles!"; }
        }

        /// <summary>
        /// Generic title, paired by its wording with TwitterSharingFailed below.
        /// </summary>
        public virtual string OopsTitle
        {
            get { return "Oops"; }
        }

        public virtual string TwitterSharingFailed
        {
            get { return "Oops. Something went wrong when sharing your message. But anyway, here is another 40 puzzeles for you, enjoy! PS - Please, tell your friends about Picross Mania."; }
        }
    }
}
