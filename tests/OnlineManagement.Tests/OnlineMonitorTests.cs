/*
 * Tests the online monitor command and how the module starts at different feature levels. Each
 * instance resets the host, restores the monitor options to their defaults, adds Cell1 and lowers
 * the update rate; Dispose undoes the options and the host. Monitor selects one controller and
 * toggles the command. The log from TestHost.LogFromNow then shows what the monitor reports as the
 * limit options change. Feature-level runs happen in a separate application domain set up by
 * InFreshDomain, so the level set there and the extra OnlineManager.Initialize stay out of the
 * shared host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Environment;
using ValleTia.GUISupport;
using ValleTia.OnlineManagement;
using Xunit;

namespace OnlineManagement.Tests
{
    public class OnlineMonitorTests : IDisposable
    {
        private readonly ControllerObjectReference _cell1;

        public OnlineMonitorTests()
        {
            TestHost.Reset();
            RestoreDefaults();
            _cell1 = TestHost.Add(TestHost.Cell1);
            // Set low so that log entries arrive within the waits and pauses below.
            TestHost.Ui(() => Options.SetValue("RobotStudioOnline", "OnlineMonitor.UpdateRate", 0.2));
        }

        public void Dispose()
        {
            RestoreDefaults();
            TestHost.Reset();
        }

        /// <summary>
        /// Writes each monitor option's default value back; OptionsPageTests also calls it so its
        /// changes do not reach later tests.
        /// </summary>
        internal static void RestoreDefaults() => TestHost.Ui(() =>
        {
            foreach (string key in new[] { "UpdateRate", "WarningLimitPrismatic", "ErrorLimitPrismatic", "WarningLimitRevolute", "ErrorLimitRevoltue" })
                Options.SetValue("RobotStudioOnline", "OnlineMonitor." + key, Options.GetDefaultValue("RobotStudioOnline", "OnlineMonitor." + key));
        });

        /// <summary>
        /// Clears the selection so the command acts on this controller alone and toggles the
        /// command on. It then waits until the log holds at least count messages and returns that
        /// snapshot.
        /// </summary>
        private static List<string> Monitor(ControllerObjectReference controller, Func<List<string>> log, int count)
        {
            TestHost.Ui(() =>
            {
                Selection.SelectedObjects.Clear();
                Selection.SelectedObjects.Add(controller);
            });
            TestHost.Execute("OnlineMonitor");
            TestHost.WaitUntil(() => log().Count >= count);
            return log();
        }

        [Fact]
        public void OnlineMonitor_LogsEachAxisNearItsLimitsOnceUntilStopped()
        {
            // Checked before Monitor selects a controller: with nothing selected the command is
            // off.
            Assert.False(TestHost.Ui(() => CommandBarButton.FromID("OnlineMonitor").GetState().Enabled));
            var log = TestHost.LogFromNow();
            Monitor(_cell1, log, 4);
            // A one-second pause with no new messages shows each condition is logged once, not on
            // every update.
            Thread.Sleep(1000);
            Assert.Equal(new[]
            {
                "Information: Cell1: Online Monitor started",
                "Error: Cell1: axis 1 is at its joint limit",
                "Warning: Cell1: axis 3 is near its joint limit",
                "Warning: Cell1: axis 5 is near the wrist singularity",
            }, log());

            // The prismatic axis 7, 0.06 m from its limit, follows the prismatic limits.
            TestHost.Ui(() => Options.SetValue("RobotStudioOnline", "OnlineMonitor.WarningLimitPrismatic", 0.1));
            // A warning limit of 0.1 is wider than the 0.06 distance, so axis 7 now warns.
            TestHost.WaitUntil(() => log().Count == 5);
            Assert.Equal("Warning: Cell1: axis 7 is near its joint limit", log()[4]);
            // An error limit of 0.07 also exceeds 0.06, so the warning turns into an error.
            TestHost.Ui(() => Options.SetValue("RobotStudioOnline", "OnlineMonitor.ErrorLimitPrismatic", 0.07));
            TestHost.WaitUntil(() => log().Count == 6);
            Assert.Equal("Error: Cell1: axis 7 is at its joint limit", log()[5]);
            // With limits of 0.01 and 0.05, the 0.06 distance is outside both, so the axis is
            // reported back within its limits.
            TestHost.Ui(() => Options.SetValue("RobotStudioOnline", "OnlineMonitor.ErrorLimitPrismatic", 0.01));
            TestHost.Ui(() => Options.SetValue("RobotStudioOnline", "OnlineMonitor.WarningLimitPrismatic", 0.05));
            TestHost.WaitUntil(() => log().Count == 7);
            Assert.Equal("Information: Cell1: axis 7 is back within its limits", log()[6]);

            // The second run of the command stops the monitor, and the stop message is already
            // logged when Execute returns.
            TestHost.Execute("OnlineMonitor");
            Assert.Equal("Information: Cell1: Online Monitor stopped", log().Last());
            // Still eight messages after a further pause: nothing is logged once the monitor is
            // stopped.
            Thread.Sleep(600);
            Assert.Equal(8, log().Count);
        }

        [Fact]
        public void OnlineMonitor_IsDisabledForStationControllers()
        {
            // Selecting a station controller alone leaves the command disabled.
            ControllerObjectReference station = TestHost.Ui(() => ControllerManager.ControllerReferences.First(c => c.IsStationController));
            TestHost.Ui(() => Selection.SelectedObjects.Add(station));
            Assert.False(TestHost.Ui(() => CommandBarButton.FromID("OnlineMonitor").GetState().Enabled));
        }

        /// <summary>Starts the module at a feature level in a fresh application domain.</summary>
        public class FeatureLevelRun : MarshalByRefObject
        {
            /// <summary>
            /// Returns plain strings, which cross the domain boundary by value. They are the
            /// OnlineMonitor and CollisionAvoidanceHandCfg disabled reasons, the options page
            /// names, whether the full Rapid setup ran, the directories link visibility and all
            /// messages logged during Initialize, joined by a bar.
            /// </summary>
            public string[] Run(FeatureLevel level)
            {
                AppConfiguration.SetFeatureLevel(level);
                var log = new List<string>();
                // Subscribed before Initialize so messages logged while starting are caught.
                Logger.MessageAdded += m => log.Add(m.ToString());
                OnlineManager.Initialize();
                return new[]
                {
                    CommandBarButton.FromID("OnlineMonitor").GetDisabledReason(),
                    CommandBarButton.FromID("CollisionAvoidanceHandCfg").GetDisabledReason(),
                    string.Join(",", UIEnvironment.ApplicationMenu.OptionsPages.Select(t => t.Name)),
                    RobotStudio.UI.Rapid.Setup.InitializedFull.ToString(),
                    OptionsPageTests.Field<LinkLabel>(new DirectoriesPage(), "linkLocations").Visible.ToString(),
                    string.Join("|", log),
                };
            }
        }

        /// <summary>Makes a T in a fresh application domain, calls it and unloads the domain.</summary>
        internal static TResult InFreshDomain<T, TResult>(string name, Func<T, TResult> call) where T : MarshalByRefObject
        {
            // ApplicationBase points at Bin32Directory so the new domain loads the program's
            // assemblies from there.
            AppDomain domain = AppDomain.CreateDomain(name, null, new AppDomainSetup { ApplicationBase = AppConfiguration.Bin32Directory });
            try
            {
                // The instance lives in the new domain; call gets a proxy to it.
                return call((T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName));
            }
            finally
            {
                // Unloaded in finally, so a failing call still frees the domain.
                AppDomain.Unload(domain);
            }
        }

        private static string[] RunAt(FeatureLevel level) => InFreshDomain<FeatureLevelRun, string[]>(level.ToString(), run => run.Run(level));

        [Fact]
        public void FeatureLevels_MinimalDisablesTheMonitorAndFullInitializesTheFullSetDespiteTheLicence()
        {
            // At Minimal both commands give the same reason, the monitor options page is missing
            // and the full Rapid setup does not run; the empty last entry means nothing was logged
            // while starting.
            Assert.Equal(new[] { "Not supported at the Minimal feature level.", "Not supported at the Minimal feature level.",
                "PageAuthentication,DirectoriesPage", "False", "True", "" }, RunAt(FeatureLevel.Minimal));
            // At Full neither command has a disabled reason, and all three pages are registered.
            Assert.Equal(new[] { null, null, "PageAuthentication,DirectoriesPage,PageOnlineMonitor", "True", "True", "" }, RunAt(FeatureLevel.Full));
        }
    }
}
