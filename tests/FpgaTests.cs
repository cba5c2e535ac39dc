/*
 * Tests the FPGA wrapper against the simulated card, both in process and through the console
 * program as a child process. Each test writes a card file with two delays, 100 and 235 ns, and
 * points RIO_SIM_DIR at its folder. After a commit the card reads back 100/5 = 20 and 235/5 = 47
 * (integer division). The in-process test runs start on its own thread and polls state until the
 * card is open before it commits or reads.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Test;
using Xunit;

namespace Tests
{
    public class FpgaTests
    {
        // A card file with two channels of different delays, in ns, in a folder of the test's own.
        private static string CardFolder(string resourcename)
        {
            // A fresh GUID folder keeps the two tests' card files apart.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, resourcename + ".txt"), "100 235");
            return folder;
        }

        [Fact]
        public void StartedCardReportsReadyThenMeasuresCommittedDelaysUntilStopped()
        {
            // This sets the variable for the whole test process, and it must be set before start
            // reads the card file.
            Environment.SetEnvironmentVariable("RIO_SIM_DIR", CardFolder("RIOTEST"));
            Thread isstart = new Thread(() => Fpga.start("RIOTEST")) { IsBackground = true };
            isstart.Start();

            bool start = false, isinit = false;
            // Polls up to 100 times at 50 ms, about 5 s.
            for (int i = 0; i < 100 && !(start && isinit); i++)
            {
                Thread.Sleep(50);
                Fpga.state(out start, out isinit, LVEnum_2.read);
            }
            Assert.True(start && isinit);

            // Until a commit, every channel reads 0.
            Fpga.commitstop(LVEnum_1.commit, 0, 1);
            int value;
            Fpga.readchannel(out value, LVEnum_3.read, 0);
            Assert.Equal(20, value);
            Fpga.readchannel(out value, LVEnum_3.read, 1);
            Assert.Equal(47, value);

            // A nonzero stop wakes the card, so start returns and the join can succeed.
            Fpga.commitstop(LVEnum_1.stop, 1, 1);
            Assert.True(isstart.Join(5000));
        }

        [Fact]
        public async Task ConsoleProgramPrintsNineRoundsOfTheCardsDelays()
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "ConsoleApplication3.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            // This sets the variable only in the child's environment.
            info.EnvironmentVariables["RIO_SIM_DIR"] = CardFolder("RIO2");
            using (Process program = Process.Start(info))
            {
                program.StandardInput.WriteLine();
                // Reading starts before the wait, so a full output pipe cannot stall the child
                // until the 30 s timeout.
                var read = program.StandardOutput.ReadToEndAsync();
                Assert.True(program.WaitForExit(30000));
                string output = await read;
                Assert.Equal(0, program.ExitCode);

                Assert.Contains("initial done!!!!!!", output);
                var lines = Regex.Matches(output, @"^Delay between Channel (\d+): (-?\d+) x 5ns\r?$", RegexOptions.Multiline).Cast<Match>().ToList();
                Assert.Equal(144, lines.Count);
                Assert.All(lines.Where(l => l.Groups[1].Value == "0"), l => Assert.Equal("20", l.Groups[2].Value));
                Assert.All(lines.Where(l => l.Groups[1].Value == "1"), l => Assert.Equal("47", l.Groups[2].Value));
            }
        }
    }
}
