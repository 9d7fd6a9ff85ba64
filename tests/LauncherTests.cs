using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Chrome_Beta_x86_Launcher.Tests
{
    /// <summary>
    /// Starts the launcher under Mono in a folder laid out as users lay it out, with the stand-in
    /// Chrome.exe, and reads what the stand-in prints. Runs under xvfb-run for the windows.
    /// </summary>
    public class LauncherTests : IDisposable
    {
        /// <summary>
        /// The quotes, spaces, ampersand and equals signs check that each argument reaches
        /// Chrome.exe intact.
        /// </summary>
        private const string Arguments = "--incognito \"http://example.org/?a=1&b=2\" --lang=de \"my file.pdf\" LinkID=5 \"my page.html\"";
        private static readonly string[] Forwarded = { "--incognito", "http://example.org/?a=1&b=2", "--lang=de", "my file.pdf", "LinkID=5", "my page.html" };
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private Process launcher;
        private Task<string> output;

        [Theory]
        [InlineData("--user-data-dir=\"Profile\"")]
        [InlineData("")]
        public void LaunchPutsProfileTxtBeforeEachForwardedArgument(string profile)
        {
            LayOut(true, profile);
            string[] expected = Forwarded;
            // An empty Profile.txt adds no --user-data-dir argument and does not prompt.
            if (profile != "")
            {
                expected = new string[Forwarded.Length + 1];
                // The launcher resolves the relative folder in Profile.txt against its own folder,
                // joined with a backslash.
                expected[0] = "--user-data-dir=" + folder + "\\Profile";
                Forwarded.CopyTo(expected, 1);
            }
            Start(Arguments);
            Assert.Equal(expected, Finish());
        }

        [Fact]
        public void FirstRunWritesThePortableProfileAndLaunches()
        {
            LayOut(true, null);
            Start("--incognito");
            PressReturn();
            Assert.Equal(new[] { "--user-data-dir=" + folder + "\\Profile", "--incognito" }, Finish());
            Assert.Equal("--user-data-dir=\"Profile\"", File.ReadAllText(folder + "/Chrome Beta x86/Profile.txt"));
        }

        [Fact]
        public void NotInstalledShowsTheMessageAndStartsNothing()
        {
            LayOut(false, null);
            Start("--incognito");
            PressReturn();
            // No Chrome.exe was copied, so nothing prints, yet the exit code must still be 0.
            Assert.Empty(Finish());
        }

        public void Dispose()
        {
            if (launcher != null && !launcher.HasExited)
            {
                launcher.Kill();
            }
            Directory.Delete(folder, true);
        }

        private void LayOut(bool chrome, string profile)
        {
            string build = AppDomain.CurrentDomain.BaseDirectory + "/";
            Directory.CreateDirectory(folder + "/Chrome Beta x86");
            File.Copy(build + "Chrome_Beta_x86_Launcher.exe", folder + "/Chrome_Beta_x86_Launcher.exe");
            if (chrome)
            {
                File.Copy(build + "Chrome.exe", folder + "/Chrome Beta x86/Chrome.exe");
            }
            if (profile != null)
            {
                File.WriteAllText(folder + "/Chrome Beta x86/Profile.txt", profile);
            }
        }

        private void Start(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + folder + "/Chrome_Beta_x86_Launcher.exe\" " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            // Mono maps the launcher's backslash paths and file-name case onto the Linux file
            // system.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            launcher = Process.Start(info);
            // Reading starts at once so a full pipe cannot stall the processes. The read ends only
            // when Chrome.exe, which inherits this pipe, also exits.
            output = launcher.StandardOutput.ReadToEndAsync();
        }

        // Waits for the launcher, and for the stand-in that shares its standard output, and
        // returns the lines that the stand-in printed.
        private string[] Finish()
        {
            // The output wait covers Chrome.exe, which can outlive the launcher.
            Assert.True(launcher.WaitForExit(60000) && output.Wait(60000), "the launcher did not finish");
            Assert.Equal(0, launcher.ExitCode);
            // Empty entries are dropped, so the final newline adds no element.
            return output.Result.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        // Presses Return in the window captioned "Chrome Launcher" once it appears.
        private static void PressReturn()
        {
            // --sync blocks until the window exists, and %1 is the first window found.
            using (Process xdotool = Process.Start("xdotool", "search --sync --name \"Chrome Launcher\" windowfocus key --window %1 Return"))
            {
                bool pressed = xdotool.WaitForExit(60000) && xdotool.ExitCode == 0;
                // If the wait timed out, xdotool is killed so that it does not outlive the test.
                if (!xdotool.HasExited)
                {
                    xdotool.Kill();
                }
                Assert.True(pressed, "no window captioned \"Chrome Launcher\" appeared");
            }
        }
    }
}
