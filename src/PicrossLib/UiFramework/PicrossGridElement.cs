using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Picross.Libwp8.Resources;
using Picross.Libwp8.Services;
using static PicrossLib.GameField;

namespace PicrossLib.UiFramework
{
    /// <summary>
    /// The board: column hints stacked above each column, row hints in a row left of each row, and
    /// square cells in the rest of its rectangle, with thin separators between cells and thick ones
    /// every fifth line. Cells are indexed [column, row], as GameField.UserField is.
    /// </summary>
    public class PicrossGridElement
    {
        #region Private members

        /// <summary>
        /// Blinking hints switch between highlighted and plain this often while the hint
        /// animation runs.
        /// </summary>
        private const int HintBlinkMilliseconds = 400;
        /// <summary>
        /// Room around a two-digit hint inside its slot.
        /// </summary>
        private const int HintPadding = 4;

        private readonly GameResources _resources;
        private readonly Vector2 _size;
        private readonly Vector2 _position;
        private readonly int _rows;
        private readonly int _columns;

        private readonly CellState[,] _cells;
        private readonly Color[,] _tints;
        private readonly bool[,] _animated;
        private readonly int[,] _frames;
        private Rectangle? _selection;

        private HintState[][] _colHintsStates;
        private HintState[][] _rowHintsStates;
        private bool _hintAnimation;
        private TimeSpan _hintAnimationTime;

        private SpriteFont _hintFont;
        /// <summary>
        /// Size of one hint number's slot: column hints stack by its height, row hints by its
        /// width.
        /// </summary>
        private Vector2 _hintSlot;
        /// <summary>
        /// Top-left corner of cell (0, 0).
        /// </summary>
        private Point _cellsOrigin;
        private int _cellSize;

        #endregion

        #region Public properties

        public int[][] ColHints { get; private set; }

        public int[][] RowHints { get; private set; }

        #endregion

        #region Public interface

        public PicrossGridElement(GameResources resources, Vector2 size, Vector2 position, int rows, int columns)
        {
            _resources = resources;
            _size = size;
            _position = position;
            _rows = rows;
            _columns = columns;
            _cells = new CellState[columns, rows];
            _tints = new Color[columns, rows];
            _tints.Fill2D(new Rectangle(0, 0, columns, rows), Singletons.Design.CellPainted);
            _animated = new bool[columns, rows];
            _frames = new int[columns, rows];
            SetColHints(Enumerable.Range(0, columns).Select(q => new int[0]).ToArray());
            SetRowHints(Enumerable.Range(0, rows).Select(q => new int[0]).ToArray());
            UpdateLayout();
        }

        /// <summary>
        /// Every hint starts Unknown; UpdateLayout makes room for the new hints.
        /// </summary>
        public void SetColHints(int[][] hints)
        {
            ColHints = hints;
            _colHintsStates = hints.Select(q => new HintState[q.Length]).ToArray();
        }

        public void SetRowHints(int[][] hints)
        {
            RowHints = hints;
            _rowHintsStates = hints.Select(q => new HintState[q.Length]).ToArray();
        }

        /// <summary>
        /// One array per line; the states are read at each Draw, so the caller may keep changing
        /// them.
        /// </summary>
        public void SetColHintsStates(HintState[][] states)
        {
            _colHintsStates = states;
        }

        public void SetRowHintsStates(HintState[][] states)
        {
            _rowHintsStates = states;
        }

        /// <summary>
        /// hint.X is the row or column, hint.Y the number's index in it.
        /// </summary>
        public void SetHintState(HintState state, bool isRow, Point hint)
        {
            (isRow ? _rowHintsStates : _colHintsStates)[hint.X][hint.Y] = state;
        }

        public void StartHintAnimation()
        {
            _hintAnimation = true;
            _hintAnimationTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Blinking hints stay highlighted, without blinking, until their state changes.
        /// </summary>
        public void StopHintAnimation()
        {
            _hintAnimation = false;
        }

        /// <summary>
        /// Picks the largest hint font whose slot fits into a cell, then the cell size, and
        /// centres hints and cells together in the rectangle.
        /// </summary>
        public void UpdateLayout()
        {
            var colHintsCount = ColHints.Select(q => q.Length).DefaultIfEmpty(0).Max();
            var rowHintsCount = RowHints.Select(q => q.Length).DefaultIfEmpty(0).Max();
            foreach (var font in new[] { _resources.HintFont24, _resources.HintFontMedium, _resources.HintFontSmall })
            {
                _hintFont = font;
                _hintSlot = font.MeasureString("00") + new Vector2(HintPadding);
                _cellSize = (int)Math.Min((_size.X - rowHintsCount * _hintSlot.X) / _columns,
                                          (_size.Y - colHintsCount * _hintSlot.Y) / _rows);
                if (_cellSize >= Math.Max(_hintSlot.X, _hintSlot.Y))
                    break;
            }
            var hintsSize = new Vector2(rowHintsCount * _hintSlot.X, colHintsCount * _hintSlot.Y);
            var origin = _position + (_size - hintsSize - new Vector2(_columns, _rows) * _cellSize) / 2 + hintsSize;
            _cellsOrigin = new Point((int)origin.X, (int)origin.Y);
        }

        /// <summary>
        /// Works outside the board too, so a point can be placed relative to any cell.
        /// </summary>
        public Rectangle GetCellBounds(int x, int y)
        {
            return new Rectangle(_cellsOrigin.X + x * _cellSize, _cellsOrigin.Y + y * _cellSize, _cellSize, _cellSize);
        }

        /// <summary>
        /// The cell under a point. Outside the cells: null when acceptNull, otherwise the nearest
        /// cell, so a drag that leaves the board keeps its edge cell.
        /// </summary>
        public BoardCellUiElement FindTouchedCell(Vector2 position, bool acceptNull)
        {
            var x = (int)Math.Floor((position.X - _cellsOrigin.X) / _cellSize);
            var y = (int)Math.Floor((position.Y - _cellsOrigin.Y) / _cellSize);
            if (x < 0 || y < 0 || x >= _columns || y >= _rows)
            {
                if (acceptNull)
                    return null;
                x = MathHelper.Clamp(x, 0, _columns - 1);
                y = MathHelper.Clamp(y, 0, _rows - 1);
            }
            return new BoardCellUiElement { BoardPosition = new Point(x, y) };
        }

        public void SetCellState(CellState state)
        {
            _cells.Fill2D(new Rectangle(0, 0, _columns, _rows), state);
        }

        public void SetCellState(int x, int y, CellState state)
        {
            _cells[x, y] = state;
        }

        /// <summary>
        /// Colour of the cell's painted sprite.
        /// </summary>
        public void SetTintColor(int x, int y, Color color)
        {
            _tints[x, y] = color;
        }

        /// <summary>
        /// While in process, the cells show their painting frame instead of their state.
        /// </summary>
        public void SetSpriteAnimationInProcess(Rectangle rect, bool inProcess)
        {
            _animated.Fill2D(rect, inProcess);
        }

        public void SetSpriteFrameNo(Rectangle rect, int frameNo)
        {
            _frames.Fill2D(rect, frameNo);
        }

        /// <summary>
        /// Rectangle in cells.
        /// </summary>
        public void SetSelectionRect(Rectangle rect)
        {
            _selection = rect;
        }

        public void ResetSelection()
        {
            _selection = null;
        }

        public void Update(GameTime gameTime)
        {
            if (_hintAnimation)
                _hintAnimationTime += gameTime.ElapsedGameTime;
        }

        public void Draw(SpriteBatch sb, float alpha)
        {
            DrawCells(sb, alpha);
            DrawSeparators(sb, alpha);
            DrawHints(sb, alpha);
        }

        #endregion

        #region Private functions

        /// <summary>
        /// An empty cell keeps its sprite's own colours; other cells are tinted: painted ones with
        /// their tint, the rest with the sprites' default tint. Selected cells get the selection
        /// sprite on top.
        /// </summary>
        private void DrawCells(SpriteBatch sb, float alpha)
        {
            var sprites = _resources.BoardSprites;
            for (var x = 0; x < _columns; x++)
            {
                for (var y = 0; y < _rows; y++)
                {
                    var bounds = GetCellBounds(x, y);
                    var selected = _selection.HasValue && _selection.Value.Contains(x, y);
                    ISprite sprite = _animated[x, y]
                        ? sprites.GetBlack(_frames[x, y], _tints[x, y])
                        : sprites.GetSprite(_cells[x, y], _tints[x, y]);
                    if (selected)
                        sprite = new CompositeSprite(sprite, sprites.Selected);

                    if (_cells[x, y] == CellState.None && !_animated[x, y] && !selected)
                        sprite.DrawOn(sb, bounds, alpha);
                    else
                        sprite.DrawOn(sb, new Vector2(bounds.X, bounds.Y), new Vector2(bounds.Width, bounds.Height), alpha);
                }
            }
        }

        /// <summary>
        /// Lines run through every cell border, thick ones on the outline and every fifth line,
        /// in the grid's border colour; the selection is outlined with the selection lines.
        /// </summary>
        private void DrawSeparators(SpriteBatch sb, float alpha)
        {
            var separators = _resources.SeparatorSprites;
            var color = Singletons.Design.BorderGameGrid * alpha;
            for (var i = 0; i <= _columns; i++)
            {
                var texture = i % 5 == 0 || i == _columns ? separators.Vertical2X : separators.Vertical;
                DrawVertical(sb, texture, GetCellBounds(i, 0).Left, _cellsOrigin.Y, _rows * _cellSize, color);
            }
            for (var i = 0; i <= _rows; i++)
            {
                var texture = i % 5 == 0 || i == _rows ? separators.Horizontal2X : separators.Horizontal;
                DrawHorizontal(sb, texture, _cellsOrigin.X, GetCellBounds(0, i).Top, _columns * _cellSize, color);
            }

            if (!_selection.HasValue)
                return;
            var r = _selection.Value;
            var topLeft = GetCellBounds(r.Left, r.Top);
            var bottomRight = GetCellBounds(r.Right, r.Bottom);
            DrawVertical(sb, separators.VerticalSelection, topLeft.Left, topLeft.Top, r.Height * _cellSize, Color.White * alpha);
            DrawVertical(sb, separators.VerticalSelection, bottomRight.Left, topLeft.Top, r.Height * _cellSize, Color.White * alpha);
            DrawHorizontal(sb, separators.HorizontalSelection, topLeft.Left, topLeft.Top, r.Width * _cellSize, Color.White * alpha);
            DrawHorizontal(sb, separators.HorizontalSelection, topLeft.Left, bottomRight.Top, r.Width * _cellSize, Color.White * alpha);
        }

        /// <summary>
        /// The texture is centred on x across its width and stretched along the line.
        /// </summary>
        private static void DrawVertical(SpriteBatch sb, Texture2D texture, int x, int top, int length, Color color)
        {
            sb.Draw(texture, new Rectangle(x - texture.Width / 2, top, texture.Width, length), color);
        }

        private static void DrawHorizontal(SpriteBatch sb, Texture2D texture, int left, int y, int length, Color color)
        {
            sb.Draw(texture, new Rectangle(left, y - texture.Height / 2, length, texture.Height), color);
        }

        /// <summary>
        /// Hints sit next to the cells: the last number of a column right above it, the last
        /// number of a row right left of it.
        /// </summary>
        private void DrawHints(SpriteBatch sb, float alpha)
        {
            var slot = new Point((int)_hintSlot.X, (int)_hintSlot.Y);
            for (var x = 0; x < ColHints.Length; x++)
            {
                var hints = ColHints[x];
                for (var k = 0; k < hints.Length; k++)
                {
                    var rect = new Rectangle(_cellsOrigin.X + x * _cellSize, _cellsOrigin.Y - (hints.Length - k) * slot.Y, _cellSize, slot.Y);
                    DrawHint(sb, hints[k], GetHintState(_colHintsStates, x, k), rect, alpha);
                }
            }
            for (var y = 0; y < RowHints.Length; y++)
            {
                var hints = RowHints[y];
                for (var k = 0; k < hints.Length; k++)
                {
                    var rect = new Rectangle(_cellsOrigin.X - (hints.Length - k) * slot.X, _cellsOrigin.Y + y * _cellSize, slot.X, _cellSize);
                    DrawHint(sb, hints[k], GetHintState(_rowHintsStates, y, k), rect, alpha);
                }
            }
        }

        /// <summary>
        /// A state array may be shorter than its line's hints; missing states are Unknown.
        /// </summary>
        private static HintState GetHintState(HintState[][] states, int line, int hint)
        {
            if (states == null || line >= states.Length || states[line] == null || hint >= states[line].Length)
                return HintState.Unknown;
            return states[line][hint];
        }

        private void DrawHint(SpriteBatch sb, int hint, HintState state, Rectangle rect, float alpha)
        {
            var blinkOn = !_hintAnimation || (int)(_hintAnimationTime.TotalMilliseconds / HintBlinkMilliseconds) % 2 == 0;
            var highlighted = state == HintState.BgHighlighted || (state == HintState.Blinking && blinkOn);
            if (highlighted)
                sb.Draw(_resources.HintHighlight, rect, Color.White * alpha);

            Color color;
            switch (state)
            {
                case HintState.Valid:
                    color = Singletons.Design.FontHintRight;
                    break;
                case HintState.Invalid:
                    color = Singletons.Design.FontHintWrong;
                    break;
                case HintState.Blinking:
                    color = blinkOn ? Singletons.Design.FontHintHighlighted : Singletons.Design.FontHintPrimary;
                    break;
                default:
                    color = Singletons.Design.FontHintPrimary;
                    break;
            }

            var text = hint.ToString(System.Globalization.CultureInfo.InvariantCulture);
            var textSize = _hintFont.MeasureString(text);
            var position = new Vector2(rect.Center.X, rect.Center.Y) - textSize / 2;
            sb.DrawString(_hintFont, text, new Vector2((int)position.X, (int)position.Y), color * alpha);
        }

        #endregion
    }
}
