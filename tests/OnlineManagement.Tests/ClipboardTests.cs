/*
 * Drives the Copy, Paste and Delete commands end to end through the test host. Each test selects
 * controller references, runs a command by its id, then checks the module names of task T_ROB1, or
 * the controller and relation lists. Every test instance calls TestHost.Reset on construction and
 * on Dispose, and the constructor adds the Cell1 controller, so each test starts from the station
 * controller plus Cell1. All reads and writes of host state go through TestHost.Ui.
 */
using System;
using System.Linq;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Environment;
using RobotStudio.API.Internal;
using RobotStudio.Services.RobApi;
using Xunit;

namespace OnlineManagement.Tests
{
    public class ClipboardTests : IDisposable
    {
        /// <summary>
        /// C# runs field initializers before the constructor body, so the station controller is
        /// looked up before the constructor's TestHost.Reset call.
        /// </summary>
        private readonly ControllerObjectReference _station = TestHost.Ui(() => ControllerManager.ControllerReferences.First(c => c.IsStationController));
        private readonly ControllerObjectReference _cell1;

        public ClipboardTests()
        {
            TestHost.Reset();
            _cell1 = TestHost.Add(TestHost.Cell1);
        }

        public void Dispose() => TestHost.Reset();

        private static ControllerObjectReference Task(ControllerObjectReference controller) => controller.Child(ControllerObjectType.Task, "T_ROB1");
        private static ControllerObjectReference Module(ControllerObjectReference controller, string name) => Task(controller).Child(ControllerObjectType.Module, name);
        private static string[] Modules(ControllerObjectReference controller) => TestHost.Ui(() => controller.RobControllerConnection.Rapid.ModuleNames("T_ROB1").ToArray());

        private static void Select(object obj) => TestHost.Ui(() =>
        {
            Selection.SelectedObjects.Clear();
            Selection.SelectedObjects.Add(obj);
        });

        private static bool CanExecute(string id) => TestHost.Ui(() => CommandBarButton.FromID(id).GetState().Enabled);

        /// <summary>
        /// Copy acts on the selected module and Paste on the selected task, so the selection has to
        /// change between the two commands.
        /// </summary>
        private static void CopyPaste(ControllerObjectReference module, ControllerObjectReference target)
        {
            Select(module);
            TestHost.Execute("Copy");
            Select(Task(target));
            TestHost.Execute("Paste");
        }

        private static void LoadModule(ControllerObjectReference controller, string text) =>
            TestHost.Ui(() => controller.RobControllerConnection.Rapid.LoadModuleText("T_ROB1", text, false).PumpingWait());

        [Fact]
        public void Paste_LoadsTheModuleOnTheTargetTaskRenamingItWhileTheNameIsTaken()
        {
            // The same module is pasted three times: the first paste keeps the name Utility, and
            // the next two get Utility1 and then Utility2 because the name is already taken, which
            // gives the list asserted below.
            CopyPaste(Module(_station, "Utility"), _cell1);
            CopyPaste(Module(_station, "Utility"), _cell1);
            CopyPaste(Module(_station, "Utility"), _cell1);
            Assert.Equal(new[] { "MainModule", "user", "Utility", "Utility1", "Utility2" }, Modules(_cell1));
            string text = TestHost.Ui(() => _cell1.RobControllerConnection.Rapid.GetModuleText("RAPID/T_ROB1/Utility2").PumpingResult());
            // The pasted text's MODULE line must carry the new name. Carriage returns are stripped
            // so that this check holds with either line ending, and the procedure check shows the
            // body came along unchanged.
            Assert.StartsWith("MODULE Utility2\n", text.Replace("\r", ""));
            Assert.Contains("PROC Wait1()", text);
        }

        [Fact]
        public void Paste_SkipsSystemModulesAndIsRefusedWithoutTheLoadProgramGrant()
        {
            // The test expects BASE to be skipped as a system module, so Cell1 still has only its
            // two modules.
            CopyPaste(Module(_station, "BASE"), _cell1);
            Assert.Equal(new[] { "MainModule", "user" }, Modules(_cell1));

            // The test expects Paste to stay disabled on this controller's task, which per the
            // test name lacks the load-program grant, while Cell1's task still allows it.
            ControllerObjectReference remote = TestHost.Add(TestHost.Cell2Remote);
            Select(Module(_station, "Utility"));
            TestHost.Execute("Copy");
            Select(Task(remote));
            Assert.False(CanExecute("Paste"));
            Select(Task(_cell1));
            Assert.True(CanExecute("Paste"));
            // Modules only, onto a task only.
            Select(_cell1);
            Assert.False(CanExecute("Paste"));
        }

        [Fact]
        public void Paste_SkipsAnUnreadableModuleAndLogsWhenTheRenamedModuleStillExists()
        {
            // The returned function is called later and yields the log messages added from this
            // point on.
            var log = TestHost.LogFromNow();
            // A NOVIEW module cannot be read through GetModuleText, so the paste below is expected
            // to leave the station without it.
            LoadModule(_cell1, "MODULE Secret(NOVIEW)\nENDMODULE");
            // A lower-case keyword: the rename of the MODULE line does not apply.
            LoadModule(_cell1, "Module Mixed\nENDMODULE");
            try
            {
                CopyPaste(Module(_cell1, "Secret"), _station);
                Assert.DoesNotContain("Secret", Modules(_station));
                CopyPaste(Module(_cell1, "Mixed"), _station);
                // On the second paste Mixed already exists on the station. The load is refused,
                // the station keeps a single Mixed, and exactly one error is logged.
                CopyPaste(Module(_cell1, "Mixed"), _station);
                Assert.Equal(1, Modules(_station).Count(m => m == "Mixed"));
                Assert.Equal(new[] { "Error: The operation was cancelled: an object named Mixed already exists." }, log());
            }
            finally
            {
                // In a finally block, so the pasted Mixed is removed from the station controller
                // even when an assertion above fails.
                TestHost.Ui(() => _station.RobControllerConnection.Rapid.DeleteModule("T_ROB1", "Mixed").PumpingWait());
            }
        }

        [Fact]
        public void Delete_RemovesModulesAndOnlineControllersButNoStationController()
        {
            // Deleting a selected module removes only that module from the task.
            Select(Module(_cell1, "MainModule"));
            TestHost.Execute("Delete");
            Assert.Equal(new[] { "user" }, Modules(_cell1));

            Select(_station);
            // The station controller cannot be deleted; the online Cell1 controller can.
            Assert.False(CanExecute("Delete"));
            Select(_cell1);
            TestHost.Execute("Delete");
            // The test expects the lookup by Cell1 to give null once the controller is removed.
            Assert.Null(TestHost.Ui(() => ControllerManager.ControllerReferences[TestHost.Cell1]));
            // Removing a controller rebuilds the host window's tree, and that rebuild clears the
            // selection.
            Assert.Empty(TestHost.Ui(() => Selection.SelectedObjects));
        }

        [Fact]
        public void Delete_RemovesASelectedTransferRelation()
        {
            // A selected transfer relation is deleted by the same Delete command and removed from
            // the manager's list of relations.
            var relation = new TransferRelation("Station to Cell1");
            TestHost.Ui(() => ControllerManager.Relations.Add(relation));
            Select(relation);
            TestHost.Execute("Delete");
            Assert.Empty(TestHost.Ui(() => ControllerManager.Relations));
        }
    }
}
