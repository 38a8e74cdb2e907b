/*
 * Screen that passes Update, Draw and HandleInput to each widget in Components, in list order,
 * before running the base GameScreen behavior for the same call. Input comes from the
 * ScreenManager's shared InputManager, so ScreenManager has to be set before HandleInput runs.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MonoGameWidgets.Widgets.Common;

namespace Picross.Screens
{
    public class UiGameScreen : GameScreen
    {
        protected readonly List<IWidget> Components = new List<IWidget>();

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            foreach (var c in Components)
            {
                c.Update(gameTime);
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (var c in Components)
            {
                c.Draw(gameTime);
            }

            base.Draw(gameTime);
        }

        public override void HandleInput()
        {
            foreach (var c in Components)
            {
                c.HandleInput(ScreenManager.InputManager);
            }

            base.HandleInput();
        }
    }
}
