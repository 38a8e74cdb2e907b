// Working replacement for the hint verifiers of the library LevelCompressor (LevelCompressor.ConflictFinder) that GameField composes.
using System.Linq;

namespace LevelCompressor.ConflictFinder
{
    /// <summary>
    /// Runs the inner verifier with unknown cells taken as white and keeps only its true results.
    /// </summary>
    public class WhiteOnlyPositiveOnly : HintsVerifierBase
    {
        private readonly HintsVerifierBase _inner;

        public WhiteOnlyPositiveOnly(HintsVerifierBase inner)
        {
            _inner = inner;
        }

        public override bool?[] Validate()
        {
            return Run(_inner, Line.Select(c => (bool?)(c ?? false)).ToArray())
                .Select(r => r == true ? true : (bool?)null).ToArray();
        }
    }
}
