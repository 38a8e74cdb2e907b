/*
 * Keeps one shared instance that holds the nine level-solved messages and returns one of them at
 * random. The list is filled from the shared strings when the instance is created, so the texts
 * are read once.
 */
using System;
using System.Collections.Generic;
using Picross.Libwp8.Services;

namespace Picross.Libwp8.Resources.LevelIO.Readonly
{
    public class CongratsRepository
    {
        private readonly Random _random = new Random();

        private readonly List<string> _congrats = new List<string> 
        { 
            Singletons.Strings.LevelSolvedCongrat1,
            Singletons.Strings.LevelSolvedCongrat2,
            Singletons.Strings.LevelSolvedCongrat3,
            Singletons.Strings.LevelSolvedCongrat4,
            Singletons.Strings.LevelSolvedCongrat5,
            Singletons.Strings.LevelSolvedCongrat6,
            Singletons.Strings.LevelSolvedCongrat7,
            Singletons.Strings.LevelSolvedCongrat8,
            Singletons.Strings.LevelSolvedCongrat9 
        };
        private CongratsRepository() 
        {
        }
        public static CongratsRepository Instance = new CongratsRepository();

        public string GetRandomCongratulation()
        {
            // Next(9) returns 0 to 8, so every message in the list can be chosen.
            return _congrats[_random.Next(_congrats.Count)];
        }
    }
}
