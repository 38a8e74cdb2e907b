/*
 * Drives PlayScreen for one level through real touches fed by GameDriver. It reads the private
 * _ctx and _uiTree by reflection and takes cell points from the grid element's cell bounds, not
 * from fixed coordinates. A run is drawn with Drag, then PickSector taps the action pad, which
 * opens where the run was released. The GameField rule tests need no running game: they build a
 * field from text rows through a binary level image and set cells directly. Board contents are
 * compared as "x,y" strings listed column by column.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Picross.Libwp8.Resources.LevelIO.Readonly;
using Picross.Libwp8.Services;
using Picross.Screens;
using PicrossLib;
using PicrossLib.DataAccess.Database;
using PicrossLib.Selection;
using PicrossLib.UiFramework;
using Xunit;
using static PicrossLib.GameField;

namespace Picross.Tests
{
    /// <summary>
    /// Playing a level (PlayScreen with its board, selection handlers, action pad, cross pointer,
    /// undo and saving), and the hint and solved rules of GameField.
    /// </summary>
    public class PlayTests
    {
        /// <summary>
        /// A 5x5 level without a tutorial.
        /// </summary>
        private const string LevelId = "smile";

        /// <summary>
        /// Fixed points near the bottom of the 480x800 screen: the undo button and the cross button
        /// whose pointer picks cells.
        /// </summary>
        private static readonly Vector2 UndoButton = new Vector2(430, 750);
        private static readonly Vector2 CrossButton = new Vector2(240, 730);

        #region Screen tests

        [Fact]
        public void PaintingARunAndGoingBackSavesTheBoard()
        {
            // A progress file left empty by an interrupted write reads as no progress.
            GameDriver.ClearStorage();
            // An empty states.json must exist before Start(false) reads storage, so the game meets
            // it on its first read.
            System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication().CreateFile("states.json").Dispose();
            using (GameDriver driver = GameDriver.Start(false))
            {
                // Open pushes the PlayScreen straight onto the main menu, skipping pack and level
                // selection.
                PlayScreen screen = Open(driver);
                GameField field = Field(screen);
                PicrossGridElement grid = Grid(screen);
                // The expected hints come from the level image itself, so the grid's hints are
                // checked against GameFieldFactory rather than against stored text.
                GameField expected = new GameFieldFactory(Singletons.LevelsRepository.ById(LevelId).Field).CreateGameField();
                Assert.Equal(expected.RowHints, grid.RowHints);
                Assert.Equal(expected.ColHints, grid.ColHints);

                // A finger gone without a release (the app left mid-touch) lets the next one in.
                driver.Touch(TouchLocationState.Pressed, Cell(grid, 0, 0));
                // That press is never released. The drag below presses again, and Touch gives each
                // press a new id.
                driver.Frames(1);
                // Three move steps take the finger from cell (0, 0) to cell (3, 0). The run is
                // painted only once a pad sector is picked.
                driver.Drag(Cell(grid, 0, 0), Cell(grid, 3, 0), 3);
                PickSector(driver, Cell(grid, 3, 0), new Vector2(-40, 0));

                // Four cells of row 0 are now painted, and both of that row's hints turn Invalid.
                Assert.Equal(new[] { "0,0", "1,0", "2,0", "3,0" }, Painted(field));
                Assert.Equal(new[] { HintState.Invalid, HintState.Invalid }, field.RowHintsState[0]);

                // The point at the top-left corner leads back to the main menu. Leaving there
                // stores the board, the progress state and one undo entry for the single run.
                driver.Tap(new Vector2(33, 33));
                driver.Screen<MainMenuScreen>();
                Assert.Equal(LevelProgress.Started, Singletons.UserProgressRepository.GetById(LevelId).LevelProgress);
                var saved = Singletons.UserGameProgressRepository.GetById(LevelId);
                Assert.Equal(CellState.Painted, saved.State[3, 0]);
                Assert.Single(saved.UndoQueue);
            }
        }

        [Fact]
        public void ARunFollowsTheLongerAxisAndKeepsTheEdgeCellOffTheBoard()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                PlayScreen screen = Open(driver);
                GameField field = Field(screen);
                PicrossGridElement grid = Grid(screen);

                // from, to (the finger's end), the painted run
                var cases = new[]
                {
                    Tuple.Create(Cell(grid, 1, 1), Cell(grid, 4, 2), new[] { "1,1", "2,1", "3,1", "4,1" }),
                    Tuple.Create(Cell(grid, 3, 3), Cell(grid, 2, 0), new[] { "3,0", "3,1", "3,2", "3,3" }),
                    // a tie goes vertical
                    Tuple.Create(Cell(grid, 0, 0), Cell(grid, 2, 2), new[] { "0,0", "0,1", "0,2" }),
                    Tuple.Create(Cell(grid, 2, 4), new Vector2(479, Cell(grid, 2, 4).Y), new[] { "2,4", "3,4", "4,4" }),
                    // a tap is a one-cell run
                    Tuple.Create(Cell(grid, 4, 0), Cell(grid, 4, 0), new[] { "4,0" }),
                };
                foreach (var c in cases)
                {
                    // Every case ends with an undo, so the next case starts from an empty board.
                    driver.Drag(c.Item1, c.Item2, 3);
                    // The pad opens at the finger's end (Item2), even when that lies off the
                    // board.
                    PickSector(driver, c.Item2, new Vector2(-40, 0));
                    Assert.Equal(c.Item3, Painted(field));
                    driver.Tap(UndoButton);
                    Assert.Empty(Painted(field));
                }
            }
        }

        [Fact]
        public void ThePadsSectorsMarkClearAndPaintAndOutsideCancels()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                PlayScreen screen = Open(driver);
                GameField field = Field(screen);
                Vector2 cell = Cell(Grid(screen), 2, 2);

                // sector: from straight up, clockwise to 120 degrees, then to 240, then the rest
                var cases = new[]
                {
                    Tuple.Create(new Vector2(-40, 0), CellState.Painted),
                    Tuple.Create(new Vector2(30, -30), CellState.White),
                    Tuple.Create(new Vector2(0, 40), CellState.None),
                    // up and left: the angle is 0 or less
                    Tuple.Create(new Vector2(-20, -40), CellState.Painted),
                };
                foreach (var c in cases)
                {
                    driver.Tap(cell);
                    // After the first tap the pad is open: CellActionInputHandler is the next
                    // handler.
                    Assert.IsType<CellActionInputHandler>(Context(screen).ButtonsHandler.NextHandler);
                    driver.Tap(cell + c.Item1);
                    Assert.Equal(c.Item2, field.UserField[2, 2]);
                }

                driver.Tap(cell);
                // 120 below the centre is outside the 90-pixel pad. The choice is cancelled, the
                // cell keeps the Painted of the last case, and the start handler returns.
                driver.Tap(cell + new Vector2(0, 120));
                Assert.Equal(CellState.Painted, field.UserField[2, 2]);
                Assert.IsType<CellStartSelectionInputHandler>(Context(screen).ButtonsHandler.NextHandler);
                // Four entries, one for each picked sector, including the one that cleared the
                // cell. The cancel adds none.
                Assert.Equal(cases.Length, Context(screen).UndoQueue.GetMemento().Length);
            }
        }

        [Fact]
        public void UndoRevertsOrCancelsAndComesBackWithTheSavedBoard()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                PlayScreen screen = Open(driver);
                GameField field = Field(screen);
                PicrossGridElement grid = Grid(screen);
                // Three actions are stacked: a run along row 0, white at (4, 0), then a paint at
                // (2, 2).
                driver.Drag(Cell(grid, 0, 0), Cell(grid, 3, 0), 3);
                PickSector(driver, Cell(grid, 3, 0), new Vector2(-40, 0));
                driver.Tap(Cell(grid, 4, 0));
                PickSector(driver, Cell(grid, 4, 0), new Vector2(30, -30));
                driver.Tap(Cell(grid, 2, 2));
                PickSector(driver, Cell(grid, 2, 2), new Vector2(-40, 0));

                // One undo takes back only the last action, the paint at (2, 2).
                driver.Tap(UndoButton);
                Assert.Equal(CellState.None, field.UserField[2, 2]);
                Assert.Equal(CellState.White, field.UserField[4, 0]);

                // during a selection undo only cancels it
                driver.Tap(Cell(grid, 1, 3));
                // This undo only cancels the selection: the handler is back at its start and (4,
                // 0) stays white.
                driver.Tap(UndoButton);
                Assert.IsType<CellStartSelectionInputHandler>(Context(screen).ButtonsHandler.NextHandler);
                Assert.Equal(CellState.White, field.UserField[4, 0]);

                // Going back stores the board and its undo queue. Reopening must restore the
                // cells, the hint states and both remaining undo entries.
                driver.Back();
                driver.Screen<MainMenuScreen>();
                screen = Open(driver);
                field = Field(screen);
                Assert.Equal(new[] { "0,0", "1,0", "2,0", "3,0" }, Painted(field));
                Assert.Equal(CellState.White, field.UserField[4, 0]);
                Assert.Equal(HintState.Invalid, field.RowHintsState[0][0]);
                driver.Tap(UndoButton);
                Assert.Equal(CellState.None, field.UserField[4, 0]);
                driver.Tap(UndoButton);
                Assert.Empty(Painted(field));
                // With the queue empty, a third undo changes nothing.
                driver.Tap(UndoButton);
                Assert.Empty(Painted(field));

                // start over
                driver.Tap(Cell(Grid(screen), 1, 1));
                PickSector(driver, Cell(Grid(screen), 1, 1), new Vector2(-40, 0));
                driver.Back();
                driver.Screen<MainMenuScreen>();
                // Resetting the level drops both the stored board and its undo history, so the
                // reopened level starts empty.
                Singletons.ResetLevel(LevelId);
                screen = Open(driver);
                Assert.Empty(Painted(Field(screen)));
                Assert.Empty(Context(screen).UndoQueue.GetMemento());
            }
        }

        [Fact]
        public void TheCrossPointsAboveTheFingerAndStartsARunWhereItIsReleased()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                PlayScreen screen = Open(driver);
                GameField field = Field(screen);
                PicrossGridElement grid = Grid(screen);
                // Pressing the cross, not a cell, starts the pointer mode.
                TextureUIElement cross = Tree(screen).CrossButton;
                // the pointer looks 80 above the finger (and, right of the board's middle,
                // a little right of it)
                Vector2 finger = Cell(grid, 2, 1) + new Vector2(0, 80);

                driver.Touch(TouchLocationState.Pressed, CrossButton);
                // the finger is held there until the cross has moved
                do
                {
                    // Moves are fed one frame each, and the loop keeps holding the finger until
                    // the cross's move animation ends.
                    driver.Touch(TouchLocationState.Moved, finger);
                }
                while (screen.IsCrossAnimationPlaying);
                Assert.True(cross.Disabled);
                // The cross's centre, its top plus half its height, must be within a pixel of 80
                // above the finger.
                Assert.InRange(screen.CrossCurrentPosition.Y + cross.GetDrawingRect().Height / 2f, finger.Y - 81, finger.Y - 79);
                driver.Touch(TouchLocationState.Released, finger);
                // Releasing the finger starts a selection at the pointed cell, (2, 1).
                Assert.IsType<CellSelectionInProcessInputHandler>(Context(screen).ButtonsHandler.NextHandler);

                // left alone for 0.7 s, the pad opens by itself
                for (int i = 0; i < 4; i++)
                {
                    // Four 250 ms sleeps give about 1 s of real time, past the 0.7 s delay, while
                    // only four frames are stepped.
                    Thread.Sleep(250);
                    driver.Frames(1);
                }
                Assert.IsType<CellActionInputHandler>(Context(screen).ButtonsHandler.NextHandler);
                // The pad is centred where the finger was released, so 40 to its left picks the
                // paint sector.
                driver.Tap(finger + new Vector2(-40, 0));
                Assert.Equal(new[] { "2,1" }, Painted(field));
                // The next drag needs the cross enabled again and back in place.
                driver.Until(() => !cross.Disabled && !screen.IsCrossAnimationPlaying);

                // or the finger drags on from the picked cell
                driver.Drag(CrossButton, finger, 3);
                // The second drag carries on from the picked cell down to (2, 3), pointing 80
                // above the finger, so the run covers (2, 1) to (2, 3).
                driver.Drag(finger, Cell(grid, 2, 3) + new Vector2(0, 80), 3);
                PickSector(driver, Cell(grid, 2, 3) + new Vector2(0, 80), new Vector2(-40, 0));
                Assert.Equal(new[] { "2,1", "2,2", "2,3" }, Painted(field));
            }
        }

        [Fact]
        public void PaintingTheLastRightCellSolvesAndSavesTheLevel()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                PlayScreen screen = Open(driver);
                GameField field = Field(screen);
                PicrossGridElement grid = Grid(screen);
                GameLevelImage image = Singletons.LevelsRepository.ById(LevelId).Field;
                // Filled cells are painted one by one, in column order, through taps and the pad.
                // Solved must stay false until the last one.
                foreach (Point p in Cells(image.SizeX, image.SizeY).Where(p => image.Image[p.X, p.Y].IsFilled))
                {
                    Assert.False(field.Solved);
                    driver.Tap(Cell(grid, p.X, p.Y));
                    PickSector(driver, Cell(grid, p.X, p.Y), new Vector2(-40, 0));
                }

                Assert.True(field.Solved);
                Assert.Equal(LevelProgress.Solved, Singletons.UserProgressRepository.GetById(LevelId).LevelProgress);
                // Once solved, a tap on the board no longer paints: the unfilled cell (0, 0) stays
                // None before the solved screen comes up.
                driver.Tap(Cell(grid, 0, 0));
                Assert.Equal(CellState.None, field.UserField[0, 0]);
                driver.Screen<LevelSolvedScreen>();
            }
        }

        #endregion

        #region GameField rules

        [Fact]
        public void SolvedMeansExactlyTheFilledCellsArePainted()
        {
            // P is filled and W is empty; the picture has 3 columns and 2 rows.
            string[] picture = { "PPW", "WPW" };
            GameField field = Field(picture);
            Assert.False(field.Solved);

            // Each SetRows call rewrites every cell it names. Marked (M) and unknown (?) sit only
            // on empty cells, so the painted set equals the filled set.
            SetRows(field, "PPW", "MP?");
            Assert.True(field.Solved);
            // One extra painted cell, (2, 0), breaks the match.
            SetRows(field, "PPP", "WP?");
            Assert.False(field.Solved);
            // A filled cell, (1, 1), left white breaks the match.
            SetRows(field, "PPW", "WW?");
            Assert.False(field.Solved);
        }

        /// <summary>
        /// The whole verifier: P painted, W marked empty, ? unknown; per hint V valid, X invalid,
        /// _ unknown.
        /// </summary>
        [Fact]
        public void HintsTurnRightWrongOrStayPlainAsTheVerifierRules()
        {
            // row hints [2,1], [1,2], [3], [1,1], [0]
            GameField field = Field(new[] { "PPWPW", "WPWPP", "PPPWW", "PWPWW", "WWWWW" });

            // Example: row 3 "PPP??" with hint [1,1] has 3 painted cells, more than the hints' sum
            // of 2, so both hints turn X.
            SetRows(field, "PPW??", "??WPP", "PP???", "PPP??", "WWWWW");
            // walk from the left / from the right / an unknown stops it / the sum / [0] on an empty line
            Assert.Equal(new[] { "V_", "_V", "_", "XX", "V" }, RowStates(field));
            // column hints [1,2], [3], [2], [2], [1] on columns P?PPW, P?PPW, WW?PW, ?P??W, ?P??W
            Assert.Equal(new[] { "VV", "_", "_", "_", "V" }, ColStates(field));

            // Example: row 1 "PWPWP" with hint [1,2] reads runs 1, 1, 1: the first matches (V) and
            // the second fails (X).
            SetRows(field, "PPWP?", "PWPWP", "PPW??", "PWP?P", "WPWWW");
            // unknowns as white complete a line / a run that fails / the first failure / the sum
            // wins over a match / a run against [0]
            Assert.Equal(new[] { "VV", "VX", "X", "XX", "X" }, RowStates(field));

            // Example: row 0 "PPWWW" with hint [2,1] ends after the run of 2, leaving the 1 unmet,
            // so V then X.
            SetRows(field, "PPWWW", "?????", "PPMPW", "?????", "?????");
            // the line ends with a hint left / nothing known / marked counts as unknown / nothing
            // known / [0] met by the white-only reading
            Assert.Equal(new[] { "VX", "__", "_", "__", "V" }, RowStates(field));
        }

        #endregion

        #region Helpers

        private static PlayScreen Open(GameDriver driver)
        {
            driver.Screen<MainMenuScreen>();
            // The screen is pushed by hand. Screen<PlayScreen> then waits until it is on top and
            // its transition has finished.
            driver.ScreenManager.AddScreen(new PlayScreen(LevelId));
            return driver.Screen<PlayScreen>();
        }

        private static T Private<T>(PlayScreen screen, string name)
        {
            // Reads a private instance field by name. The cast fails if the field's type changes.
            return (T)typeof(PlayScreen).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
        }

        private static GameContext Context(PlayScreen screen)
        {
            return Private<GameContext>(screen, "_ctx");
        }

        private static UiTree Tree(PlayScreen screen)
        {
            return Private<UiTree>(screen, "_uiTree");
        }

        private static GameField Field(PlayScreen screen)
        {
            return Context(screen).GameField;
        }

        private static PicrossGridElement Grid(PlayScreen screen)
        {
            return Tree(screen).RootVisual.PicrossGridElement;
        }

        private static Vector2 Cell(PicrossGridElement grid, int x, int y)
        {
            // The centre of the cell's bounds, turned into a touch point.
            Point c = grid.GetCellBounds(x, y).Center;
            return new Vector2(c.X, c.Y);
        }

        /// <summary>
        /// Releases over the pad at an offset from its centre: the pad opens where the run was
        /// released, kept 90 (its radius) inside the screen.
        /// </summary>
        private static void PickSector(GameDriver driver, Vector2 released, Vector2 offset)
        {
            // Example: a release at (479, 300) opens the pad centred at (390, 300).
            var centre = Vector2.Clamp(released, new Vector2(90), new Vector2(480 - 90, 800 - 90));
            driver.Tap(centre + offset);
        }

        private static Point[] Cells(int sizeX, int sizeY)
        {
            // Index i maps to column i / sizeY and row i % sizeY, so cells come column by column.
            // For 5x5, i = 7 gives (1, 2).
            return Enumerable.Range(0, sizeX * sizeY).Select(i => new Point(i / sizeY, i % sizeY)).ToArray();
        }

        /// <summary>
        /// The painted cells as "x,y", column by column.
        /// </summary>
        private static string[] Painted(GameField field)
        {
            return Cells(field.Field.SizeX, field.Field.SizeY)
                .Where(p => field.UserField[p.X, p.Y] == CellState.Painted)
                .Select(p => p.X + "," + p.Y).ToArray();
        }

        /// <summary>
        /// A field built by GameFieldFactory from a level image whose rows are given as text (P
        /// filled).
        /// </summary>
        private static GameField Field(string[] rows)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // Width is the first row's length and height the number of rows, so all rows must be
            // as long as the first.
            writer.Write(rows[0].Length);
            writer.Write(rows.Length);
            // Cells are written column by column, each as a filled flag followed by three bytes,
            // the layout GameLevelImage.Read takes in.
            for (int x = 0; x < rows[0].Length; x++)
            {
                for (int y = 0; y < rows.Length; y++)
                {
                    writer.Write(rows[y][x] == 'P');
                    writer.Write(new byte[] { 10, 20, 30 });
                }
            }
            // The stream is rewound so the reader starts at the width.
            stream.Position = 0;
            return new GameFieldFactory(GameLevelImage.Read(new BinaryReader(stream))).CreateGameField();
        }

        private static void SetRows(GameField field, params string[] rows)
        {
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < rows[y].Length; x++)
                {
                    // Any character other than P, W or M, such as '?', becomes None.
                    var state = rows[y][x] == 'P' ? CellState.Painted
                        : rows[y][x] == 'W' ? CellState.White
                        : rows[y][x] == 'M' ? CellState.Marked : CellState.None;
                    // Each cell is set on its own as a 1x1 rectangle at (x, y), so the hint states
                    // are recomputed through the field's own method.
                    field.SetCellStateRect(state, new Rectangle(x, y, 1, 1));
                }
            }
        }

        private static string[] RowStates(GameField field)
        {
            return field.RowHintsState.Select(ToText).ToArray();
        }

        private static string[] ColStates(GameField field)
        {
            return field.ColHintsState.Select(ToText).ToArray();
        }

        private static string ToText(HintState[] states)
        {
            // Valid becomes V, Invalid becomes X, and any other state becomes '_', one character
            // per hint.
            return new string(states.Select(s => s == HintState.Valid ? 'V' : s == HintState.Invalid ? 'X' : '_').ToArray());
        }

        #endregion
    }
}
