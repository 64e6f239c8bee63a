using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Environment;
using RobotStudio.API.Internal;
using RobotStudio.Services.RobApi;
using ValleTia.OnlineManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OnlineManagement.Tests
{
    /// <summary>
    /// The one started host of the test process: the stand-in window runs its message loop on
    /// its own thread, and tests run their steps there.
    /// </summary>
    internal static class TestHost
    {
        private static HostWindow s_window;
        private static readonly List<string> s_log = new List<string>();

        static TestHost()
        {
            var ready = new ManualResetEvent(false);
            // The thread uses locals only: this class's statics wait for this constructor.
            HostWindow window = null;
            var thread = new Thread(() =>
            {
                // Windows Forms opens its display first and keeps it: System.Drawing's start, in the
                // first control, opens and closes one of its own, and an X server left without
                // clients resets, when Windows Forms' open can fail ("Could not open display").
                _ = SystemInformation.MouseButtons;
                window = new HostWindow();
                OnlineManager.Initialize();
                Logger.MessageAdded += Collect;
                window.Shown += (s, e) => ready.Set();
                Application.Run(window);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            s_window = window;
        }

        private static void Collect(LogMessage message)
        {
            lock (s_log) s_log.Add(message.ToString());
        }

        public static void Ui(Action action) => s_window.Invoke(action);

        public static T Ui<T>(Func<T> func) => (T)s_window.Invoke(func);

        /// <summary>Waits, with the window's loop running, until the condition holds on its thread.</summary>
        public static void WaitUntil(Func<bool> condition, int timeoutMs = 15000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!Ui(condition))
            {
                Assert.True(DateTime.Now < end, "Timed out waiting.");
                Thread.Sleep(20);
            }
        }

        public const string Cell1 = "0f3c9b7a-2e4d-4f61-8b1a-5c6d7e8f9a02";
        public const string Cell2Remote = "c7d2e4f6-8a1b-4c3d-9e5f-6a7b8c9d0e03";

        public static void Execute(string commandId) => Ui(() => CommandBarButton.FromID(commandId).Execute());

        /// <summary>Answers the next dialog of the stand-in host.</summary>
        public static void AnswerNextDialog(Func<object, DialogResult> answer) => ValleTia.GUISupport.DialogHook.NextAnswer = answer;

        public static ControllerObjectReference Add(string systemId)
        {
            Ui(() => { ControllerManager.ControllerReferences.Add(systemId); });
            WaitUntil(() => ControllerManager.ControllerReferences[systemId] != null);
            return Ui(() => ControllerManager.ControllerReferences[systemId]);
        }

        /// <summary>Removes the online controllers and forgets the controller list file.</summary>
        public static void Reset()
        {
            Ui(() =>
            {
                foreach (ControllerObjectReference c in ControllerManagerInternal.OnlineControllerReferences.ToList())
                    ControllerManager.ControllerReferences.Remove(c).PumpingWait();
                ControllerManagerInternal.ControllerListFileName = null;
                Selection.SelectedObjects.Clear();
            });
        }

        /// <summary>Log messages from now on.</summary>
        public static Func<List<string>> LogFromNow()
        {
            int start;
            lock (s_log) start = s_log.Count;
            return () => { lock (s_log) return s_log.GetRange(start, s_log.Count - start); };
        }
    }
}
