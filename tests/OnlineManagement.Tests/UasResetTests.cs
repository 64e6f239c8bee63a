/*
 * Runs the UASReset command against a ControllerWeb.exe process started on a random loopback
 * address, which UAS_RESET_HOST points to. Each test answers the command's dialog in advance,
 * executes the command, and then checks two things: the log entries written from that moment on,
 * and the lines the web process prints to standard output. The constructor sets the variable.
 * Dispose clears it and kills the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Environment;
using ValleTia.GUISupport;
using ValleTia.OnlineManagement;
using Xunit;

namespace OnlineManagement.Tests
{
    public class UasResetTests : IDisposable
    {
        /// <summary>
        /// Random.Next excludes its upper bound, so the port is 20000–39999, which varies the
        /// address between runs.
        /// </summary>
        private readonly string _address = "127.0.0.2:" + new Random().Next(20000, 40000);
        private readonly List<string> _webOutput = new List<string>();
        private Process _web;

        public UasResetTests() => Environment.SetEnvironmentVariable("UAS_RESET_HOST", _address);

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("UAS_RESET_HOST", null);
            StopWeb();
        }

        private void StartWeb()
        {
            var info = new ProcessStartInfo(Path.Combine(AppConfiguration.Bin32Directory, "ControllerWeb.exe"), _address)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            _web = Process.Start(info);
            // The event fires on a pool thread while tests read the list, hence the lock; null
            // Data marks the end of the stream.
            _web.OutputDataReceived += (s, e) => { lock (_webOutput) if (e.Data != null) _webOutput.Add(e.Data); };
            _web.BeginOutputReadLine();
            // The first output line is taken as the sign that the server is up; on a 10 s timeout
            // this returns false and the test continues anyway.
            SpinWait.SpinUntil(() => { lock (_webOutput) return _webOutput.Count > 0; }, 10000);
        }

        private void StopWeb()
        {
            // Dispose runs even when StartWeb never ran, or after a test already killed the
            // process.
            if (_web != null && !_web.HasExited)
                _web.Kill();
        }

        private static Func<List<string>> Reset(DialogResult answer)
        {
            // The log is captured before the command runs, so only entries from this reset are
            // returned.
            var log = TestHost.LogFromNow();
            TestHost.AnswerNextDialog(d => answer);
            TestHost.Execute("UASReset");
            return log;
        }

        [Fact]
        public void Reset_AnsweredYes_ResetsTheControllersUserAccounts()
        {
            StartWeb();
            var log = Reset(DialogResult.Yes);
            TestHost.WaitUntil(() => log().Count > 0);
            Assert.Equal(new[] { "Information: The user accounts of the controller were reset." }, log());
            Assert.True(SpinWait.SpinUntil(() => { lock (_webOutput) return _webOutput.Contains("User accounts reset."); }, 5000));
        }

        [Fact]
        public void Reset_AnsweredNoSendsNothing_AndFailsWhenTheControllerDoesNotAnswer()
        {
            StartWeb();
            var log = Reset(DialogResult.No);
            Thread.Sleep(1000);
            Assert.Empty(log());
            // Only the startup line is present, so answering No sent nothing.
            Assert.Single(_webOutput);

            StopWeb();
            // Waiting for exit ensures the next reset finds no listener at the address.
            _web.WaitForExit();
            log = Reset(DialogResult.Yes);
            TestHost.WaitUntil(() => log().Contains("Error: The user accounts of the controller could not be reset."));
        }

        private static bool Visible(string host)
        {
            Environment.SetEnvironmentVariable("UAS_RESET_HOST", host);
            // The host updates its commands on the window's thread.
            return TestHost.Ui(() =>
            {
                var args = new UpdateCommandUIEventArgs();
                new UASReset().OnUpdateUi("UASReset", args);
                return args.Visible && args.Enabled;
            });
        }

        [Fact]
        public void Command_ShowsOnlyWithALocalAddressInTheControllersRangeOtherThanItsOwn()
        {
            Assert.True(Visible("127.0.0.2:8080"));
            Assert.False(Visible("127.0.0.1"));
            Assert.False(Visible(null));
        }
    }
}
