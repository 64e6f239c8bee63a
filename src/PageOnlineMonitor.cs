using System;
using System.Windows.Forms;
using System.ComponentModel;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;

namespace ValleTia.OnlineManagement
{	
	/// <summary>
	/// Class implementing options page online monitor.
	/// </summary>
	[DesignTimeVisible(false)]
	public partial class PageOnlineMonitor : UserControl, IOptionsPage
	{
		#region Private fields

		/// <summary>
		/// Set by the control event handlers and cleared only by Reset and Apply.
		/// </summary>
		private Boolean modified;
		
		#endregion


		/// <summary>
        /// Constructor.
		/// </summary>
		public PageOnlineMonitor() 
		{
			InitializeComponent();

            // Set quantities
            numericUpDownUpdateRate.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Time;
            // Assigned after InitializeComponent, which sets every quantity to None, and before
            // Reset loads the values.
            numericUpDownRevoluteWarning.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Rotation;
            numericUpDownRevoluteError.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Rotation;
            numericUpDownLinearWarning.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Distance;
            numericUpDownLinearError.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Distance;
            numericUpDownAxis5SingularityWarning.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Rotation;

			Reset();
		}

	
		#region IOptionsPage Members

		/// <summary>
		/// Gets the unique identifier of this page.
		/// </summary>
		/// <value>The page identifier.</value>
        public String Id
		{
            get { return "OnlinMonitor"; }
		}


		/// <summary>
		/// Gets the caption of this page.
		/// </summary>
		/// <value>The page caption.</value>
        public String Caption
        {
            get { return Resources.OnlineMonitor; }
		}

        /// <summary>
        /// Gets the description of this page.
        /// </summary>
        /// <value>The page description.</value>
        public String Description
        {
            get { return Resources.OnlineMonitorDescription; }
        }

		/// <summary>
		/// Gets the caption of the group this page belongs to, or an empty string.
		/// </summary>
		/// <value>The group caption or an empty string.</value>
        public String GroupCaption
        {
            get { return Resources.GroupOnline; }
	
		}

		/// <summary>
		/// Gets the value indicating if this page contains modifications compared to its original state.
		/// </summary>
		/// <value><c>true</c> if modified; otherwise, <c>false</c>.</value>
		public bool Modified
		{
            get { return modified; }
		}


		/// <summary>
		/// Gets the control to show for this page.
		/// </summary>
		/// <value>The control to show for this page.</value>
		public Control PageControl
		{
			get { return this; }
		}

		/// <summary>
		/// Resets the options page to the values in the configuration.
		/// </summary>
		public void Reset()
		{
            var updateRate = Convert.ToDouble(Options.GetValue("RobotStudioOnline", "OnlineMonitor.UpdateRate"));
            // A stored rate below MinValue is shown as the minimum. For example, a stored 0 is
            // shown as 0.05. Values above MaxValue are not clamped.
            numericUpDownUpdateRate.Value = updateRate < numericUpDownUpdateRate.MinValue ? numericUpDownUpdateRate.MinValue : updateRate;
            // If these assignments raise ValueChanged, its handler lifts each warning limit to at
            // least the error limit shown at that moment, so each error limit is loaded before its
            // warning limit.
            // The key string must stay identical to the one used in SetDefault and Apply.
            numericUpDownRevoluteError.Value = Convert.ToDouble(Options.GetValue("RobotStudioOnline", "OnlineMonitor.ErrorLimitRevoltue"));
            numericUpDownRevoluteWarning.Value = Convert.ToDouble(Options.GetValue("RobotStudioOnline", "OnlineMonitor.WarningLimitRevolute"));
            numericUpDownLinearError.Value = Convert.ToDouble(Options.GetValue("RobotStudioOnline", "OnlineMonitor.ErrorLimitPrismatic"));
            numericUpDownLinearWarning.Value = Convert.ToDouble(Options.GetValue("RobotStudioOnline", "OnlineMonitor.WarningLimitPrismatic"));
            numericUpDownAxis5SingularityWarning.Value = Convert.ToDouble(Options.GetValue("RobotStudioOnline", "OnlineMonitor.WarningSingularityAxisFive"));
             // Cleared after all assignments, because their change handlers may have set it.
             modified = false;
		}

		/// <summary>
		/// Sets the options page values to the default.
		/// </summary>
		public void SetDefault()
		{            
            // Unlike Reset, this does not clamp the update rate to MinValue.
            numericUpDownUpdateRate.Value = Convert.ToDouble(Options.GetDefaultValue("RobotStudioOnline", "OnlineMonitor.UpdateRate"));
            // Each error limit before its warning limit, as in Reset.
            numericUpDownRevoluteError.Value = Convert.ToDouble(Options.GetDefaultValue("RobotStudioOnline", "OnlineMonitor.ErrorLimitRevoltue"));
            numericUpDownRevoluteWarning.Value = Convert.ToDouble(Options.GetDefaultValue("RobotStudioOnline", "OnlineMonitor.WarningLimitRevolute"));
            numericUpDownLinearError.Value = Convert.ToDouble(Options.GetDefaultValue("RobotStudioOnline", "OnlineMonitor.ErrorLimitPrismatic"));
            numericUpDownLinearWarning.Value = Convert.ToDouble(Options.GetDefaultValue("RobotStudioOnline", "OnlineMonitor.WarningLimitPrismatic"));
            numericUpDownAxis5SingularityWarning.Value = Convert.ToDouble(Options.GetDefaultValue("RobotStudioOnline", "OnlineMonitor.WarningSingularityAxisFive"));
		}

		/// <summary>
		/// Event called to apply the settings on a page.
		/// </summary>
		public void Apply()
		{
            Options.SetValue("RobotStudioOnline", "OnlineMonitor.UpdateRate", numericUpDownUpdateRate.Value);
            Options.SetValue("RobotStudioOnline", "OnlineMonitor.WarningLimitRevolute", numericUpDownRevoluteWarning.Value);
            Options.SetValue("RobotStudioOnline", "OnlineMonitor.ErrorLimitRevoltue", numericUpDownRevoluteError.Value);
            Options.SetValue("RobotStudioOnline", "OnlineMonitor.WarningLimitPrismatic", numericUpDownLinearWarning.Value);
            Options.SetValue("RobotStudioOnline", "OnlineMonitor.ErrorLimitPrismatic", numericUpDownLinearError.Value);
            Options.SetValue("RobotStudioOnline", "OnlineMonitor.WarningSingularityAxisFive", numericUpDownAxis5SingularityWarning.Value);
			modified = false;
		}

		/// <summary>
		/// Determines whether if this page has any errors with the current options in the page.
		/// </summary>
		/// <returns><c>true</c> if there are errors, otherwise <c>false</c>.</returns>
		public Boolean HasErrors()
		{
			Boolean allValid = numericUpDownAxis5SingularityWarning.IsValid &&
                numericUpDownLinearError.IsValid &&
                numericUpDownLinearWarning.IsValid &&
				numericUpDownRevoluteError.IsValid &&
                numericUpDownRevoluteWarning.IsValid &&
                numericUpDownUpdateRate.IsValid;

			// A warning limit below its error limit is an error. The axis 5 singularity warning
			// has no paired error limit, so only its validity is checked.
			Boolean correctLimits = numericUpDownLinearWarning.Value >= numericUpDownLinearError.Value &&
				                    numericUpDownRevoluteWarning.Value >= numericUpDownRevoluteError.Value;

            // Must be strictly positive, on top of the MinValue of 0.05 set in the designer.
            Boolean correctUpdateRate = numericUpDownUpdateRate.Value > 0d;

			// Inverted, because this method returns true when something is wrong.
			return !(allValid && correctLimits && correctUpdateRate);
            
		}
		#endregion

        /// <summary>
        /// A change in validity alone also counts as a modification.
        /// </summary>
        private void numericTextBox_IsValidChanged(object sender, EventArgs e)
        {
            modified = true;
        }

        private void numericTextBox_ValueChanged(object sender, EventArgs e)
        {
            // Only the warning limit is raised; the error limit is never lowered. For example,
            // with an error limit of 10 and a warning of 5, the warning becomes 10. If the
            // assignment raises ValueChanged again, the second pass finds no violation.
            if (numericUpDownLinearWarning.Value < numericUpDownLinearError.Value)
            {
                numericUpDownLinearWarning.Value = numericUpDownLinearError.Value;
            }

            if (numericUpDownRevoluteWarning.Value < numericUpDownRevoluteError.Value)
            {
                numericUpDownRevoluteWarning.Value = numericUpDownRevoluteError.Value;
            }

            modified = true;
        }
    }
}
