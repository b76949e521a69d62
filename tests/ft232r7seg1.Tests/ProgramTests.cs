/*
 * Runs the built program in a pseudo-terminal, either with the stub device writing pin bytes to a
 * temp file or with no device at all, then types keys and checks the lines and exit code that come
 * back. Start launches the process, WaitFor polls with a 20-second limit, and PressAnyKeyAndExit
 * ends each run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace ft232r7seg1.Tests
{
    /// <summary>
    /// Runs the built program in a pseudo-terminal (script from util-linux), since Console.ReadKey
    /// needs one, and types keys into it.
    /// </summary>
    public class ProgramTests
    {
        readonly StringBuilder output = new StringBuilder();
        Process process;

        void Start(string pinsFile)
        {
            // Under util-linux script, -q silences its banner, -e passes the child's exit code
            // through, which the ExitCode asserts rely on, and /dev/null discards the typescript.
            var psi = new ProcessStartInfo("script", "-qec \"dotnet ft232r7seg1.dll\" /dev/null")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // Cleared first, so an FT232_PINS inherited from the test runner can't attach the
            // device when null asks for none.
            psi.Environment.Remove("FT232_PINS");
            if (pinsFile != null)
            {
                psi.Environment["FT232_PINS"] = pinsFile;
            }
            process = Process.Start(psi);
            // The handler runs on another thread while WaitForOutput reads the buffer, hence the
            // shared lock.
            process.OutputDataReceived += (s, e) => { lock (output) output.Append(e.Data).Append('\n'); };
            process.BeginOutputReadLine();
        }

        static void WaitFor(Func<bool> done, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out waiting for " + what);
                Thread.Sleep(50);
            }
        }

        void WaitForOutput(string text)
        {
            WaitFor(() => { lock (output) return output.ToString().Contains(text); }, text);
        }

        void Type(string keys)
        {
            process.StandardInput.Write(keys);
            process.StandardInput.Flush();
        }

        int PressAnyKeyAndExit()
        {
            WaitForOutput("Press any key.");
            Type("x");
            Assert.True(process.WaitForExit(20000));
            return process.ExitCode;
        }

        [Fact]
        public void KeysLightThePinsAndEscClearsThem()
        {
            string pins = Path.GetTempFileName();
            try
            {
                Start(pins);
                WaitForOutput("[Esc]キー … 終了");
                // digit, DP on, 'f' in the upper-case shape, Alt+c, an ignored key then Space
                foreach (var (keys, lines) in new[] { ("3", 1), (".", 2), ("f", 3), ("\u001bc", 4), ("#", 4), (" ", 5) })
                {
                    Type(keys);
                    // Each key waits for its pin line before the next is typed; '#' keeps the
                    // count at 4, so the final exact compare proves it wrote nothing.
                    WaitFor(() => File.ReadAllLines(pins).Length >= lines, "pin line " + lines);
                }
                Type("\u001b");

                // The sixth line is the all-off byte written when Esc clears the display.
                Assert.Equal(0, PressAnyKeyAndExit());
                Assert.Equal(new[] { "01001111", "11001111", "01110001", "00000100", "00000000", "00000000" },
                             File.ReadAllLines(pins));
            }
            finally
            {
                File.Delete(pins);
            }
        }

        [Fact]
        public void WithoutDeviceReportsOpenErrorAndExits10()
        {
            Start(null);
            WaitForOutput("FT232 open error.");
            // With no device, open fails and the program exits with 10.
            Assert.Equal(10, PressAnyKeyAndExit());
        }
    }
}
