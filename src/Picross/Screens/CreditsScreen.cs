/*
 * Shows a credits screen whose twenty text lines live in one vertical scroll item, laid out by a
 * screen map sized to the viewport. LoadContent builds the map, the scroll and the back button,
 * then starts a linear animation that drives the scroll offset. Update advances that animation and
 * restarts it whenever it finishes. HandleInput follows a single touch: a press stops the
 * animation for good, and the touch is allowed to scroll only after it has moved far enough. Draw
 * renders the background, the scroll and the base screen in one sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using MonoGameWidgets.Widgets;
using Picross.Libwp8.Resources.LevelIO.Volatile;
using Picross.Libwp8.Scroll;
using Picross.Libwp8.Services;
using Picross.Screens.Base;
using static PicrossLib.GameField;
using Picross.Screens.ScreenMaps;
using PicrossLib.UiFramework;
using System;

namespace Picross.Screens
{
	public class CreditsScreen : GameScreen, IThombstonable<CreditsScreen>
	{
		/// <summary>
		/// Length in seconds of one auto-scroll pass, passed to TimeSpan.FromSeconds.
		/// </summary>
		const int AnimationTime = 30;
		/// <summary>
		/// Fraction of the virtual screen height a touch must move vertically before it counts as a
		/// drag; at a virtual height of 800 that is 16 units.
		/// </summary>
		const float ScrollHandleInputTreshold = 0.02f;

		IAnimation _creditsAnimation;
		MonoVerticalScroll _verticalScroll;
	    ElementPlacementInfo _backgroundPosition;
		Viewport _viewport;
		SpriteBatch _spriteBatch;
		ScreenMap _viewMap;

		/// <summary>
		/// The touch being tracked from its press, or null when none is tracked; only one touch is
		/// followed at a time.
		/// </summary>
		TouchLocation? _startTouch;
		/// <summary>
		/// Becomes true once the tracked touch passes the drag threshold, and stays true until that
		/// touch ends.
		/// </summary>
		bool _scrollHandleInput;
		
		bool _firstTouchRelease = true;

		public override void LoadContent()
		{
			base.LoadContent();

			_viewport = ScreenManager.GraphicsDevice.Viewport;
			_spriteBatch = ScreenManager.SpriteBatch;
			var cm = ScreenManager.Game.Content;
			
			// Placements come from the map built for the current viewport size, so every "TextN"
			// key and "total_height" must exist in CreditsScreenMap.
			_viewMap = new CreditsScreenMap(new Vector2(_viewport.Width, _viewport.Height)).Build();
		    _backgroundPosition = _viewMap["bg"];
			
			_verticalScroll = new MonoVerticalScroll();

	        // All credit lines form a single scroll element whose height is the map's
	        // "total_height", so the scroll moves them as one block.
	        var verticalScrollItem = new WidgetVerticalScrollItem(
	            _spriteBatch,
				new BaseVerticalScrollElement(
					_spriteBatch,
					null, 
					new [] {
						new TextInfo(_viewMap["Text0"], Singletons.Strings.CreditsScreenHeader, FontPtSansBold42, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text1"], Singletons.Strings.CreditsScreenVersion, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text2"], Singletons.Strings.CreditsScreenBlock1Header, FontPtSansRegular28, 
						             Singletons.Design.FontHeaderGreen, drawCentred: true),
						new TextInfo(_viewMap["Text3"], Singletons.Strings.CreditsScreenBlock1Line1, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text4"], Singletons.Strings.CreditsScreenBlock1Line2, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text5"], Singletons.Strings.CreditsScreenBlock2Header, FontPtSansRegular28, 
						             Singletons.Design.FontHeaderRed, drawCentred: true),
						new TextInfo(_viewMap["Text6"], Singletons.Strings.CreditsScreenBlock2Text, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text7"], Singletons.Strings.CreditsScreenBlock3Header, FontPtSansRegular28, 
						             Singletons.Design.FontHeaderGreen, drawCentred: true),
						new TextInfo(_viewMap["Text8"], Singletons.Strings.CreditsScreenBlock3Line1, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text9"], Singletons.Strings.CreditsScreenBlock3Line2, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text10"], Singletons.Strings.CreditsScreenBlock4Header, FontPtSansRegular28, 
						             Singletons.Design.FontHeaderRed, drawCentred: true),
						new TextInfo(_viewMap["Text11"], Singletons.Strings.CreditsScreenBlock4Text, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text12"], Singletons.Strings.CreditsScreenBlock5Line1, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text13"], Singletons.Strings.CreditsScreenBlock5Line2, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text14"], Singletons.Strings.CreditsScreenBlock5Line3, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text15"], Singletons.Strings.CreditsScreenBlock5Line4, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text16"], Singletons.Strings.CreditsScreenBlock5Line5, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text17"], Singletons.Strings.CreditsScreenBlock6Line1, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text18"], Singletons.Strings.CreditsScreenBlock6Line2, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true),
						new TextInfo(_viewMap["Text19"], Singletons.Strings.CreditsScreenBlock6Line3, FontPtSansRegular24, 
						             Singletons.Design.FontPrimary, drawCentred: true)
						}), 
					_viewMap["total_height"].Size.Y
				);

	        _verticalScroll.AddVerticalScrollItem(verticalScrollItem, false);
			_verticalScroll.Initialize();

			BackButtonShow(cm, _viewMap);
			InputManager = ScreenManager.InputManager;

			// The first pass starts with the content offset at half the virtual height, so the
			// text begins in the middle of the screen rather than below it.
			StartAnimation(Singletons.Screen.VirtualSize.Y / 2);
		}

		/// <summary>
		/// Sets the offset to startPoint at once, then builds an animation that moves it linearly
		/// to minus the total content height over AnimationTime. For example, with startPoint 400
		/// and a total height of 2000, the offset falls from 400 to -2000 over 30 seconds (80 units
		/// per second), which ends with the whole block above the top edge.
		/// </summary>
		void StartAnimation(float startPoint)
		{
			_creditsAnimation = null;
			
			_verticalScroll.SetContentOffset(startPoint);	
			
			_creditsAnimation = new LinearAnimation(
				startPoint, -_viewMap["total_height"].Size.Y,
				TimeSpan.FromSeconds(AnimationTime),
				o => _verticalScroll.SetContentOffset(o)
			);
		}

        public override void Draw(GameTime gameTime)
        {
			// The scale matrix maps virtual coordinates onto the real screen; whatever base.Draw
			// renders shares this batch and transform.
			_spriteBatch.BeginP(SpriteSortMode.Deferred, transformMatrix: ScreenManager.ScaleMatrix);

			_spriteBatch.Draw(Background, _backgroundPosition, Singletons.Design.BackgroundPrimary);
			_verticalScroll.Draw(gameTime);
            base.Draw(gameTime);

			_spriteBatch.End();
        }

		public override void HandleInput()
		{
			// A new touch is picked up only when none is tracked, and only from the first input
			// entry while it is in the Pressed state.
			if(!_startTouch.HasValue && ScreenManager.InputManager.Count > 0)
			{
				var touch = ScreenManager.InputManager[0];
				if(touch.State == TouchLocationState.Pressed)
				{
					_startTouch = ScreenManager.InputManager[0];
					_scrollHandleInput = false;
				} 
			}

			if(_startTouch.HasValue)
			{
				TouchLocation currentTouch;

				// The tracked touch is looked up again by Id each frame, because its position and
				// state change while the stored start value does not.
				var found = ScreenManager.InputManager.FindById(_startTouch.Value.Id, out currentTouch);
				
				if(found)
				{
					if(!_scrollHandleInput)
					{
						// Until the move passes the threshold, the scroll is blocked for this
						// frame so small jitters of a tap do not shift the text; past it, the
						// scroll is unblocked and the touch is treated as a drag for the rest of
						// its life.
						if(Math.Abs(_startTouch.Value.Position.Y - currentTouch.Position.Y) > ScrollHandleInputTreshold * Singletons.Screen.VirtualSize.Y)
						{
							_scrollHandleInput = true;
							_verticalScroll.UnBlockScroll();
						}
						else
						{
							_verticalScroll.BlockScrollOnce();
						} 
					}
					
					// A press during the auto-scroll drops the animation and hands control to the
					// scroll. Because StartAnimation is only called from LoadContent and from
					// Update while an animation exists, the auto-scroll does not resume on this
					// screen instance.
					if(_creditsAnimation != null && currentTouch.State == TouchLocationState.Pressed &&
						_creditsAnimation != null)
					{
						_creditsAnimation = null;
						_verticalScroll.OnScrollFinished();
					}

					// A release that was not a drag, once no animation is running, toggles the
					// first-release flag.
					if(currentTouch.State == TouchLocationState.Released && _creditsAnimation == null && !_scrollHandleInput)
					{
						if(_firstTouchRelease)
						{
							_firstTouchRelease = false;
						}
						else
						{
							_firstTouchRelease = true;
						}
			
						_startTouch = null;
					}
				}

				// Any release, or a touch gone without one, ends the tracking.
				if(!found || currentTouch.State == TouchLocationState.Released)
					_startTouch = null;
			}

			// This runs after the block and unblock calls above, so those decisions already apply
			// to this frame's scroll input.
			_verticalScroll.HandleInput(InputManager);

			base.HandleInput();
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			if(_creditsAnimation != null)
			{
				// The animation is started on its first Update instead of at load time, so its
				// clock begins with the first frame it is updated.
				if(!_creditsAnimation.Started)
					_creditsAnimation.Start(gameTime);
		
				if(!_creditsAnimation.Done)
					_creditsAnimation.Update(gameTime);
		
				// Checked right after the update so a finished pass is replaced in the same frame.
				// Later passes start at 1.2 times the virtual height, below the bottom edge, so
				// the text re-enters from below; with a height of 800 that is 960.
				if(_creditsAnimation.Done)
				{
					StartAnimation(Singletons.Screen.VirtualSize.Y * 1.2f);
				}
			}

			_verticalScroll.Update(gameTime);

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		/// <summary>
		/// Keeps no state when the screen is tombstoned.
		/// </summary>
		public void Thombstone(IScreenMemento m)
		{
			
		}

		/// <summary>
		/// Returns this same instance unchanged, since nothing was saved.
		/// </summary>
		public CreditsScreen Resurrect(IScreenMemento m)
		{
			return this;
		}
	}
}
