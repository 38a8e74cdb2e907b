/*
 * Gives Russian text for the same keys: StringsRu derives from Strings and overrides its getters
 * with Russian literals, so code holding a Strings reference gets Russian wherever an override
 * exists and the base text elsewhere. The static import of Singletons serves CreditsScreenVersion,
 * which reads the app version from IsolatedStorage on every call, as the base does. The push
 * messages still append AppName through the virtual property.
 */
using static Picross.Libwp8.Services.Singletons;

namespace Picross.Resources
{
	/// <summary>
	/// Only FacebookPublisherPage is left to the base class; every other property of Strings has an
	/// override below.
	/// </summary>
	public class StringsRu : Strings
	{
		//============================== COMMON ===================== 3

		public override string AppName
		{
			// Same text as the base getter, so this override changes nothing at run time; the push
			// Message1 getters below read it.
			get { return "Picross Mania"; }
		}

		//=============================== LEVEL SELECTION 6

		public override string LevelSelectionScreenRestartOrContinueHeader
		{
			// Header for the continue-or-restart question in the next property.
			get { return "Продолжить?"; }
		}

		public override string LevelSelectionScreenRestartOrContinue
		{
			get { return "Продолжить разгадывать или начать сначала?"; }
		}

		//=============================== GAME SCREEN 10

		public override string LevelSolvedCongrat1
		{
			// Nine praise lines keyed like the base's LevelSolvedCongrat1 to 9, but the meaning at
			// a given number does not always match: Congrat4 keeps the question, while Congrat7
			// speaks in the first person.
			get { return "Обалдеть!"; }
		}

		public override string LevelSolvedCongrat2
		{
			get { return "Класс!"; }
		}

		public override string LevelSolvedCongrat3
		{
			get { return "Получилось!"; }
		}

		public override string LevelSolvedCongrat4
		{
			get { return "Ого, что это?"; }
		}

		public override string LevelSolvedCongrat5
		{
			get { return "Круто!"; }
		}

		public override string LevelSolvedCongrat6
		{
			get { return "Ха, вот так!"; }
		}

		public override string LevelSolvedCongrat7
		{
			get { return "Я сделал это!"; }
		}

		public override string LevelSolvedCongrat8
		{
			get { return "Какая прелесть!"; }
		}

		public override string LevelSolvedCongrat9
		{
			get { return "Вот!"; }
		}

		public override string RateThisAppFiledAndroid
		{
			// The Russian wording names the store app directly and asks the user to install it.
			get { return "Не могу найти приложение Android Market. Пожалуйста, установите его."; }   
		}

        #region POPUPS 20

        /// <summary>
        /// The region spans the popups and the more-packs items and ends before
        /// PackSelectionScreenBuyMore; it only folds code in the editor.
        /// </summary>
        public override string PleaseRateDialogHeader
        {
            // The header and the RateNow button share one word but stay separate properties.
            get { return "Оценить"; }
        }

        public override string PleaseRateDialogText
        {
            get { return "Затянуло? Оцените игру, чтобы о ней узнали еще больше хороших людей"; }
        }

        public override string PleaseRateDialogRateNow
        {
            get { return "Оценить"; }
        }

        public override string PleaseRateDialogNotRate
        {
            get { return "Нет, спасибо"; }
        }

        public override string PleaseRateDialogLater
        {
            get { return "Может быть позже"; }
        }

        public override string BuyOfferDialogHeader
        {
            // The header here is praise, and the text below speaks of the first pack in
            // particular.
            get { return "Гениально!"; }
        }

        public override string BuyOfferDialogText
        {
            get { return "Первая пачка решена! Скачайте еще кроссвордов и продолжате играть."; }
        }

        public override string BuyOfferDialogApply
        {
            get { return "Еще кроссвордов"; }
        }

        public override string BuyOfferDialogCancel
        {
            get { return "Нет, спасибо"; }
        }

        //=========================== MORE PACKS
        
        public override string MorePacksScreenBuyAll
        {
            // Upper case as in the base, but MorePacksScreenComingSoon below is not, so case is
            // set per string.
            get { return "ВСЕ СРАЗУ"; }
        }

        public override string MorePacksScreenHeader
        {
            get { return "Еще кроссвордов!"; }
        }

        public override string MorePacksScreenComingSoon
        {
            get { return "Скоро"; }
        }

		#endregion

        public override string PackSelectionScreenBuyMore
        {
            get { return "Еще кроссвордов!"; }
        }

        public override string PackSelectionScreenPuzzelsSolved1
        {
            // Both fragments are lower case here, unlike the capitalised base "Solved".
            get { return "из"; }
        }

        public override string PackSelectionScreenPuzzelsSolved2
        {
            get { return "решено"; }
        }

		//===========================
		public override string SettingsScreenHeader
		{
			// Settings texts follow the same header, line and popup pairs as the base, one
			// override per key.
			get { return "Настройки"; }
		}

		public override string SettingsScreenResetHeader
		{
			get { return "Сброс"; }
		}

		public override string SettingsScreenResetLine
		{
			get { return "Очистить решения и играть еще раз"; }
		}

		public override string SettingsScreenRestorePopup1Header
		{
			get { return "Сброс"; }
		}

		public override string SettingsScreenRestorePopup1Text
		{
			get { return "Очистить все решения?"; }
		}

		public override string SettingsScreenRestorePopup2Header
		{
			get { return "Сброс"; }
		}

		public override string SettingsScreenRestorePopup2Text
		{
			get { return "Готово. Решайте все кроссворды заново!"; }
		}

		public override string SettingsScreenRestorePopup2FailedText
		{
			// Failure text for the restore action; it asks the user to check the connection and
			// try again.
			get { return "Не удалось :( Пожалуйста, проверьте соединение с интернетом и попробуйте снова."; }
		}

		public override string SettingsScreenResetPopup1Header
		{
			get { return "Сброс"; }
		}

		public override string SettingsScreenResetPopup1Text
		{
			get { return "Очистить все решения?"; }
		}

		public override string SettingsScreenResetPopup2Header
		{
			get { return "Сброс."; }
		}

		public override string SettingsScreenResetPopup2Text
		{
			get { return "Готово. Играйте еще раз!"; }
		}

		public override string SettingsScreenRestoreHeader
		{
			get { return "Восстановить покупки"; }
		}

		public override string SettingsScreenRestoreLine
		{
			// Label line for the restore entry, phrased here as a question and a prompt.
			get { return "Чего-то нехватает? Жмите, чтобы все исправить."; }
		}

		public override string SettingsScreenTurnOffPushHeader
		{
			get { return "Push-уведомления"; }
		}

		public override string SettingsScreenTurnOffPushLine
		{
			get { return "Включить/выключить push-уведомления"; }
		}

		public override string SettingsScreenTurnOffPushMessage1
		{
			// Concatenated on each read with AppName, which here returns the same text as the
			// base.
			get { return "ВЫКЛЮЧИТЬ push-уведомления в " + AppName; }
		}

		public override string SettingsScreenTurnOnPushMessage1
		{
			get { return "ВКЛЮЧИТЬ push-уведомления в " + AppName; }
		}

		public override string SettingsScreenTurnOffPushMessage2
		{
			get { return "Уведомления выключены"; }
		}

		public override string SettingsScreenTurnOnPushMessage2
		{
			get { return "Уведомления включены"; }
		}
		//================
		public override string Tutorial1Header { get { return "Что делать"; } }
		/// <summary>
		/// These headers are short titles, not numbered like the base's Tutorial 1 to 4; the
		/// property names stay the same.
		/// </summary>
		public override string Tutorial2Header { get { return "Дальше"; } }
		public override string Tutorial3Header { get { return "Усложним"; } }
		public override string Tutorial4Header { get { return "Высший пилотаж"; } }

		/// <summary>
		/// Breaks are placed by hand with \r\n to fit the Russian wording, so line counts can
		/// differ from the base messages.
		/// </summary>
		public override string Tutorial1Message1 { get { return "Используя логику и африметику\r\nразгадайте зашифрованную\r\nкартинку."; } }
		public override string Tutorial1Message2 { get { return "Цифры по краям сетки говорят,\r\nсколько ячеек закрашивать\r\nв каждом ряду или столбце."; } }
		public override string Tutorial1Message3 { get { return "Выделите ячейки и \r\nвыберите действие: закрасить,\r\nотметить как пустое или стереть. "; } }

		public override string Tutorial2Message1 { get { return "Каждая цифра обозначает\r\nгруппу закрашенных ячеек."; } }
		/// <summary>
		/// Three lines here against two in the base string.
		/// </summary>
		public override string Tutorial2Message2 { get { return "Между группами всегда\r\nдолжна оставаться хотя бы\r\nодна пустая ячейка."; } }

		public override string Tutorial3Message1 { get { return "Иногда не сразу ясно \r\nкакие именно ячейки \r\nдолжны быть закрашены."; } }
		public override string Tutorial3Message2 { get { return "Начинайте с очевидного, \r\nа затем возвращайтесь \r\nк непонятному."; } }

		/// <summary>
		/// Seven hand-broken lines, one more than the base Tutorial4Message1.
		/// </summary>
		public override string Tutorial4Message1 { get { return "На маленьком экране\r\nтелефона может быть сложно\r\nточно попасть по нужной\r\nячейке. Мы подумали об этом!\r\nИспользуйте прицел, чтобы \r\nточно выбрать первую ячейку,\r\nа затем тяните, как обычно."; } }

		public override string SettingsScreenFeedbackHeader
		{
			get { return "Отправить отзыв"; }
		}

		public override string SettingsScreenFeedbackLine1
		{
			get { return "Вопросы, предложения, просто хотите сказать привет? Напишите нам!"; }
		}

		public override string SettingsScreenCreditsHeader
		{
			get { return "О нас"; }
		}

		public override string SettingsScreenCreditsLine
		{
			get { return "Команда Picross Mania"; }
		}

		public override string SettingsScreenRateHeader
		{
			get { return "Оценить игру"; }
		}

		public override string SettingsScreenRateLine1
		{
			get { return "Мы очень старались сделать классные япончики."; }
		}

		public override string SettingsScreenRateLine2
		{
			get { return "Оставьте нам отзыв в магазине!"; }
		}

		public override string SettingsScreenAndroid
		{
			// Android, IOS, the letter address and subject, WP, ShareUrl, TweetButton and
			// OopsTitle return the same text as the base, so these overrides do not change the
			// output.
			get { return "Android"; }
		}

		public override string SettingsScreenIOS
		{
			get { return "IOS"; }
		}

		public override string SettingsScreenLetterBody
		{
			// Opening greeting of the feedback letter body in Russian; the subject stays in
			// English.
			get { return "Привет,"; }
		}

		public override string SettingsScreenLetterEmail
		{
			get { return "support@puzzlestudio.example"; }
		}

		public override string SettingsScreenLetterSubject
		{
			get { return "Feedback: Picross Mania"; }
		}

		public override string SettingsScreenWP
		{
			get { return "WP"; }
		}

        public override string CreditsScreenHeader
        {
            get { return "Команда"; }
        }

		public override string CreditsScreenVersion
		{
			// Identical to the base getter: reads the version on every call through the static
			// import.
			get { return "Picross Mania v." + IsolatedStorage.CurrentAppVersionWithDots; }
		}

        /// <summary>
        /// Credits headers and lines follow the base layout, with the names written in Cyrillic.
        /// </summary>
        public override string CreditsScreenBlock1Header
        {
            get { return "Программирование"; }
        }

        public override string CreditsScreenBlock1Line1
        {
            get { return "Иван Петров"; }
        }

        public override string CreditsScreenBlock1Line2
        {
            get { return "Павел Орлов"; }
        }

        public override string CreditsScreenBlock2Header
        {
            get { return "Дизайн"; }
        }

        public override string CreditsScreenBlock2Text
        {
            get { return "Ольга Белова"; }
        }

        public override string CreditsScreenBlock3Header
        {
            get { return "Головоломки"; }
        }

        public override string CreditsScreenBlock3Line1
        {
            get { return "Мария Волкова"; }
        }

        public override string CreditsScreenBlock3Line2
        {
            get { return "Елена Морозова"; }
        }

        public override string CreditsScreenBlock4Header
        {
            get { return "Проект"; }
        }

        public override string CreditsScreenBlock4Text
        {
            get { return "Анна Сидорова"; }
        }

        public override string CreditsScreenBlock5Line1
        {
            // Block 5 splits its sentence at different points than the base, so each line only
            // makes sense next to its neighbours, read Line1 to Line5.
            get { return "Мы хотим сказать спасибо всем"; }
        }

        public override string CreditsScreenBlock5Line2
        {
            get { return "любителям японских кроссвордов,"; }
        }
        
        public override string CreditsScreenBlock5Line3
        {
            get { return "которые своей поддержкой и советами "; }
        }

        public override string CreditsScreenBlock5Line4
        {
            get { return "помогали нам в работе над Picross Mania."; }
        }

        public override string CreditsScreenBlock5Line5
        {
            get { return "Мы старались и надеемся, что вам нравится."; }
        }

        public override string CreditsScreenBlock6Line1
        {
            // The closing line; Line2 and Line3 after it stay empty, as in the base.
            get { return "(c) 2014 Solbevo Apps"; }
        }

        public override string CreditsScreenBlock6Line2
        {
            get { return ""; }
        }

        public override string CreditsScreenBlock6Line3
        {
            get { return ""; }
        }

        public override string TwitterGetItForTwitt
        {
            // Sharing texts; the share message carries its own short link, apart from ShareUrl.
            get { return "Расскажите друзьям!"; }
        }

		public override string ShareUrl
		{
			get { return "http://www.puzzlestudio.example/apps/picross-mania.html"; }
		}

        public override string TweetButton
        {
            get { return "Tweet"; }
        }

		public override string ShareMessageTitle
		{
			get { return "Рассказать"; }
		}

		public override string ShareMessage
		{
			get { return "Я играю в Picross Mania, присоединяйтесь! http://bit.ly/picrossmania"; }
		}

        public override string SharingSucceedTitle
        {
            get { return "Спасибо"; }
        }

        public override string SharingSucceedMessage
        {
            // Both this and TwitterSharingFailed hard-code the same puzzle count as the base
            // texts.
            get { return "Спасибо! Вот еще 40 кроссвордов для вас (и плюсик в карму :))!"; }
        }

        public override string OopsTitle
        {
            // Left in English, like TweetButton.
            get { return "Oops"; }
        }

        public override string TwitterSharingFailed
        {
            get { return "Что-то пошло не так при публикации. Но ничего страшного, вот еще 40 кроссвордов для вас! PS - расскажите друзьям о Picross Mania"; }
        }
    }
}
