/*
 * Checks the state OnlineManager.Initialize leaves in the test host: both commands disabled,
 * defaults registered for automatic timeout and monitor limits, and the three option pages in
 * order.
 */
using System.Linq;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using Xunit;

namespace OnlineManagement.Tests
{
    public class StartTests
    {
        [Fact]
        public void Initialize_RegistersCommandsOptionDefaultsAndPages()
        {
            TestHost.Ui(() =>
            {
                // Only station controllers are there, and nothing is selected.
                Assert.False(CommandBarButton.FromID("OnlineExportControllers").GetState().Enabled);
                Assert.False(CommandBarButton.FromID("OnlineMonitor").GetState().Enabled);
                // The defaults are read with GetDefaultValue, so they hold whatever value is
                // currently stored.
                Assert.Equal(15, Options.GetDefaultValue("RobotStudioOnline", "AutomaticTimeout.Time"));
                Assert.Equal(0.05, Options.GetDefaultValue("RobotStudioOnline", "OnlineMonitor.WarningLimitPrismatic"));
                // Pages are listed in the order they were registered.
                Assert.Equal(new[] { "PageAuthentication", "DirectoriesPage", "PageOnlineMonitor" },
                    UIEnvironment.ApplicationMenu.OptionsPages.Select(t => t.Name));
            });
        }
    }
}
