using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Xunit;

namespace Examples.Tests
{
    static class Uruchomienie
    {
        /// <summary>
        /// Runs the Main of the program that holds the given type in a child process with empty
        /// standard input, checks that it ends with "Tu możemy już kończyć" and returns its lines.
        /// </summary>
        public static string[] Uruchom(Type zProgramu)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            start.ArgumentList.Add(zProgramu.Assembly.Location);
            using var proces = Process.Start(start);
            proces.StandardInput.Close();
            string[] linie = proces.StandardOutput.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            proces.WaitForExit();

            Assert.Equal(0, proces.ExitCode);
            // Progress callbacks may print late, so report lines are left out of the last-line check.
            Assert.Equal("Tu możemy już kończyć",
                linie.Last(l => l.Length > 0 && !l.Contains("wypracował") && !l.Contains("raportuje")));
            return linie;
        }
    }

    /// <summary>
    /// Records each reported step at once, on the worker's thread.
    /// </summary>
    class Kroki : List<int>, IProgress<int>
    {
        public void Report(int value) => Add(value);
    }
}
