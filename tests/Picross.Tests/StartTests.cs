/*
 * Checks the first steps after start: the main menu appears, and tapping the centre of its play
 * button, located from the menu's 480 by 800 layout, opens pack selection.
 */
using Microsoft.Xna.Framework;
using Picross.Screens;
using Picross.Screens.ScreenMaps;
using Xunit;

namespace Picross.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheMainMenuOpensAndPlayLeadsToThePacks()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                driver.Screen<MainMenuScreen>();
                var map = new MainMenuScreenMap(new Vector2(480, 800)).Build();

                driver.Tap(map["btn_play"].Position + map["btn_play"].Size / 2);

                driver.Screen<PackSelectionScreen>();
            }
        }
    }
}
