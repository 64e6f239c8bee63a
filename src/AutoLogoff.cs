using System;
using System.Windows.Forms;
using System.Diagnostics;

using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;

namespace ValleTia.OnlineManagement
{
	/// <summary>
	/// Summary description for AutoLogoff.
	/// </summary>
	public class AutoLogoff : System.IDisposable
	{
		public AutoLogoff()
		{
			
			// set options values
			_timerAutomaticTimeout = new Timer();

			_bEnabled = (bool)Options.GetValue("RobotStudioOnline", "AutomaticTimeout.Enabled");
			_unMinutes = (int)Options.GetValue("RobotStudioOnline", "AutomaticTimeout.Time");
			
			if (_bEnabled==true && _unMinutes > 0)
			{
				// Minutes to milliseconds, e.g. 15 minutes gives 900000. The timer is only created
				// here, not started; StartTimer starts it. A zero or negative time is left to
				// StartTimer, as the timer refuses such an interval.
				_timerAutomaticTimeout.Interval = _unMinutes*60*1000;
			}

			Options.SectionChanged += new SectionChangedEventHandler(Options_SectionChanged);
		}

		public void Dispose()
		{

			if (_timerAutomaticTimeout!=null)
				_timerAutomaticTimeout.Stop();

			UIEnvironment.ExecutedCommand -= new ExecutedCommandEventHandler(UIEnvironment_ExecutedCommand);
			UIEnvironment.ExecutingCommand -= new ExecutingCommandEventHandler(UIEnvironment_ExecutingCommand);
			Options.SectionChanged -= new SectionChangedEventHandler(Options_SectionChanged);


		}
		
		/// <summary>
		/// Init AutoLogoff management
		/// </summary>
		public void Init()
		{
			// Make sure timer is not null
			if (_timerAutomaticTimeout!=null)
			{
				// Tick and command handlers are attached only here, so Init must be called once
				// before StartTimer has any effect.
				_timerAutomaticTimeout.Tick+=new EventHandler(_timerAutomaticTimeout_Tick);
			}

			UIEnvironment.ExecutingCommand += new ExecutingCommandEventHandler(UIEnvironment_ExecutingCommand);
			UIEnvironment.ExecutedCommand += new ExecutedCommandEventHandler(UIEnvironment_ExecutedCommand);
		}

		/// <summary>
		/// Sets the timer interval to the configured time and starts the timer
		/// if automatic timeout is enabled
		/// </summary>
		public void StartTimer()
		{

			if (_timerAutomaticTimeout == null)
				return;

			// A zero or negative time leaves the previous interval and never starts the timer, so
			// no logoff happens.
			if (_unMinutes > 0)
			{
                _timerAutomaticTimeout.Interval = _unMinutes * 60 * 1000;

				if (_bEnabled==true)
				{
					_timerAutomaticTimeout.Start();
				}
			}

			
		}

		/// <summary>
		/// Events that handle changes in the options dialog
		/// </summary>
		private void Options_SectionChanged(object sender, SectionChangedEventArgs e)
		{

			if (_timerAutomaticTimeout == null)
				return;

			if (e.Section == "RobotStudioOnline.AutomaticTimeout")
			{
				// Stop first so a disabled or changed setting never leaves the old countdown
				// running.
				_timerAutomaticTimeout.Stop();

				// Get new values from options
				_bEnabled = (bool)Options.GetValue("RobotStudioOnline", "AutomaticTimeout.Enabled");
				_unMinutes = (int)Options.GetValue("RobotStudioOnline", "AutomaticTimeout.Time");
				
				// Set timer
				StartTimer();
			}
			

		}

		/// <summary>
		/// Events we want to listen to so that we can determine if a command has been executed
		/// </summary>
		private void UIEnvironment_ExecutingCommand(object sender, ExecutingCommandEventArgs e)
		{

			if (_timerAutomaticTimeout == null)
				return;
				
			// If Enabled, stop timer
			if (_bEnabled==true) 
			{
				// Stopping while a command runs and restarting after it makes each command reset
				// the idle countdown.
				_timerAutomaticTimeout.Stop();
			}
		}

		private void UIEnvironment_ExecutedCommand(object sender, ExecutedCommandEventArgs e)
		{
            
			if (_timerAutomaticTimeout == null)
				return;

			// If Enabled, start timer
			if (_bEnabled==true)
			{
				// StartTimer sets Interval again, which restarts the countdown from the full
				// period.
				StartTimer();
			}
		}

		/// <summary>
		/// Logoff timer when timer occurs
		/// </summary>
		private void _timerAutomaticTimeout_Tick(object sender, EventArgs e)
		{

			if (_timerAutomaticTimeout == null)
				return;

			// Log off all connections
			if (_bEnabled==true)
			{
				System.Diagnostics.Trace.WriteLine("Logoff timer occured after " + _unMinutes + " minutes", "Debug");
				
				CommandBarButton ToolbarButtonLogoffAll = CommandBarButton.FromID("ControllerLogoffAll");
				if (ToolbarButtonLogoffAll != null)
				{
					ToolbarButtonLogoffAll.Execute();
				}
				else
				{
					System.Diagnostics.Trace.WriteLine("Couldn't find ControllerLogoffAll command!!","Debug");
				}
			}
			
			// Stopped after firing so logoff happens once; only the next executed command or
			// options change starts a new countdown.
			_timerAutomaticTimeout.Stop();
		}


		static private bool _bEnabled;
		static private int _unMinutes;
		/// <summary>
		/// The timer and settings are static, so every AutoLogoff instance shares one timer;
		/// disposing any instance stops it for all.
		/// </summary>
		static private Timer _timerAutomaticTimeout;

	}
}
