// Working replacement for the hint verifiers of the library LevelCompressor (LevelCompressor.ConflictFinder) that GameField composes.
using System.Linq;

namespace LevelCompressor.ConflictFinder
{
    /// <summary>Every hint is false when more cells are painted than the hints add up to; otherwise all null.</summary>
    public class TotalSumVerifier : HintsVerifierBase
    {
        public override bool?[] Validate()
        {
            var tooMany = Line.Count(c => c == true) > Hints.Sum();
            return Hints.Select(h => tooMany ? false : (bool?)null).ToArray();
        }
    }
}
