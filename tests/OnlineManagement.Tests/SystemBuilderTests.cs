/*
 * Tests the external tools that OnlineManager starts and the service they call back into. Private
 * static fields of OnlineManager are read by reflection to see the started process and the service
 * host. The service object is built directly from its internal type, as the service host makes it,
 * so its calls can be tested without a connection. Fields holding processes are read in the same
 * Ui call as the command, because they are cleared when the tool exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Environment;
using RobotStudio.Services.RobApi;
using SystemBuilder;
using ValleTia.GUISupport;
using ValleTia.OnlineManagement;
using Xunit;

namespace OnlineManagement.Tests
{
    public class SystemBuilderTests
    {
        /// <summary>
        /// Reads a private static field of OnlineManager; GetValue gets null because a static field
        /// has no instance.
        /// </summary>
        private static T Static<T>(string name) =>
            (T)typeof(OnlineManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>The service object, made as the service host makes it.</summary>
        private static ISystemBuilderHost Service() =>
            (ISystemBuilderHost)Activator.CreateInstance(typeof(OnlineManager).Assembly.GetType("ValleTia.OnlineManagement.SystemBuilderHost"), true);

        /// <summary>The tool's arguments, read at once: the field is cleared when the tool exits.</summary>
        private static string StartSystemBuilder() => TestHost.Ui(() =>
        {
            CommandBarButton.FromID("ToolsSystemBuilder").Execute();
            return Static<Process>("_systemBuilderProcess").StartInfo.Arguments;
        });

        [Fact]
        public void SystemBuilder_OpensTheServiceOnceAndStartsTheToolWithItsAddress()
        {
            string arguments = StartSystemBuilder();
            string address = Static<string>("_systemBuilderHostAddress");
            var host = Static<ServiceHost>("_systemBuilderHost");
            // The address is eight characters long, and the tool gets it after -hostAddress.
            Assert.Equal(8, address.Length);
            Assert.Equal(CommunicationState.Opened, host.State);
            Assert.Equal("-virtualKey -hostAddress " + address, arguments);

            // InternalUse adds -testRack, with a trailing space, to the arguments; it is reset in
            // finally so other tests run without it.
            AppConfiguration.InternalUse = true;
            try
            {
                arguments = StartSystemBuilder();
            }
            finally
            {
                AppConfiguration.InternalUse = false;
            }
            // The second start reuses the same open host, so the service is opened only once.
            Assert.Same(host, Static<ServiceHost>("_systemBuilderHost"));
            Assert.Equal("-virtualKey -hostAddress " + address + " -testRack ", arguments);
        }

        [Fact]
        public void ImportAdditionalOptionsAndInstallationManager_StartTheirTools()
        {
            TestHost.Execute("ToolsImportAdditionalOptions");
            Assert.Equal("-ui importOptions", RobInstall.Started.StartInfo.Arguments);
            // Import additional options runs SystemBuilder.exe with -ui importOptions.
            Assert.EndsWith("SystemBuilder.exe", RobInstall.Started.StartInfo.FileName);
            // The field is cleared when the tool exits, so it is read at once.
            string started = TestHost.Ui(() =>
            {
                CommandBarButton.FromID("ToolsInstallationManager").Execute();
                return Static<Process>("_gandalfProcess").StartInfo.FileName;
            });
            // InstallationManager.exe is started from Bin32Directory.
            Assert.Equal(Path.Combine(AppConfiguration.Bin32Directory, "InstallationManager.exe"), started);
        }

        [Fact]
        public void GetLoginInfo_GivesTheControllersUserOrEmptyValuesForAnUnknownNetscanId()
        {
            ControllerObjectReference station = TestHost.Ui(() => ControllerManager.ControllerReferences.First(c => c.IsStationController));
            TestHost.Ui(() =>
            {
                // Netscan id 101 gives the station controller's login: its user, the local user
                // name as alias, the machine name as location, and the connection's Uid.
                Service().GetLoginInfo(101, out string user, out string password, out string alias, out string location, out int uid);
                Assert.Equal(new[] { "Default User", "stand-in", Environment.UserName, Environment.MachineName }, new[] { user, password, alias, location });
                Assert.Equal((int)station.RobControllerConnection.Uid, uid);

                // An unknown id gives every string out value empty and a uid of -1, with no
                // exception.
                Service().GetLoginInfo(999, out user, out password, out alias, out location, out uid);
                Assert.Equal(new[] { "", "", "", "" }, new[] { user, password, alias, location });
                Assert.Equal(-1, uid);
            });
        }

        [Fact]
        public void Options_AreReadAndWrittenAsStrings_AndErrorsLogged()
        {
            var log = TestHost.LogFromNow();
            TestHost.Ui(() =>
            {
                ISystemBuilderHost service = Service();
                // A value set through the service reads back as the same string.
                service.SetOption("SystemBuilder", "LastSystem", "System1");
                Assert.Equal("System1", service.GetOption("SystemBuilder", "LastSystem"));
                // A key that was never set reads as null.
                Assert.Null(service.GetOption("SystemBuilder", "Missing"));
                // This option also reads as null, even though Initialize registers a default for
                // it.
                Assert.Null(service.GetOption("RobotStudioOnline", "AutomaticTimeout.Time"));
                // The title and detail are logged as one error, joined by a space.
                service.LogError("Build failed", "disk full");
            });
            Assert.Equal(new[] { "Error: Build failed disk full" }, log());
        }
    }
}
