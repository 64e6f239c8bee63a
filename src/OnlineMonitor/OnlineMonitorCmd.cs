/*
 * Toggles polling of one selected online controller's axes. It logs each change of an axis between
 * normal, near its joint limit, at its joint limit, and (for axis 5 only) near zero. OnExecute
 * starts or stops a run and clears _states. Each tick reads all axes asynchronously, passes them
 * to Check and only then re-arms the timer, so reads never overlap.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Environment;
using RobotStudio.Services.RobApi;

namespace ValleTia.OnlineManagement.OnlineMonitor
{
    /// <summary>
    /// Command that monitors the axes of the selected online controller and logs each axis that
    /// comes near a joint limit, or axis 5 near its singularity, with the limits of the options.
    /// </summary>
    public class OnlineMonitorCmd : CommandHandlerBase
    {
        private readonly Timer _timer = new Timer();
        /// <summary>
        /// The monitored controller, or null when idle; Timer_Tick compares it after its await to
        /// notice a stop or a switch.
        /// </summary>
        private ControllerObjectReference _controller;
        /// <summary>
        /// Last logged state of each axis: "Error", "Warning", "Singularity" or null when normal.
        /// </summary>
        private readonly Dictionary<int, string> _states = new Dictionary<int, string>();

        public OnlineMonitorCmd()
        {
            _timer.Tick += Timer_Tick;
        }

        private static ControllerObjectReference SelectedController()
        {
            // Null unless exactly one object is selected and it is a whole controller, not a task
            // or module, without IsStationController set.
            return Selection.SelectedObjects.Count == 1 && Selection.SelectedObjects[0] is ControllerObjectReference r
                && r.ObjectType == ControllerObjectType.Controller && !r.IsStationController ? r : null;
        }

        public override void OnUpdateUi(string id, UpdateCommandUIEventArgs args)
        {
            args.Enabled = SelectedController() != null;
        }

        public override void OnExecute(string id)
        {
            ControllerObjectReference selected = SelectedController();
            if (selected == null)
                return;
            // Taken before _controller is cleared: executing on the monitored controller only
            // stops it, while executing on another one stops the old run and starts a new one.
            bool stop = selected == _controller;
            if (_controller != null)
            {
                _timer.Stop();
                Logger.AddMessage(new LogMessage(_controller + ": Online Monitor stopped", LogMessageSeverity.Information));
                _controller = null;
            }
            if (stop)
                return;
            _controller = selected;
            // A missing entry counts as normal, so axes that start within their limits are not
            // logged when a run begins.
            _states.Clear();
            Logger.AddMessage(new LogMessage(_controller + ": Online Monitor started", LogMessageSeverity.Information));
            StartTimer();
        }

        /// <summary>
        /// The option in seconds becomes milliseconds, kept at least 1 because the timer rejects a
        /// smaller interval: 0.5 gives 500, and 0.0004 gives 0 and so 1.
        /// </summary>
        private void StartTimer()
        {
            // The update rate is read at each tick, so a changed option applies from the next one.
            _timer.Interval = Math.Max(1, (int)(1000 * Convert.ToDouble(Options.GetValue("RobotStudioOnline", "OnlineMonitor.UpdateRate"))));
            _timer.Start();
        }

        private async void Timer_Tick(object sender, EventArgs e)
        {
            // Stopped during the read so no other tick starts while GetAxes is pending; only the
            // success path below re-arms it.
            _timer.Stop();
            ControllerObjectReference controller = _controller;
            try
            {
                RobAxis[] axes = await controller.RobControllerConnection.GetAxes();
                // Monitoring was stopped or switched during the read, so the result is dropped and
                // restarting the timer is left to OnExecute.
                if (controller != _controller)
                    return;
                for (int i = 0; i < axes.Length; i++)
                    Check(controller, i + 1, axes[i]);
                StartTimer();
            }
            catch (Exception ex)
            {
                // Keeps exceptions from leaving the async void handler; after a failed read or
                // check the timer stays stopped.
                ABB.Robotics.RobotStudio.Diagnostics.ApplicationLogger.LogException(ex, false);
            }
        }

        /// <summary>
        /// Read on every check, so a changed threshold applies from the next tick.
        /// </summary>
        private static double Limit(string key)
        {
            return Convert.ToDouble(Options.GetValue("RobotStudioOnline", "OnlineMonitor." + key));
        }

        /// <summary>
        /// Logs an axis once each time its state changes.
        /// </summary>
        private void Check(ControllerObjectReference controller, int axisNumber, RobAxis axis)
        {
            bool revolute = axis.Type == RobAxisType.Revolute;
            // Distance to the nearer limit, negative once past one: limits -180 and 180 with value
            // 175 give min(355, 5) = 5.
            double distance = Math.Min(axis.Value - axis.LowerLimit, axis.UpperLimit - axis.Value);
            string state = null;
            // Tests run from strictest to loosest. With an error limit of 1 and a warning limit of
            // 5, a distance of 3 gives Warning. Axis 5 is flagged near zero only while it is clear
            // of both joint limits.
            if (distance <= Limit(revolute ? "ErrorLimitRevoltue" : "ErrorLimitPrismatic"))
                state = "Error";
            else if (distance <= Limit(revolute ? "WarningLimitRevolute" : "WarningLimitPrismatic"))
                state = "Warning";
            else if (axisNumber == 5 && Math.Abs(axis.Value) <= Limit("WarningSingularityAxisFive"))
                state = "Singularity";

            _states.TryGetValue(axisNumber, out string previous);
            if (state == previous)
                return;
            // Null is stored as well, so an axis that leaves normal again is logged again.
            _states[axisNumber] = state;
            string prefix = controller + ": axis " + axisNumber;
            switch (state)
            {
                case "Error":
                    Logger.AddMessage(new LogMessage(prefix + " is at its joint limit", LogMessageSeverity.Error));
                    break;
                case "Warning":
                    Logger.AddMessage(new LogMessage(prefix + " is near its joint limit", LogMessageSeverity.Warning));
                    break;
                case "Singularity":
                    Logger.AddMessage(new LogMessage(prefix + " is near the wrist singularity", LogMessageSeverity.Warning));
                    break;
                // Only a null state reaches here, meaning an axis coming back from a logged state,
                // since null equal to a null previous returned above.
                default:
                    Logger.AddMessage(new LogMessage(prefix + " is back within its limits", LogMessageSeverity.Information));
                    break;
            }
        }
    }
}
