/*
 * Builds named placements (size and top-left position) for screen elements by scaling layouts
 * written for a virtual resolution to the real viewport. A subclass adds its elements in an Init
 * method; Build picks the default or 16:9 layout, publishes the vertical scale ratio to both
 * screen singletons, and returns the finished map. ElementPlacementInfo holds one result.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Picross.Libwp8.Services;

namespace Picross.Screens.ScreenMaps
    {
    public abstract class ScreenMapBase
        {
        private Vector2 _baseResolution;
        private Vector2 _realResolution;

        private readonly Dictionary<string, ElementPlacementInfo> _elementsMap =
            new Dictionary<string, ElementPlacementInfo>();

        private readonly Vector2 _scale;
        protected readonly float _yScale;

        /// <summary>
        /// With a virtual 480x800 and a real 480x854, _scale is (1, 1.0675) and _yScale about
        /// 0.937.
        /// </summary>
        public ScreenMapBase(Vector2 realResolution)
            {
            _realResolution = realResolution;
            // Must run before _scale is computed, which divides by the base resolution.
            BaseResolution(
                (int) Singletons.Screen.VirtualSize.X,
                (int) Singletons.Screen.VirtualSize.Y);

            _scale = new Vector2(realResolution.X / _baseResolution.X, realResolution.Y / _baseResolution.Y);
            _yScale = _scale.X / _scale.Y;
            }


        #region Base resolutions

        public virtual void InitDefaultWXGA()
            {
            Element("icon_back", Sz(66, 66, ScaleMode.Square).IgnoreSize().Top().Left().Adjust(0, 0)); // #7592E6

            Element("loadong_circle", Sz(146, 145, ScaleMode.Square).Center());
            }
        #endregion
        
        #region Resolution examples

        public virtual void InitRa169Example()
            {
            Element("icon_back", Sz(66, 66, ScaleMode.Square).IgnoreSize().Top().Left().Adjust(0, 0)); // #7592E6

            Element("loadong_circle", Sz(146, 145, ScaleMode.Square).Center());
            }
        #endregion
        

        #region Internal utils
        /// <summary>
        /// Only Square mode passes _yScale, letting the builder keep those elements' proportions on
        /// screens of other aspect.
        /// </summary>
        protected PositionBuilder Sz(int x, int y, ScaleMode scaleMode)
            {
        return new PositionBuilder(_baseResolution, _realResolution, new Vector2(x, y), scaleMode, _yScale);
        }

        protected PositionBuilder Sz(int x, int y)
            {
        return new PositionBuilder(_baseResolution, _realResolution, new Vector2(x, y));
        }

        protected void Element(string name, PositionBuilder b)
            {
        // The indexer overwrites, so a subclass reusing a name after calling the base Init
        // replaces the earlier placement.
        _elementsMap[name] = new ElementPlacementInfo(b.ElementSize, b.Position);
        }

        protected void BaseResolution(int width, int height)
            {
        _baseResolution = new Vector2(width, height);
        }
        #endregion

        public ScreenMap Build()
            {
        // The 16:9 layout is used only when alternative maps are enabled and the current ratio is
        // 16:9; every other case falls back to the default.
        if (!Singletons.Screen.AlternativeScreenMaps)
            {
            InitDefaultWXGA();
            }
        else if (Singletons.Screen.IsCurrentRatio[Picross.Libwp8.Resources.Screen.AvailableRatioAspects.RA_16_9])
            {
            InitRa169Example();
            }
        else
            {
            InitDefaultWXGA();
            }

        // Sets process-wide scale values on every Build, so the last map built decides them.
        Singletons.Screen.ScaleY = MonoGameWidgets.Singletons.ScreenScaleY = _yScale;

        return new ScreenMap(_elementsMap, _baseResolution);
        }
        }

    #region Screen map builder
    internal class AboutUsScreenMap : ScreenMapBase
        {
        public AboutUsScreenMap(Vector2 realResolution) : base(realResolution)
            {
            }

        public override void InitDefaultWXGA()
            {
            // Calls the base first to inherit the shared back icon and loading circle.
            base.InitDefaultWXGA();
            Element("bg", Sz(480, 800, ScaleMode.Stretch));
            Element("bg1", Sz(480, 220, ScaleMode.Stretch).Left().Top().Adjust(0, 180));
            Element("bg2", Sz(480, 220, ScaleMode.Stretch).Left().Top().Adjust(0, 400));

            Element("icon_like", Sz(80, 117, ScaleMode.Square).IgnoreSize().Center().Right().Adjust(0, -120));
            Element("icon_feedback", Sz(80, 117, ScaleMode.Square).IgnoreSize().Center().Right().Adjust(0, 80));

            // A zero size is used for text anchors, where only the position matters.
            Element("text0", Sz(0, 0).Center().Top().Adjust(0, 70));
            Element("text1", Sz(0, 0).Top().Left().Adjust(10, 215));
            Element("text2", Sz(0, 0).Top().Left().Adjust(10, 415));
            Element("text3", Sz(0, 0).Bottom().Left().Adjust(10, -95));
            Element("text4", Sz(0, 0).Bottom().Right().Adjust(-210, -52));
            }
        }
    #endregion

    public struct ElementPlacementInfo
        {
        public Vector2 Size;
        public Vector2 Position;

        public ElementPlacementInfo(Vector2 size, Vector2 position)
            {
            Size = size;
            Position = position;
            }

        /// <summary>
        /// Fractions are truncated: position (10.6, 20.9) with size (99.5, 40.2) gives (10, 20, 99,
        /// 40).
        /// </summary>
        public Rectangle ToRectangle()
            {
        return new Rectangle(
            (int) Position.X, (int) Position.Y,
            (int) Size.X, (int) Size.Y);
        }
        }
    }
