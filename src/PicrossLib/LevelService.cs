/*
 * Counts how many more levels the player must solve to reach a required score, for example 3 for a
 * score of 10 with 7 solved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Picross.Libwp8.Resources;
using Picross.Libwp8.Resources.LevelIO.Readonly;
using Picross.Libwp8.Resources.LevelIO.Volatile;
using Picross.Libwp8.Services;

namespace PicrossLib
{
    public class LevelService
    {
        private IEnumerable<UserProgressRow> _all;
        private IEnumerable<UserProgressRow> _solved;


        /// <summary>
        /// The join keeps only progress rows whose level id is still in LevelsRepository. _solved
        /// is a deferred query, so each LevelsToOpen call runs the join and filter over _all again.
        /// </summary>
        public LevelService()
        {
            _all = Singletons.UserProgressRepository.All();
            _solved = _all
                .Join(Singletons.LevelsRepository.AllIds(), u => u.LevelId, l => l, (u, l) => new {u, l})
                .Where(a => a.u.LevelProgress == LevelProgress.Solved)
                .Select(a => a.u);
        }

        /// <summary>
        /// With scoreToOpen 10 and 12 solved, the difference is -2, which is clamped to 0.
        /// </summary>
        public int LevelsToOpen(int scoreToOpen)
        {
            var solvedCount = _solved.Count();
            var levelsToOpen = scoreToOpen - solvedCount;
            return Math.Max(levelsToOpen, 0);
        }
    }
}
