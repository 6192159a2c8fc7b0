/*
 * Times a block of code for logging: the constructor logs a start line and starts a stopwatch, and
 * Dispose stops it and logs the result, so it wraps the measured work in a using block.
 */
using System;
using System.Diagnostics;
using UnityEngine;

namespace RENVEVIA
{
    public class DiagTimer : IDisposable
    {
        private string    timerName;
        private int       numTests;
        private Stopwatch watch;
        private bool      totalOnly = true;

        public DiagTimer (string name, int tests, bool totalInfoOnly = true)
        {
            UnityEngine.Debug.Log ("#### \"" + name + "\" start");
            timerName   = name;
            numTests    = tests;
            totalOnly   = totalInfoOnly;
            watch       = Stopwatch.StartNew ();
        }

        public void Dispose ()
        {
            watch.Stop ();
            // Elapsed time is whole milliseconds, so the total prints with .00; the per-test
            // figure can be fractional, e.g. 1000 ms over 3 tests gives 333.33.
            float millis = watch.ElapsedMilliseconds;

            // The test count appears only when more than one test was run.
            string cnt = (numTests > 1 ? Utils.GetNumber (numTests, 12) + " tests, " : string.Empty);

            string msg = null;
            if (totalOnly)
                msg = string.Format ("\"{0}\": {1} {2:0.00} ms total",
                timerName, cnt, millis);
            else
                msg = string.Format ("\"{0}\": {1}, {2:0.00} ms per test, {3:0.00} ms total",
                timerName, cnt, millis / numTests, millis);

            UnityEngine.Debug.Log ("#### " + msg);
            watch = null;
        }
    }
}
