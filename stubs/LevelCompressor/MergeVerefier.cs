// Working replacement for the hint verifiers of the library LevelCompressor (LevelCompressor.ConflictFinder) that GameField composes.
using System.Linq;

namespace LevelCompressor.ConflictFinder
{
    /// <summary>Merges two verifiers per hint: false wins over true, true over null.</summary>
    public class MergeVerefier : HintsVerifierBase
    {
        private readonly HintsVerifierBase _first;
        private readonly HintsVerifierBase _second;

        public MergeVerefier(HintsVerifierBase first, HintsVerifierBase second)
        {
            _first = first;
            _second = second;
        }

        public override bool?[] Validate()
        {
            return Run(_first, Line).Zip(Run(_second, Line), Merge).ToArray();
        }
    }
}
