/*
 * Keeps track of the open screens: a general list in the order they were added, plus typed
 * references to every open play screen and to one level-selection and one pack-selection screen,
 * where a later one replaces an earlier one. Add registers a screen in both places, while
 * RemoveFromList unregisters it from both. ExitScreen drops the screen from the general list only
 * and asks the matching typed screen to exit. Last returns whichever screen in the general list
 * was added most recently.
 */
using System.Collections.Generic;
using Picross.Screens;

namespace Picross.Libwp8.Services
{
    public class OpenedScreens
    {
        List<GameScreen> _openedScreens = new List<GameScreen>();

        public List<PlayScreen> PlayScreen = new List<PlayScreen>();//список открытых экранов PlayScreen

        /// <summary>
        /// Index into PlayScreen that ExitScreen uses, so it must point inside that list whenever a
        /// play screen is exited.
        /// </summary>
        public int firstOpenedPlayScreen;//номер экрана, который отображается первым

        public LevelSelectionScreen LevelSelectionScreeen;

        public PackSelectionScreen PackSelectionScreen;

        public void Add(GameScreen screen)
        {
            _openedScreens.Add(screen);
            if (screen is PlayScreen)
                PlayScreen.Add(screen as PlayScreen);
            else if (screen is LevelSelectionScreen)
                LevelSelectionScreeen = screen as LevelSelectionScreen;
            else if (screen is PackSelectionScreen)
                PackSelectionScreen = screen as PackSelectionScreen;
        }

        /// <summary>
        /// The play screen that is told to exit is the one at firstOpenedPlayScreen, not
        /// necessarily the one passed in. The typed references are left set here and are cleared
        /// only by RemoveFromList.
        /// </summary>
        public void ExitScreen(GameScreen screen, bool skipAnimation = false)
        {
            if (_openedScreens.Contains(screen))
                _openedScreens.Remove(screen);
            if (screen is PlayScreen && PlayScreen != null)
                PlayScreen[firstOpenedPlayScreen].ExitScreen(false, skipAnimation);
            else if (screen is LevelSelectionScreen && LevelSelectionScreeen != null)
                LevelSelectionScreeen.ExitScreen(false, false);
            else if (screen is PackSelectionScreen && PackSelectionScreen != null)
                PackSelectionScreen.ExitScreen(false, false);
        }

        /// <summary>
        /// Clears the references without asking the screen to exit; removing a play screen that is
        /// not in the list does nothing.
        /// </summary>
        public void RemoveFromList(GameScreen screen)
        {
            if (_openedScreens.Contains(screen))
                _openedScreens.Remove(screen);
            if (screen is PlayScreen)
            {
                var playScreen = screen as PlayScreen;
                if (PlayScreen.Contains(playScreen))
                {
                    PlayScreen.Remove(playScreen);
                }
            }
            else if (screen is LevelSelectionScreen)
            {
                LevelSelectionScreeen = null;

            }
            else if (screen is PackSelectionScreen)
            {
                PackSelectionScreen = null;
            }
        }

        /// <summary>
        /// Returns null when no screens are registered.
        /// </summary>
        public GameScreen Last()
        {
            if (_openedScreens.Count > 0)
                return _openedScreens[_openedScreens.Count - 1];
               
            return null;
        }
    }
}
