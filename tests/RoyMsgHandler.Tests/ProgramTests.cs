/*
 * Tests drive the built RoyMsgHandler.exe end to end under Mono. Boxes launches it with chosen
 * arguments and LANG, and keeps pressing Return in its windows until it exits. It then returns the
 * text of each MessageBox.Show call captioned setup.exe, in call order, and the facts compare
 * these to expected texts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace RoyMsgHandler.Tests
{
    // Each test runs the built exe as a setup script does, under Mono and Xvfb, closes each box
    // as it opens and reads the boxes' texts from Mono's trace of MessageBox.Show.
    public class ProgramTests
    {
        static readonly string testFolder = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Goes five folders up from the test output, then into src/bin, reusing the name of the
        /// test output folder's parent.
        /// </summary>
        static readonly string exeFolder = Path.GetFullPath(Path.Combine(testFolder,
            "..", "..", "..", "..", "..", "src", "bin", new DirectoryInfo(testFolder).Parent.Name, "net48"));

        static ProcessStartInfo StartInfo(string fileName, string arguments, string folder)
        {
            var psi = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
                WorkingDirectory = folder
            };
            // MONO_IOMAP=all lets Mono resolve Windows-style paths, with backslashes and any
            // letter case, on Linux.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            return psi;
        }

        static List<string> Boxes(string lang, string folder, string args)
        {
            var psi = StartInfo("mono", "--trace=M:System.Windows.Forms.MessageBox:Show RoyMsgHandler.exe " + args, folder);
            psi.EnvironmentVariables["LANG"] = lang;
            var mono = Process.Start(psi);
            // Output is read while the process runs, so a full pipe cannot stall it.
            var output = mono.StandardOutput.ReadToEndAsync();
            // Polls up to 300 times at 200 ms (about 60 s), sending Return to every setup.exe
            // window each round.
            for (int i = 0; i < 300 && !mono.WaitForExit(200); i++)
                Process.Start(StartInfo("xdotool", "search --name setup.exe key --window %@ Return", folder)).WaitForExit();
            Assert.True(mono.HasExited, "a box stayed open");
            // Group 1 is the first string argument, the box text; only calls whose second argument
            // is setup.exe are kept.
            return Regex.Matches(output.Result,
                    @"ENTER: System\.Windows\.Forms\.MessageBox:Show .*\(\[STRING:0x[0-9a-f]+:(.*)\], \[STRING:0x[0-9a-f]+:setup\.exe\]\)")
                .Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        [Fact]
        public void ShowsOneBoxPerKnownCodeInOrder()
        {
            // Four codes give three boxes, so /M10 or /M99 shows none.
            Assert.Equal(new[]
            {
                "This package can only be installed on a supported model.",
                "The destination folder must be writable.",
                "The installation completed successfully."
            }, Boxes("en_US.UTF-8", exeFolder, "/M1 /M10 /M99 /M7"));
        }

        [Fact]
        public void DoesNotApplyAppendsTheTextAfterTheCode()
        {
            Assert.Equal(new[] { "This update does not apply to SP2" }, Boxes("en_US.UTF-8", exeFolder, "/M13SP2"));
        }

        [Fact]
        public void ShowsTheTextOfTheUsersLanguage()
        {
            Assert.Equal(new[] { "Dieses Betriebssystem wird nicht unterstützt." }, Boxes("de_DE.UTF-8", exeFolder, "/M6"));
        }

        [Fact]
        public void FallsBackToEnglishWhereTheLanguageFolderHasNoIniFile()
        {
            string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Process.Start(StartInfo("cp", "-r \"" + exeFolder + "\" \"" + copy + "\"", testFolder)).WaitForExit();
            // Maps 0x040c to a folder with no ini file, so only the English fallback can supply
            // text.
            File.AppendAllText(Path.Combine(copy, "Language.ini"), "0x040c=Langauge\\French\n");
            try
            {
                Assert.Equal(new[] { "The input file was not found." }, Boxes("fr_FR.UTF-8", copy, "/M5"));
            }
            finally
            {
                Directory.Delete(copy, true);
            }
        }
    }
}
