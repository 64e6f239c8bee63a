using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ValleTia.GUISupport;

namespace ValleTia.OnlineManagement
{
	/// <summary>
	/// Class implementing options page authentication.
	/// </summary>
	[DesignTimeVisible(false)]
	public partial class PageAuthentication : UserControl, IOptionsPage
	{
		#region Private fields

		/// <summary>
		/// Set by every control change handler and cleared by Reset and Apply; Modified reports it.
		/// </summary>
		private Boolean modified;
		
		#endregion


		/// <summary>
        /// Constructor.
		/// </summary>
		public PageAuthentication() 
		{
			InitializeComponent();
            // Runs after InitializeComponent because it fills controls that the designer code
            // creates.
            Reset();
		}

	
		#region IOptionsPage Members

		/// <summary>
		/// Gets the unique identifier of this page.
		/// </summary>
		/// <value>The page identifier.</value>
        public String Id
		{
            get { return "OnlineAuthentication"; }
		}


		/// <summary>
		/// Gets the caption of this page.
		/// </summary>
		/// <value>The page caption.</value>
        public String Caption
        {
            get { return Resources.Authentication; }
		}

        /// <summary>
        /// Gets the description of this page.
        /// </summary>
        /// <value>The page description.</value>
        public String Description
        {
            get { return Resources.Authentication; }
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
            // Recent users is stored in configuration file
            listBoxUsers.Items.Clear();
            foreach (String user in AppConfiguration.GetMRUList("UASUsers"))
                listBoxUsers.Items.Add(user);

            checkBoxAutoLogoff.Checked = (bool)Options.GetValue("RobotStudioOnline", "AutomaticTimeout.Enabled");
            // The designer limits this control to 1 through 60, and NumericUpDown throws if it is
            // assigned a value outside that range. The unboxing cast also requires the stored
            // value to be a boxed int.
            numericUpDownTimeout.Value = (int)Options.GetValue("RobotStudioOnline", "AutomaticTimeout.Time");

            // Both radio buttons are set explicitly so exactly one is checked, whatever the
            // designer state.
            var useFop = (bool)Options.GetValue("RobotStudio", "Controller.UseControllerLanguage");
            radioButtonFP.Checked = useFop;
            radioButtonRS.Checked = !useFop;

            UpdateButtonEnable();
            // Must come last, because the assignments above can raise change events whose handlers
            // set modified.
            modified = false;
		}

		/// <summary>
		/// Sets the options page values to the default.
		/// </summary>
		public void SetDefault()
		{
            // The user list is left as it is. modified is not cleared here, so changes made by the
            // defaults still count as modifications for Apply.
            checkBoxAutoLogoff.Checked = (bool)Options.GetDefaultValue("RobotStudioOnline", "AutomaticTimeout.Enabled");
            numericUpDownTimeout.Value = (int)Options.GetDefaultValue("RobotStudioOnline", "AutomaticTimeout.Time");
            var useFop = (bool)Options.GetDefaultValue("RobotStudio", "Controller.UseControllerLanguage");
            radioButtonFP.Checked = useFop;
            radioButtonRS.Checked = !useFop;
		}

		/// <summary>
		/// Event called to apply the settings on a page.
		/// </summary>
		public void Apply()
		{
            // The list is written back on every Apply, even when no user was removed.
            AppConfiguration.SetMRUList("UASUsers", listBoxUsers.Items.Cast<string>());

            Options.SetValue("RobotStudioOnline", "AutomaticTimeout.Enabled", checkBoxAutoLogoff.Checked);
            // The control keeps whole numbers from 1 to 60, so converting to Int32 drops nothing.
            Options.SetValue("RobotStudioOnline", "AutomaticTimeout.Time", Decimal.ToInt32(numericUpDownTimeout.Value));

            // Only a real change of the language choice requests a restart. Applying the same
            // choice again does nothing here.
            if (radioButtonFP.Checked != (bool)Options.GetValue("RobotStudio", "Controller.UseControllerLanguage"))
            {
                Options.RestartRequired = true;
                Options.SetValue("RobotStudio", "Controller.UseControllerLanguage", radioButtonFP.Checked);
                RobotStudio.Services.RobApi.Retained.RobLocalizedTexts.UseControllerLanguage = radioButtonFP.Checked;
            }

            modified = false;
		}

		/// <summary>
		/// Determines whether if this page has any errors with the current options in the page.
		/// </summary>
		/// <returns><c>true</c> if there are errors, otherwise <c>false</c>.</returns>
		public Boolean HasErrors()
		{
			// The timeout control limits its own range, so this page has nothing to validate.
			return false;
		}

		#endregion

        private void checkBoxAutoLogoff_CheckedChanged(object sender, EventArgs e)
        {
            modified = true;
            // The timeout controls are enabled only while automatic logoff is checked.
            label2.Enabled = checkBoxAutoLogoff.Checked;
            numericUpDownTimeout.Enabled = checkBoxAutoLogoff.Checked;
        }

        private void numericUpDownTimeout_ValueChanged(object sender, EventArgs e)
        {
            modified = true;
        }

        /// <summary>
        /// Selection only changes which buttons are enabled; it does not mark the page modified.
        /// </summary>
        private void listBoxUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtonEnable();
        }

        private void UpdateButtonEnable()
        {
            buttonRemove.Enabled = listBoxUsers.SelectedIndex >= 0;
            buttonRemoveAll.Enabled = listBoxUsers.Items.Count > 0;
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            listBoxUsers.Items.Remove(listBoxUsers.SelectedItem);
            UpdateButtonEnable();
            modified = true;
        }

        private void buttonRemoveAll_Click(object sender, EventArgs e)
        {
            listBoxUsers.Items.Clear();
            UpdateButtonEnable();
            modified = true;
        }

        /// <summary>
        /// Both language radio buttons share this handler, so a switch raises it twice.
        /// </summary>
        private void radioButtonLang_CheckedChanged(object sender, EventArgs e)
        {
            modified = true;
        }
    }
}
