using System.Diagnostics;

namespace Picross.Utils
{
    /// <summary>
    /// Measures a block of code, from construction to Stop, and writes the time to the debug
    /// output.
    /// </summary>
    public class StopwatchMeter
    {
        private readonly string _name;
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public StopwatchMeter(string name)
        {
            _name = name;
        }

        public void Stop()
        {
            _stopwatch.Stop();
            Debug.WriteLine("{0}: {1} ms", _name, _stopwatch.ElapsedMilliseconds);
        }
    }
}
