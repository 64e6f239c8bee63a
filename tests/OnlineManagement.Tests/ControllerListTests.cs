/*
 * Drives the online controller commands end to end through the test host. Each test writes a
 * controller list file, answers the file dialog and runs the import or export command. It then
 * waits for the background work to finish before checking online ids, the stored list file name
 * and the log. Every read of controller state goes through TestHost.Ui. Each test starts and ends
 * with TestHost.Reset, so controllers added by one test do not leak into the next. The tests also
 * cover what removing a controller does to the selection and status bar, and how exit hands
 * removal to exit tasks.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Environment;
using RobotStudio.API.Internal;
using ValleTia.GUISupport;
using Xunit;

namespace OnlineManagement.Tests
{
    public class ControllerListTests : IDisposable
    {
        /// <summary>
        /// XML namespace of the list's root and Controller elements; import leaves out Controller
        /// elements in any other namespace, as the duplicate test shows.
        /// </summary>
        private const string Ns = "urn:abb-robotics-robotstudio-controllerlist";

        /// <summary>
        /// xUnit builds a new instance for each test, so resetting in the constructor and in
        /// Dispose brackets every test with a clean host.
        /// </summary>
        public ControllerListTests() => TestHost.Reset();
        public void Dispose() => TestHost.Reset();

        private static string ListFile(params XElement[] controllers)
        {
            // A fresh GUID name per call keeps lists from different tests apart; the files are
            // left in the temp folder.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".rsctrl");
            new XElement(XName.Get("ControllerList", Ns), controllers).Save(file);
            return file;
        }

        /// <summary>
        /// The ns parameter lets a test write an element outside the list namespace.
        /// </summary>
        private static XElement Controller(string systemId, string ns = Ns) =>
            new XElement(XName.Get("Controller", ns), new XAttribute("systemId", systemId));

        private static void Import(string file)
        {
            // The answer must be queued before Execute, because the command opens the open-file
            // dialog and takes the file name from it.
            TestHost.AnswerNextDialog(d => { ((ShellOpenFileDialog)d).FileName = file; return DialogResult.OK; });
            TestHost.Execute("OnlineImportControllers");
        }

        /// <summary>
        /// Sorted, so assertions compare ids without depending on the order the controllers were
        /// added in.
        /// </summary>
        private static string[] OnlineIds() => TestHost.Ui(() => ControllerManagerInternal.OnlineControllerReferences.Select(c => c.SystemIdString).OrderBy(i => i).ToArray());

        [Fact]
        public void Import_WithAnUnlistedController_AddsTheOthersLogsAndLeavesTheListFileUnset()
        {
            var log = TestHost.LogFromNow();
            // The middle entry cannot be added; the other two still come online.
            Import(ListFile(Controller(TestHost.Cell1), Controller("00000000-0000-0000-0000-000000000000"), Controller(TestHost.Cell2Remote)));
            // Import finishes in the background, so the test waits for the summary message before
            // checking the results.
            TestHost.WaitUntil(() => log().Any(m => m.Contains("Some controllers of the list could not be added.")));
            Assert.Equal(new[] { TestHost.Cell1, TestHost.Cell2Remote }, OnlineIds());
            // A list that loaded only in part does not become the current list file.
            Assert.Null(TestHost.Ui(() => ControllerManagerInternal.ControllerListFileName));
            // Only the low-bandwidth controller logs a connection warning.
            Assert.Contains(log(), m => m == "Warning: Cell2Remote: The controller is connected in low-bandwidth mode.");
            Assert.DoesNotContain(log(), m => m.StartsWith("Warning: Cell1"));
        }

        [Fact]
        public void ExportThenImport_GivesBackTheOnlineControllersWithoutStations()
        {
            // Export stays disabled until a list file has been loaded.
            Assert.False(TestHost.Ui(() => CommandBarButton.FromID("OnlineExportControllers").GetState().Enabled));
            string file = ListFile(Controller(TestHost.Cell1));
            Import(file);
            TestHost.WaitUntil(() => ControllerManagerInternal.ControllerListFileName == file);
            Assert.True(TestHost.Ui(() => CommandBarButton.FromID("OnlineExportControllers").GetState().Enabled));

            string exported = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".rsctrl");
            TestHost.AnswerNextDialog(d => { ((ShellSaveFileDialog)d).FileName = exported; return DialogResult.OK; });
            TestHost.Execute("OnlineExportControllers");
            // The exported list holds only Cell1, in the same namespace and systemId form that
            // import reads; station controllers are not written.
            Assert.Equal(new[] { TestHost.Cell1 }, XDocument.Load(exported).Root.Elements(XName.Get("Controller", Ns)).Select(e => (string)e.Attribute("systemId")));
            // Exporting makes the written file the current list.
            Assert.Equal(exported, TestHost.Ui(() => ControllerManagerInternal.ControllerListFileName));

            // Reset removes the online controllers, so the second import starts from none.
            TestHost.Reset();
            Import(exported);
            TestHost.WaitUntil(() => ControllerManagerInternal.ControllerListFileName == exported);
            Assert.Equal(new[] { TestHost.Cell1 }, OnlineIds());
        }

        [Fact]
        public void Import_AddsDuplicatesOnceIgnoresOtherNamespacesAndSetsTheListFileOnlyForAnExactMatch()
        {
            var log = TestHost.LogFromNow();
            // Cell1 twice, once upper-cased, and Cell2Remote in another namespace.
            string file = ListFile(Controller(TestHost.Cell1), Controller(TestHost.Cell1.ToUpperInvariant()), Controller(TestHost.Cell2Remote, "urn:other"));
            Import(file);
            // Every listed controller in the list namespace is online after the import, so the
            // file becomes the current list.
            TestHost.WaitUntil(() => ControllerManagerInternal.ControllerListFileName == file);
            // The upper-cased duplicate adds nothing, and the foreign-namespace entry is ignored.
            Assert.Equal(new[] { TestHost.Cell1 }, OnlineIds());

            // Cell1 is there but not in this list: the list is not the current one.
            TestHost.Ui(() => ControllerManagerInternal.ControllerListFileName = null);
            Import(ListFile(Controller(TestHost.Cell2Remote)));
            TestHost.WaitUntil(() => OnlineIds().Length == 2);
            // Pumps pending UI messages so any late update of the list file name runs before the
            // check.
            TestHost.Ui(() => Application.DoEvents());
            Assert.Null(TestHost.Ui(() => ControllerManagerInternal.ControllerListFileName));
            // Neither import reports failed controllers.
            Assert.DoesNotContain(log(), m => m.Contains("could not be added"));
        }

        [Fact]
        public void RemovingAnOnlineController_ClearsTheSelection()
        {
            ControllerObjectReference cell1 = TestHost.Add(TestHost.Cell1);
            TestHost.Ui(() => Selection.SelectedObjects.Add(cell1));
            TestHost.Ui(() => { ControllerManager.ControllerReferences.Remove(cell1); });
            // The selection is not cleared at once, so the test polls for it.
            TestHost.WaitUntil(() => Selection.SelectedObjects.Count == 0);
        }

        [Fact]
        public void StatusPane_ShowsWhileACallRunsOnTheLowBandwidthController()
        {
            ControllerObjectReference remote = TestHost.Add(TestHost.Cell2Remote);
            Assert.Empty(TestHost.Ui(() => UIEnvironment.StatusBar.Panes));
            // Disconnecting is a call on a controller in the list.
            TestHost.Ui(() => { ControllerManager.ControllerReferences.Remove(remote); });
            // A pane appears while the disconnect call runs and goes away when it ends; waiting
            // for both shows it is shown and then removed.
            TestHost.WaitUntil(() => UIEnvironment.StatusBar.Panes.Count == 1);
            TestHost.WaitUntil(() => UIEnvironment.StatusBar.Panes.Count == 0);
            Assert.Null(TestHost.Ui(() => ControllerManager.ControllerReferences[TestHost.Cell2Remote]));
        }

        [Fact]
        public void Exit_RemovesTheOnlineControllersThroughExitTasks()
        {
            TestHost.Add(TestHost.Cell1);
            TestHost.Add(TestHost.Cell2Remote);
            var args = new ExitedEventArgs();
            TestHost.Ui(() => UIEnvironment.RaiseExited(args));
            // One exit task per online controller, two here.
            Assert.Equal(2, args.ExitTasks.Count);
            TestHost.WaitUntil(() => args.ExitTasks.All(t => t.IsCompleted));
            Assert.Empty(OnlineIds());
            // The one reference left is not online, since OnlineIds is empty.
            Assert.Equal(1, TestHost.Ui(() => ControllerManager.ControllerReferences.Count()));
        }
    }
}
