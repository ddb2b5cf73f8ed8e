using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace FenlaRix.Tests
{
    /// <summary>
    /// Reads what the stand-in motors of stubs/motors received: a line a frame in $MOTORS_LOG.
    /// </summary>
    static class MotorLog
    {
        static string[] Lines()
        {
            return File.ReadAllLines(Environment.GetEnvironmentVariable("MOTORS_LOG"));
        }

        public static int Mark()
        {
            return Lines().Length;
        }

        /// <summary>
        /// Waits for count frames after mark, and returns those that came as "port: raw bytes".
        /// </summary>
        public static string[] Frames(int mark, int count, int timeoutMs = 5000)
        {
            var stopwatch = Stopwatch.StartNew();
            string[] lines;
            while ((lines = Lines().Skip(mark).ToArray()).Length < count && stopwatch.ElapsedMilliseconds < timeoutMs)
            {
                Thread.Sleep(50);
            }
            return lines.Select(line => line.Split('|')[0].Trim()).ToArray();
        }
    }
}
