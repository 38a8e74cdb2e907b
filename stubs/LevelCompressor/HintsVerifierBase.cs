// Working replacement for the hint verifiers of the library LevelCompressor (LevelCompressor.ConflictFinder) that GameField composes.
namespace LevelCompressor.ConflictFinder
{
    /// <summary>
    /// Checks one line against its hints: one result per hint, in hint order.
    /// true matches, false contradicts, null is not known yet.
    /// </summary>
    public abstract class HintsVerifierBase
    {
        protected int[] Hints;
        /// <summary>true painted, false white, null unknown.</summary>
        protected bool?[] Line;

        public void SetHints(int[] hints)
        {
            Hints = hints;
        }

        public void SetLine(bool?[] line)
        {
            Line = line;
        }

        public abstract bool?[] Validate();

        /// <summary>Runs an inner verifier on this verifier's hints and the given line.</summary>
        protected bool?[] Run(HintsVerifierBase inner, bool?[] line)
        {
            inner.SetHints(Hints);
            inner.SetLine(line);
            return inner.Validate();
        }

        /// <summary>false if either says false, else true if either says true, else null.</summary>
        protected static bool? Merge(bool? a, bool? b)
        {
            if (a == false || b == false)
                return false;
            if (a == true || b == true)
                return true;
            return null;
        }
    }
}
