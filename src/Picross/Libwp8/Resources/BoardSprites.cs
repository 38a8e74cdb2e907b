/*
 * Cuts board cell images out of two spritesheets laid out on an 81-pixel grid of 80x80 cells with
 * 1-pixel gaps. Four single sprites come from the first column of the marks sheet, and a grid of
 * frames comes from the black sheet. GetSprite turns a cell state into one of these sprites;
 * painted cells get a freshly tinted copy of the last black frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using static PicrossLib.GameField;

namespace Picross.Libwp8.Resources
{
    public class BoardSprites
    {
        private readonly BoardSprite[,] _black;
        private readonly BoardSprite _blank;
        private readonly BoardSprite _marked;
        private readonly BoardSprite _none;
        public readonly ISprite Selected;
        private readonly Texture2D _marksSpritesheet;
        private readonly Texture2D _blackSpritesheet;
        private readonly List<ISprite> _sprites = new List<ISprite>();

        public BoardSprites(Texture2D marksSpritesheet, Texture2D blackSpritesheet)
        {
            _marksSpritesheet = marksSpritesheet;
            _blackSpritesheet = blackSpritesheet;
            _none = Create(0);
            _blank = Create(1);
            _marked = Create(2);
            Selected = Create(3);
            
            // The loops below run up to and including both counts, so each dimension needs one
            // extra slot: 2 rows by 5 frames.
            _black = new BoardSprite[NumberOfBlackSprites + 1, NumberOfBlackSpriteFrames + 1];
            for (var i = 0; i <= NumberOfBlackSprites; i++)
                for (var j = 0; j <= NumberOfBlackSpriteFrames; j++)
                    _black[i, j] = CreateBlack(i, j);
        }

        public static int NumberOfBlackSprites  { get { return 1; } }
        public static int NumberOfBlackSpriteFrames { get { return 4; } }

        private BoardSprite Create(int idx)
        {
            // Cells are stacked down one column in steps of 81 pixels: index 2 gives the rectangle
            // (1, 163, 80, 80).
            var spr = new BoardSprite { SourceRect = new Rectangle(1, 1 + idx * 81, 80, 80), Texture = _marksSpritesheet };
            _sprites.Add(spr);
            return spr;
        }

        private BoardSprite CreateBlack(int idx, int frame)
        {
            // Frames run across and sprite rows run down: frame 3 of row 0 gives (244, 1, 80, 80).
            var spr = new BoardSprite { SourceRect = new Rectangle(1 + frame * 81, 1 + idx * 81, 80, 80), Texture = _blackSpritesheet };
            _sprites.Add(spr);
            return spr;
        }

        public BoardSprite GetSprite(CellState cell, Color color)
        {
            switch (cell)
            {
                case CellState.None:
                    return _none;
                case CellState.White:
                    return _blank;
                case CellState.Marked:
                    return _marked;
                case CellState.Painted:
                    // Painted cells use frame 4, the last frame of the black row.
                    return GetBlack(NumberOfBlackSpriteFrames, color);
                default:
                    // Any state not listed above throws rather than drawing nothing.
                    throw new ArgumentOutOfRangeException("cell");
            }
        }

        public BoardSprite GetBlack(int frameNo, Color color)
        {
            // Only row 0 is read. Each call returns a new clone, so the caller's tint never
            // changes the cached sprite.
            return _black[0, frameNo].CloneWith(color);
        }
    }
}
