// Working replacement for the hint verifiers of the library LevelCompressor (LevelCompressor.ConflictFinder) that GameField composes.
using System;
using System.Linq;

namespace LevelCompressor.ConflictFinder
{
    /// <summary>Decides what a walk does after a closed run that does not match its hint.</summary>
    public interface IFailureCounter
    {
        /// <summary>Counts one failure; true lets the walk go on to the next hint.</summary>
        bool CountFailure();
    }

    /// <summary>Stops the walk at the first failure.</summary>
    public class FirstFailureCoutner : IFailureCounter
    {
        public bool CountFailure()
        {
            return false;
        }
    }

    /// <summary>
    /// Walks the line from the left and, with the hints reversed, from the right, and merges both walks.
    /// </summary>
    public class GenericReverseVerifier<TCounter> : HintsVerifierBase where TCounter : IFailureCounter, new()
    {
        public override bool?[] Validate()
        {
            var fromLeft = Walk(Hints, Line);
            var fromRight = Walk(Hints.Reverse().ToArray(), Line.Reverse().ToArray());
            Array.Reverse(fromRight);
            return fromLeft.Zip(fromRight, Merge).ToArray();
        }

        /// <summary>
        /// White cells are skipped, an unknown cell stops the walk, a painted run counts once
        /// it is closed by a white cell or the line's end.
        /// </summary>
        static bool?[] Walk(int[] hints, bool?[] line)
        {
            var res = new bool?[hints.Length];
            var counter = new TCounter();
            int hint = 0, i = 0;
            while (true)
            {
                while (i < line.Length && line[i] == false)
                    i++;
                if (i == line.Length)
                {
                    // Hints left over: the next one is missing, unless it is the 0 of an empty line.
                    if (hint < hints.Length)
                        res[hint] = hints[hint] == 0;
                    return res;
                }
                if (line[i] == null)
                    return res;

                var start = i;
                while (i < line.Length && line[i] == true)
                    i++;
                if (i < line.Length && line[i] == null)
                    return res;

                if (hint == hints.Length)
                {
                    res[hint - 1] = false;
                    return res;
                }
                if (i - start == hints[hint])
                {
                    res[hint++] = true;
                }
                else
                {
                    res[hint++] = false;
                    if (!counter.CountFailure())
                        return res;
                }
            }
        }
    }
}
