/*
 * Builds a horizontally scrolling carousel of the level packs the player may open, followed by a
 * store button unless the "buy_all" license is purchased, and draws it over a moving pattern
 * background. A pack may be opened if it is free, bought on its own, covered by "buy_all", or is
 * the tweet pack after that pack has been earned. CreatePanorama reads the screen map, fonts,
 * textures and progress repository that LoadContent sets, so LoadContent has to have run first. On
 * activation the carousel is rebuilt and scrolled to the pack just bought, to the store button, or
 * to the last played pack. Tapping an opened pack pushes its level selection screen, while tapping
 * an unopened one plays an opening animation with input locked and then records the pack as
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Picross.Libwp8.Resources;
using Picross.Libwp8.Resources.LevelIO.Readonly;
using Picross.Libwp8.Resources.LevelIO.Volatile;
using Picross.Libwp8.Services;
using Picross.Screens.ScreenMaps;
using Picross.Screens.Base;
using MonoGameWidgets.Widgets;
using MonoGameWidgets.Widgets.Common;
using Picross.Utils;
using Microsoft.Xna.Framework.Graphics;

namespace Picross.Screens
{
	/// <summary>
	/// Implements the tombstoning interface without saving any state.
	/// </summary>
	public class PackSelectionScreen : GameScreen, IThombstonable<PackSelectionScreen>
	{
		private ElementPlacementInfo _bgScrollLine;
		private ElementPlacementInfo _bgScrollPattern;
		private SpriteFont _font1;
		private SpriteFont _font2;
		private IEnumerable<GamePackInfo> _packs;
		private PackLicenseInformation _allPacksLicense;
		private MonoPanorama _panorama;
		private SpriteBatch _spriteBatch;
		private Texture2D _packSelectionLeftPatternTexture;
		private Texture2D _packSelectionRightPatternTexture;
		private Texture2D _packSelectionLineTexture;
		private ScreenMap _viewMap;
		private UserProgressRepository _userLevelReposisotry;
		private Texture2D _bg;
		private ElementPlacementInfo _bgPlacement;
		private TextureInfo _closedPackBackground;
		private TextureInfo _closedPackTexture;
		private TextureInfo _openedPackTexture;
		/// <summary>
		/// Counts the carousel items, meaning the pack items plus the store button when it is
		/// shown. The background is sized from this count.
		/// </summary>
		private int _panoramaItemsCount;

		#region GameScreen impl.

		public override void OnScreenActivated()
		{
			// The carousel is rebuilt on every activation, so purchases and newly opened packs
			// appear after returning from another screen.
			CreatePanorama();
			StopwatchMeter sm = new StopwatchMeter("OnScreenActivated");

			// The previous screen is identified by comparing the full type name as a string.
			if (Singletons.PreviousScreen == typeof(MorePacksScreen).ToString())
			{
				// The store button is added after the available packs, so its index equals their
				// count. For example, with 3 available packs the packs sit at indices 0–2 and the
				// store button at 3.
				if (Singletons.LastBoughtPack != string.Empty)
				{
					// Если мы только что перешли с "магазина" с реально купленным ПАКом - сразу перемотаем на него
					_panorama.NavigateToItem(GetPackIndexById(Singletons.LastBoughtPack));
				}
				else
				{
					// возвращаемся назад без покупки нового ПАКа (возвращаемся к кнопке магазина)
					_panorama.NavigateToItem(GetAvailablePacks().Length);
				}
			}
			else
			{
				// Если это первоначальный заход в "игру" - "запоминаем" последнюю позицию из памяти
				if (Singletons.IsolatedStorage.LastPlayedPackId != string.Empty)
				{
					// GetPackIndexById returns 0 for an id that is not available, so an unknown id
					// shows the first pack.
					_panorama.NavigateToItem(GetPackIndexById(Singletons.IsolatedStorage.LastPlayedPackId));
				}
			}

			// Clearing the value means a later return from the store without buying scrolls to the
			// store button rather than to an old purchase.
			Singletons.LastBoughtPack = string.Empty;

			base.OnScreenActivated();

			sm.Stop();
		}

		/// <summary>
		/// Получить список id доступных ПАКов игроку на открытие (по факту покупи или бесплатные)
		/// </summary>
		private string[] GetAvailablePacks()
		{
			// The filter matches the one in CreatePanorama, so the array's order and indices match
			// the carousel items. The call also overwrites _packs and _allPacksLicense.
			_packs = Singletons.LevelsRepository.GetLevelPacks();
			_allPacksLicense = Singletons.PackLicensingService.GetPackLicense("buy_all");

			return _packs
				.Select(pack => new
				                    {
				                        pack,
				                        licenseInfo = Singletons.PackLicensingService.GetPackLicense(pack.PackId)
				                    })
				.Where(a => a.pack.IsFreePack || a.licenseInfo.Purchased || _allPacksLicense.Purchased ||
				            (a.pack.IsPackForTwitt && Singletons.IsolatedStorage.IsPackForTwittMined))
				.Select(a => a.pack.PackId)
				.ToArray();
		}

		/// <summary>
		/// Найти индекс пака по его id в списке доступных
		/// </summary>
		private int GetPackIndexById(string packId)
		{
			var availablePacks = GetAvailablePacks();
			int position = 0;
			// A linear search that returns the first match. If no entry matches, position keeps
			// its initial value of 0.
			for (int i = 0; i < availablePacks.Length; i++)
			{
				if (availablePacks[i] == packId)
				{
					position = i;
					break;
				}
			}

			return position;
		}

		public override void LoadContent()
		{
			StopwatchMeter sm = new StopwatchMeter("LoadContent");

			base.LoadContent();

			// This must be assigned before CreatePanorama runs, because the solved-level count
			// there queries it.
			_userLevelReposisotry = Singletons.UserProgressRepository;
			// Builds named placements scaled to the current viewport. Later code looks up items
			// such as "bg", "pack_image" and "store_text" from it.
			_viewMap =
				new PackSelectionScreenMap(new Vector2(ScreenManager.GraphicsDevice.Viewport.Width,
				                                       ScreenManager.GraphicsDevice.Viewport.Height)).Build();

			_spriteBatch = ScreenManager.SpriteBatch;
			InputManager = ScreenManager.InputManager;

			var content = ScreenManager.Game.Content;

			_bgPlacement = _viewMap["bg"];
			_bg = LoadTexture(Singletons.ResourcesStrings.SharedTextures.Bg);

			// Фон
			_bgScrollPattern = _viewMap["bg_pattern"];
			_bgScrollLine = _viewMap["bg_line"];

			_font1 = FontPtSansBold36;
			_font2 = FontPtSansRegular28;

			_packSelectionLineTexture =
				LoadTexture(Singletons.ResourcesStrings.PackSelectionScreenTextures.PackSelectionLine);
			_packSelectionLeftPatternTexture =
				LoadTexture(Singletons.ResourcesStrings.PackSelectionScreenTextures.PackSelectionPatternLeft);
			_packSelectionRightPatternTexture =
				LoadTexture(Singletons.ResourcesStrings.PackSelectionScreenTextures.PackSelectionPatternRight);

			// This single backlight TextureInfo is shared by every unopened pack's animation.
			_closedPackBackground =
				new TextureInfo(_viewMap["opened_pack_backlight"],
				                LoadTexture(Singletons.ResourcesStrings.PackSelectionScreenTextures.SelectPackNewBg));

			sm.Stop();

			BackButtonShow(content, _viewMap);
		}

		/// <summary>
		/// Создаёт карусель из паков
		/// </summary>
		private void CreatePanorama()
		{
			StopwatchMeter sm = new StopwatchMeter("panorama");

			Singletons.IsolatedStorage.RefreshUserType();
			_panorama = new MonoPanorama();
			_packs = Singletons.LevelsRepository.GetLevelPacks();

			_allPacksLicense = Singletons.PackLicensingService.GetPackLicense("buy_all");

			_panoramaItemsCount = 0;
			foreach (GamePackInfo pack in _packs)
			{
				PackLicenseInformation licenseInfo = Singletons.PackLicensingService.GetPackLicense(pack.PackId);

				// This condition must stay identical to the one in GetAvailablePacks. Otherwise
				// the indices used for navigation would no longer line up with the carousel items.
				if (pack.IsFreePack || licenseInfo.Purchased || _allPacksLicense.Purchased ||
				    (pack.IsPackForTwitt && Singletons.IsolatedStorage.IsPackForTwittMined))
				{
					// Every pack shown here is recorded as bought, including free packs and the
					// tweet pack.
					Singletons.IsolatedStorage.AddBoughtPack(pack.PackId);
					string resource = pack.ResourceName;

					// The texture path is the LevelPacks prefix plus the pack's ResourceName. The
					// closed image uses the same name with "_closed" appended.
					_openedPackTexture = new TextureInfo(_viewMap["opened_pack_image"],
					                                     LoadTexture(Singletons.ResourcesStrings.PackSelectionScreenTextures.LevelPacks + resource));

					TextureInfo closedPackBgSource = null, closedPackTextureSource;
					PackButton.OpeningAnimationTextures animSource = null;
					// An already opened pack uses its opened image and gets no animation textures,
					// so animSource stays null.
					if (Singletons.IsolatedStorage.IsBoughtPackOpened(pack.PackId))
					{
						closedPackTextureSource = _openedPackTexture;
					}
					else
					{
						string closedPackresource = resource + "_closed";
						closedPackBgSource = _closedPackBackground;
						_closedPackTexture =
							new TextureInfo(_viewMap["pack_image"],
							                LoadTexture(Singletons.ResourcesStrings.PackSelectionScreenTextures.LevelPacks + closedPackresource));

						closedPackTextureSource = _closedPackTexture;
						animSource = new PackButton.OpeningAnimationTextures
						             	{
						             		ClosedPackBackground = closedPackBgSource,
						             		ClosedPackTexture = _closedPackTexture,
						             		OpenedPackTexture = _openedPackTexture
						             	};
					}

					var packInfo = new PackViewData {PackId = pack.PackId};

					var packPlacement = _viewMap["pack_text"];
					var levelsAmount = pack.Levels.Count;
					// Counts the levels whose stored progress is Solved, looking each one up by
					// id.
					var solvedLevelsAmount = pack.Levels.Count(level => _userLevelReposisotry.GetById(level.Id).LevelProgress == LevelProgress.Solved);
					// TextLine2 places the two localized strings between the numbers. For 5 of 20
					// solved it reads "5 <Solved1> 20 <Solved2>".
					var packButton = new PackButton(closedPackTextureSource.Texture,
					                                ButtonBacklight,
					                                closedPackTextureSource.Placement,
					                                packPlacement,
					                                _spriteBatch, animSource)
					                 {
					                 	TextLine1 = pack.Name,
					                 	TextLine2 =
					                 		string.Format("{0} {2} {1} {3}", solvedLevelsAmount, levelsAmount,
					                 		              Singletons.Strings.PackSelectionScreenPuzzelsSolved1,
					                 		              Singletons.Strings.PackSelectionScreenPuzzelsSolved2),
					                 	Font1 = _font1,
					                 	Font2 = _font2
					                 };

					packButton.Init();

					var packagePanoramaItem = new WidgetPanoramaItem(_spriteBatch, packButton);

					// packInfo and packButton are declared inside the loop, so each handler
					// captures its own pack rather than the last one.
					packButton.OnTap += () => OnPackTap(packInfo, packButton);
					_panorama.AddPanoramaItem(packagePanoramaItem);

					_panoramaItemsCount++;
				}
			}

			sm.Stop();

			var smBackground = new StopwatchMeter("pano-bg");
			// The store button is added before the background so that the count passed to the
			// background already includes it.
			AddBuyMoreButton(_viewMap, _allPacksLicense);

			AddPanoramaBackground(_panoramaItemsCount);
			smBackground.Stop();

			var smb = new StopwatchMeter("buy more");

			smb.Stop();

			// This is called once, after every item and the background have been added.
			_panorama.Initialize();
		}

		/// <summary>
		/// Создаёт "слой" с движущимся фоном в карусели
		/// </summary>
		private void AddPanoramaBackground(int panoramaItemsCount)
		{
			// Receives the total number of items so the scrolling pattern and line cover the whole
			// carousel.
			_panorama.AddBackgorund(new MonoPanoramaBackgroundItem(panoramaItemsCount, 0.5f,
			                                                       _packSelectionLeftPatternTexture,
			                                                       _packSelectionRightPatternTexture,
			                                                       _packSelectionLineTexture, _spriteBatch,
			                                                       _bgScrollPattern.Position, _bgScrollPattern.Size,
			                                                       _bgScrollLine.Position, _bgScrollLine.Size));
		}

		/// <summary>
		/// Создаёт кнопку "купить паки" в карусели
		/// </summary>
		private void AddBuyMoreButton(ScreenMap viewMap, PackLicenseInformation allPacksLicense)
		{
			if (allPacksLicense.Purchased) // Если все паки куплены - не надо нам и в магазин ход.
			{
				return;
			}

			// The count is incremented only when the store button is actually added.
			_panoramaItemsCount++;

			var packButton = new PackButton(LoadTexture(Singletons.ResourcesStrings.PackSelectionScreenTextures.PackStore),
			                                LoadTexture(Singletons.ResourcesStrings.PackSelectionScreenTextures.PackStoreActive),
			                                viewMap["store_image"], viewMap["store_text"], _spriteBatch)
			                 {
			                 	TextLine1 = Singletons.Strings.PackSelectionScreenBuyMore,
			                 	TextLine2 = "",
			                 	Font1 = _font1,
			                 	Font2 = _font2
			                 };

			packButton.Init();

			// Each tap pushes a new store screen instance.
			packButton.OnTap += () => AddScreen(new MorePacksScreen());

			var packageButtonPanoramaItem = new WidgetPanoramaItem(_spriteBatch, packButton);
			_panorama.AddPanoramaItem(packageButtonPanoramaItem);
		}


		/// <summary>
		/// Обработчик события тапа по кнопке (пака)
		/// </summary>
		/// <param name="pack">Информация о паке на котором произошёл тап</param>
		/// <param name="button">Кнопка (пак) на которой произошёл тап</param>
		private async void OnPackTap(PackViewData pack, PackButton button)
		{
			// This is an async void handler, so the caller does not wait for it. Input stays
			// locked for the whole animation, and the opened state is saved only after the
			// animation finishes. The next tap on the same pack therefore goes to level selection.
			if (Singletons.IsolatedStorage.IsBoughtPackOpened(pack.PackId))
			{
				AddScreen(new LevelSelectionScreen(pack.PackId));
			}
			else
			{
				ScreenManager.LockInput();
				await button.OpeningAnimationStart();
				Singletons.IsolatedStorage.SetBoughtPackOpenedState(pack.PackId, true);
				ScreenManager.UnlockInput();
			}
		}

		#endregion

		#region Update and Draw

		public override void HandleInput()
		{
			// _panorama stays null until the first activation runs CreatePanorama, so input,
			// update and draw skip it until then.
			if (_panorama != null)
			{
				_panorama.HandleInput(InputManager);
			}

			base.HandleInput();
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			if (_panorama != null)
			{
				_panorama.Update(gameTime);
			}

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		public override void Draw(GameTime gameTime)
		{
			// One sprite batch is begun here with the screen scale matrix. The background, the
			// panorama and the base screen all draw inside it before End is called.
			_spriteBatch.BeginP(SpriteSortMode.Deferred, null, null, null, null, null, ScreenManager.ScaleMatrix);
			_spriteBatch.Draw(_bg, _bgPlacement, Singletons.Design.BackgroundPrimary);
			if (_panorama != null)
			{
				_panorama.Draw(gameTime);
			}

			base.Draw(gameTime);
			_spriteBatch.End();
		}

		#endregion

		/// <summary>
		/// Stores nothing in the memento. Resurrect hands back this same instance unchanged.
		/// </summary>
		public void Thombstone(IScreenMemento m)
		{}

		public PackSelectionScreen Resurrect(IScreenMemento m)
		{
			return this;
		}
	}
}
