// Working replacement for the widget library MonoGameWidgets that the screens use.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGameWidgets
{
    /// <summary>
    /// State shared by the widgets and the game, and the text helpers.
    /// </summary>
    public static class Singletons
    {
        /// <summary>
        /// The virtual screen every widget lays itself out in (InputManager maps touches into it).
        /// </summary>
        internal static readonly Vector2 VirtualScreenSize = new Vector2(480, 800);

        /// <summary>
        /// Set each frame by any widget that is moving by itself (an animation, a scroll coasting or
        /// settling, a panorama snapping); the game clears it before its screens update.
        /// </summary>
        public static bool IsAnyAnimationIsPlaying { get; set; }

        /// <summary>
        /// Vertical scale of square elements (the X scale over the Y scale), set by the game's screen
        /// maps.
        /// </summary>
        public static float ScreenScaleY { get; set; } = 1f;

        public static class TextHelper
        {
            /// <summary>
            /// Wraps the text at word boundaries so no line is wider than width; a word wider than
            /// width on its own is cut between characters. Existing line breaks are kept.
            /// </summary>
            public static string SplitTextByWidth(string text, SpriteFont font, float width)
            {
                var lines = new List<string>();
                foreach (var paragraph in text.Split('\n'))
                {
                    var line = string.Empty;
                    foreach (var word in paragraph.Split(' '))
                    {
                        var candidate = line.Length == 0 ? word : line + " " + word;
                        if (font.MeasureString(candidate).X <= width)
                        {
                            line = candidate;
                            continue;
                        }
                        if (line.Length > 0)
                        {
                            lines.Add(line);
                        }
                        line = word;
                        // A word too long for a line of its own is cut into pieces that fit.
                        while (line.Length > 1 && font.MeasureString(line).X > width)
                        {
                            var fit = 1;
                            while (fit < line.Length && font.MeasureString(line.Substring(0, fit + 1)).X <= width)
                            {
                                fit++;
                            }
                            lines.Add(line.Substring(0, fit));
                            line = line.Substring(fit);
                        }
                    }
                    lines.Add(line);
                }
                return string.Join("\n", lines);
            }

            /// <summary>
            /// Returns the text as it is when it fits in width; otherwise splits it in two lines at
            /// the space (or, with none, the character) that makes the wider line narrowest.
            /// </summary>
            public static string SplitTextForTwoLinesWithWidth(string text, SpriteFont font, float width)
            {
                if (text.Length < 2 || font.MeasureString(text).X <= width)
                {
                    return text;
                }

                var hasSpace = text.Trim().Contains(" ");
                string best = null;
                var bestWidth = float.MaxValue;
                for (var i = 1; i < text.Length; i++)
                {
                    if (hasSpace && text[i] != ' ')
                    {
                        continue;
                    }
                    var first = text.Substring(0, i).TrimEnd();
                    var second = text.Substring(i).TrimStart();
                    if (first.Length == 0 || second.Length == 0)
                    {
                        continue;
                    }
                    var wider = System.Math.Max(font.MeasureString(first).X, font.MeasureString(second).X);
                    if (wider < bestWidth)
                    {
                        bestWidth = wider;
                        best = first + "\n" + second;
                    }
                }
                return best ?? text;
            }
        }
    }
}
