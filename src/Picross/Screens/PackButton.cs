/*
 * A pack selection button that draws two centred text lines and can play an opening animation. In
 * the animation the closed pack shakes, lifts, is swapped for the opened pack, and falls back,
 * while a background image fades out. OpeningAnimationStart fills an AnimationQueue that Update
 * advances every frame. After a delay it also creates a fade animation, which Update starts on the
 * next frame and drops when done. Init must run after the fonts and text lines are set, because it
 * measures them.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Picross.Screens.ScreenMaps;
using Picross.Libwp8.Services;
using MonoGameWidgets.Widgets;
using MonoGameWidgets.Widgets.Common;

namespace Picross.Screens
{
    public class PackButton : TextureButton
    {
        /// <summary>
        /// Textures and placements for the opening animation. The two origins are filled in by
        /// OpeningAnimationStart.
        /// </summary>
        public class OpeningAnimationTextures
        {
            public TextureInfo ClosedPackBackground;
            public TextureInfo ClosedPackTexture;
            public Vector2 ClosedPackOrigin;

            public TextureInfo OpenedPackTexture;
            public Vector2 OpenedPackOrigin;
        }

        /// <summary>
        /// Maximum shake rotation in radians, set to 7 degrees when the animation starts.
        /// </summary>
        private float _shakeMaxAngle;

        private AnimationQueue _animationQueue = new AnimationQueue();

        private float _rotation;

        public string TextLine1 { get; set; }
        public string TextLine2 { get; set; }

        public SpriteFont Font1 { get; set; }
        public SpriteFont Font2 { get; set; }

        private readonly ElementPlacementInfo _textPosition;
        private readonly SpriteBatch _sb;
        private Vector2 _line1Offset;
        private Vector2 _line2Offset;

        private readonly OpeningAnimationTextures _openingAnimationTextures;

        /// <summary>
        /// True until the queued action flips it, between the shake-out and fall steps.
        /// </summary>
        private bool _showClosed = true;
        private IAnimation _opacityAnimation;
        /// <summary>
        /// Multiplies the background colour: 1 is opaque, and the fade drives it to 0.
        /// </summary>
        private float _colorOpacity = 1f;

        /// <summary>
        /// Lift distance in virtual pixels, a tenth of the virtual screen width.
        /// </summary>
        private float _animationValue;
        /// <summary>
        /// Once set it is never cleared, so Draw uses the animation textures from then on instead
        /// of the base texture.
        /// </summary>
        private bool _animationIsPlaying;

        private Vector2 _center;

        /// <summary>
        /// Centre of the placement rectangle. Textures are drawn rotated about their own centre, so
        /// they are positioned by this centre rather than the top-left corner.
        /// </summary>
        private Vector2 _closedPackOriginPosition;
        private Vector2 _openedPackOriginPosition;

        private Vector2 _animationOffset = Vector2.Zero;

        public PackButton(Texture2D texture, Texture2D backlight, ElementPlacementInfo imagePosition, ElementPlacementInfo textPosition, SpriteBatch sb, OpeningAnimationTextures openingAnimationTextures = null)
            : base(texture, backlight, imagePosition.Position, imagePosition.Size, sb, false, true)
        {
            _textPosition = textPosition;
            _sb = sb;
            TextLine1 = string.Empty;
            TextLine2 = string.Empty;
            // Only this constructor takes animation textures. Passing null leaves the button
            // without an opening animation.
            if (openingAnimationTextures != null)
                _openingAnimationTextures = openingAnimationTextures;
        }

        public PackButton(Texture2D texture, Texture2D backlight, ElementPlacementInfo imagePosition, ElementPlacementInfo textPosition, SpriteBatch sb)
            : base(texture, backlight, imagePosition.Position, imagePosition.Size, sb, false, true)
        {
            _textPosition = textPosition;
            _sb = sb;
            TextLine1 = string.Empty;
            TextLine2 = string.Empty;
            // The delay before a press shows as highlighted is set only in this constructor.
            HighlitingDelay = 150;
        }

        public void Init()
        {
            var textCenter = _textPosition.Position;

            _line1Offset = Vector2.Zero;
            _line2Offset = Vector2.Zero;

            var line1Length = Font1.MeasureString(TextLine1);
            var line2Length = Font2.MeasureString(TextLine2);

            _line1Offset = -line1Length / 2 + textCenter;
            _line2Offset = -line2Length / 2 + textCenter + new Vector2(0, line1Length.Y);
        }

        public async Task OpeningAnimationStart()
        {
            _shakeMaxAngle = MathHelper.ToRadians(7f);

            _animationValue = Singletons.Screen.VirtualSize.X * 0.1f;
            _center = Singletons.Screen.VirtualSize / 2;

            _openedPackOriginPosition = _openingAnimationTextures.OpenedPackTexture.Position +
                                        _openingAnimationTextures.OpenedPackTexture.Size / 2;
            _closedPackOriginPosition = _openingAnimationTextures.ClosedPackTexture.Position +
                                        _openingAnimationTextures.ClosedPackTexture.Size / 2;

            // Origins are in texture pixels (half the texture size), so rotation turns the pack
            // about its middle.
            _openingAnimationTextures.OpenedPackOrigin =
                _openingAnimationTextures.OpenedPackTexture.Texture.Size() / 2;
            _openingAnimationTextures.ClosedPackOrigin =
                _openingAnimationTextures.ClosedPackTexture.Texture.Size() / 2;

            const int waitTimeInMiliseconds = 300;
            // Each Value step feeds t from 0 to 1 over 300 ms into its callback, and the queue
            // runs the steps in order.
            _animationQueue.Enqueue(Animation.Value(0, 1, TimeSpan.FromMilliseconds(waitTimeInMiliseconds), AnimationShakeIn));
            _animationQueue.Enqueue(Animation.Value(0, 1, TimeSpan.FromMilliseconds(waitTimeInMiliseconds), AnimationShakeOut));
            // The swap is instant and happens at the top of the lift, where shake-out left the
            // offset at -_animationValue.
            _animationQueue.Enqueue(Animation.Action(() => _showClosed = false));
            _animationQueue.Enqueue(Animation.Value(0, 1, TimeSpan.FromMilliseconds(waitTimeInMiliseconds), AnimationFall));

            _animationIsPlaying = true;

            // The fade begins about 300 ms in, during shake-out, and its 600 ms run ends with the
            // fall. The method returns after about 900 ms, the same as the three queued steps.
            await Task.Delay(waitTimeInMiliseconds);

            _opacityAnimation =
                new LinearAnimation(1, 0, TimeSpan.FromMilliseconds(waitTimeInMiliseconds * 2),
                    x => _colorOpacity = x);

            await Task.Delay(waitTimeInMiliseconds * 2);
        }

        private void AnimationFall(float t)
        {
            // Drops from the raised height back to zero. On a 480-wide virtual screen, the pack
            // starts 48 pixels up.
            _animationOffset = new Vector2(0, MathHelper.Lerp(-_animationValue, 0, t));
        }

        private void AnimationShakeOut(float t)
        {
            // Rotation eases elastically while the pack is lifted linearly from 0 to
            // -_animationValue.
            _rotation = (float)AnimationFunctions.ElasticEaseOut(t, _shakeMaxAngle, -_shakeMaxAngle, 1, _shakeMaxAngle, 0.125, 10);
            _animationOffset = new Vector2(0, MathHelper.Lerp(0, -_animationValue, t));
        }

        private void AnimationShakeIn(float t)
        {
            // Shake-in only rotates; the offset stays where it was, so the pack does not move yet.
            _rotation = (float)AnimationFunctions.ElasticEaseIn(t, 0, _shakeMaxAngle, 1, _shakeMaxAngle, 1d / 3);
        }

        public override void Draw(GameTime gameTime)
        {
            // The background is drawn whenever animation textures exist, even before the animation
            // starts, faded by _colorOpacity.
            if (_openingAnimationTextures != null)
            {
                var pos = new ElementPlacementInfo(_openingAnimationTextures.ClosedPackBackground.Size,
                    _openingAnimationTextures.ClosedPackBackground.Position + Offset);

                _sb.Draw(_openingAnimationTextures.ClosedPackBackground.Texture, pos, Color.White * _colorOpacity);
            }

            if (_openingAnimationTextures == null || !_animationIsPlaying)
                base.Draw(gameTime);
            else
            {
                if (_showClosed)
                {
                    var closedPos = new ElementPlacementInfo(_openingAnimationTextures.ClosedPackTexture.Size,
                        _closedPackOriginPosition + _animationOffset + Offset);

                    // Passing the rotation and origin makes the pack spin about its centre at the
                    // lifted position.
                    _sb.Draw(_openingAnimationTextures.ClosedPackTexture.Texture, closedPos, Color.White, _rotation,
                        _openingAnimationTextures.ClosedPackOrigin);
                }
                else
                {
                    var openedPack = new ElementPlacementInfo(_openingAnimationTextures.OpenedPackTexture.Size,
                        _openedPackOriginPosition + _animationOffset + Offset);

                    _sb.Draw(_openingAnimationTextures.OpenedPackTexture.Texture, openedPack, Color.White, _rotation,
                        _openingAnimationTextures.OpenedPackOrigin);
                }
            }

            // Both text lines are drawn in every state, on top of the pack.
            _sb.DrawStringScaled(Font1, TextLine1, _line1Offset + Offset, Singletons.Design.FontPrimary);
            _sb.DrawStringScaled(Font2, TextLine2, _line2Offset + Offset, Singletons.Design.FontPrimary);
        }

        public override void Update(GameTime gameTime)
        {
            // The queue is empty until OpeningAnimationStart runs, so it is advanced every frame
            // without a check.
            _animationQueue.Update(gameTime);

            if (_opacityAnimation != null)
            {
                // The fade is created without a GameTime, so it is started here on the first
                // Update after it appears.
                if (!_opacityAnimation.Started)
                    _opacityAnimation.Start(gameTime);

                if (!_opacityAnimation.Done)
                    _opacityAnimation.Update(gameTime);

                // Clearing the field makes the fade run once; _colorOpacity keeps its final value.
                if (_opacityAnimation.Done)
                    _opacityAnimation = null;
            }

            base.Update(gameTime);
        }
    }
}
