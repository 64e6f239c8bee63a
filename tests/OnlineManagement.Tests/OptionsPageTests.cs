/*
 * Opens options dialog pages the way a user does and drives their private controls by reflection.
 * It then checks what Ok stores in Options and what a fresh dialog shows from it. Field reads a
 * private instance field by name, and Page shows the dialog and selects the tab that holds a page.
 * Each test puts back the options it changed so later tests see the defaults. The automatic logoff
 * test also starts the module again in a fresh domain through OnlineMonitorTests.InFreshDomain.
 * The terminal test writes the serial port registry key whose values the page lists as ports.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Environment;
using ValleTia.GUISupport.Forms;
using ValleTia.OnlineManagement;
using Xunit;

namespace OnlineManagement.Tests
{
    public class OptionsPageTests
    {
        /// <summary>
        /// GetField with NonPublic and Instance finds only fields declared on the owner's own type;
        /// a wrong name makes GetField return null and the GetValue call throw.
        /// </summary>
        internal static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>Shows the dialog on the page of that type, as the user opens it.</summary>
        private static T Page<T>(OptionsDialog dialog)
        {
            // Single throws unless the dialog holds exactly one page of type T.
            T page = dialog.Pages.OfType<T>().Single();
            dialog.Show();
            ((TabPage)((Control)(object)page).Parent).Select();
            return page;
        }

        [Fact]
        public void AuthenticationPage_ListsUsersRemovesThemAndEnablesTimeoutWithAutoLogoff()
        {
            TestHost.Ui(() =>
            {
                var dialog = new OptionsDialog();
                var page = Page<PageAuthentication>(dialog);
                var users = Field<ListBox>(page, "listBoxUsers");
                Assert.Contains("Default User", users.Items.Cast<string>());
                // The timeout box is enabled only while automatic logoff is checked.
                Assert.False(Field<NumericUpDown>(page, "numericUpDownTimeout").Enabled);
                Field<CheckBox>(page, "checkBoxAutoLogoff").Checked = true;
                Assert.True(Field<NumericUpDown>(page, "numericUpDownTimeout").Enabled);
                Field<CheckBox>(page, "checkBoxAutoLogoff").Checked = false;

                users.Items.Add("Someone");
                users.SelectedItem = "Someone";
                // Remove deletes only the selected user.
                Field<Button>(page, "buttonRemove").PerformClick();
                Assert.DoesNotContain("Someone", users.Items.Cast<string>());
                Field<Button>(page, "buttonRemoveAll").PerformClick();
                Assert.Empty(users.Items);
                // With the list empty, Remove All turns itself off.
                Assert.False(Field<Button>(page, "buttonRemoveAll").Enabled);
                // Cancelled: the users stay.
                Assert.NotEmpty(Field<ListBox>(Page<PageAuthentication>(new OptionsDialog()), "listBoxUsers").Items);
            });
        }

        [Fact]
        public void AuthenticationPage_AsksForRestartOnlyWhenTheLanguageChanges()
        {
            var log = TestHost.LogFromNow();
            TestHost.Ui(() =>
            {
                var dialog = new OptionsDialog();
                // Turning automatic logoff on and off again changes nothing, so Ok asks for no
                // restart.
                Field<CheckBox>(Page<PageAuthentication>(dialog), "checkBoxAutoLogoff").Checked = true;
                Field<CheckBox>(Page<PageAuthentication>(dialog), "checkBoxAutoLogoff").Checked = false;
                Assert.True(dialog.Ok());
                Assert.DoesNotContain(log(), m => m.Contains("Restart"));

                dialog = new OptionsDialog();
                // radioButtonFP sets Controller.UseControllerLanguage, and that language change is
                // what makes Ok log a restart request.
                Field<RadioButton>(Page<PageAuthentication>(dialog), "radioButtonFP").Checked = true;
                Assert.True(dialog.Ok());
                Assert.Contains(log(), m => m.Contains("Restart"));
                Assert.True((bool)Options.GetValue("RobotStudio", "Controller.UseControllerLanguage"));
                // A new dialog reads the stored choice back.
                Assert.True(Field<RadioButton>(Page<PageAuthentication>(new OptionsDialog()), "radioButtonFP").Checked);
                // Put back so later tests start with the old language setting.
                Options.SetValue("RobotStudio", "Controller.UseControllerLanguage", false);
            });
        }

        /// <summary>Starts the module with automatic logoff on after a stored time of zero minutes.</summary>
        public class ZeroTimeoutStart : MarshalByRefObject
        {
            /// <summary>
            /// Returns true only if Initialize completes with automatic logoff on and a stored time
            /// of zero; an exception fails the test instead.
            /// </summary>
            public bool Run()
            {
                Options.SetValue("RobotStudioOnline", "AutomaticTimeout.Enabled", true);
                Options.SetValue("RobotStudioOnline", "AutomaticTimeout.Time", 0);
                OnlineManager.Initialize();
                return true;
            }
        }

        [Fact]
        public void AutomaticLogoff_LogsOffEveryControllerAfterTheSetMinutes()
        {
            // Run in its own domain so this extra start does not touch the shared host.
            Assert.True(OnlineMonitorTests.InFreshDomain<ZeroTimeoutStart, bool>("ZeroTimeout", run => run.Run()));
            TestHost.Ui(() =>
            {
                var dialog = new OptionsDialog();
                var page = Page<PageAuthentication>(dialog);
                Field<CheckBox>(page, "checkBoxAutoLogoff").Checked = true;
                // One minute, set through the page as a user would.
                Field<NumericUpDown>(page, "numericUpDownTimeout").Value = 1;
                Assert.True(dialog.Ok());
            });
            var station = TestHost.Ui(() => ControllerManager.ControllerReferences.First(c => c.IsStationController).RobControllerConnection);
            try
            {
                // After 50 seconds, short of the one-minute timeout, the station controller is
                // still logged on. The wait below allows up to 20 more seconds, a window of 50 to
                // 70 seconds for the logoff.
                System.Threading.Thread.Sleep(50000);
                Assert.True(TestHost.Ui(() => station.IsLoggedOn));
                TestHost.WaitUntil(() => !station.IsLoggedOn, 20000);
            }
            finally
            {
                // Switches the timer off, restores the 15-minute default and logs the station back
                // on, even when an assertion failed.
                TestHost.Ui(() =>
                {
                    Options.SetValue("RobotStudioOnline", "AutomaticTimeout.Enabled", false);
                    Options.SetValue("RobotStudioOnline", "AutomaticTimeout.Time", 15);
                    station.LogOn();
                });
            }
        }

        [Fact]
        public void DirectoriesPage_MarksMissingPathsAndKeepsAppliedOnes()
        {
            // A new folder per run that exists; adding -missing gives a path that does not.
            string folder = Path.Combine(Path.GetTempPath(), "projects-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            TestHost.Ui(() =>
            {
                var dialog = new OptionsDialog();
                var page = Page<DirectoriesPage>(dialog);
                Assert.False(Field<LinkLabel>(page, "linkLocations").Visible);
                Field<TextBox>(page, "textBoxUserProjects").Text = folder + "-missing";
                // A missing user projects path is an error, so Ok is refused.
                Assert.True(page.HasErrors());
                Assert.False(dialog.Ok());
                Field<TextBox>(page, "textBoxUserProjects").Text = folder;
                Field<TextBox>(page, "textBoxMediaPool").Text = folder + "-missing";
                // The media pool box gets its own error text when its path is missing.
                Assert.NotEqual("", Field<ErrorProvider>(page, "errorProvider1").GetError(Field<TextBox>(page, "textBoxMediaPool")));
                Assert.False(dialog.Ok());
                // An empty media pool path is accepted.
                Field<TextBox>(page, "textBoxMediaPool").Text = "";
                Assert.True(dialog.Ok());
                // Ok stores the path, and a fresh dialog shows it.
                Assert.Equal(folder, Options.GetValue("RobotStudio", "Directories.UserProjects"));
                Assert.Equal(folder, Field<TextBox>(Page<DirectoriesPage>(new OptionsDialog()), "textBoxUserProjects").Text);
                // Both keys are removed so the stored paths do not reach other tests.
                Options.RemoveKey("RobotStudio", "Directories.UserProjects");
                Options.RemoveKey("SystemBuilder", "MediaPool");
            });
        }

        [Fact]
        public void OnlineMonitorPage_RaisesWarningLimitsToTheErrorLimitsAndRefusesTooLowUpdateRate()
        {
            TestHost.Ui(() =>
            {
                var dialog = new OptionsDialog();
                var page = Page<PageOnlineMonitor>(dialog);
                var warning = Field<NumericTextBox>(page, "numericUpDownLinearWarning");
                var error = Field<NumericTextBox>(page, "numericUpDownLinearError");
                error.Text = "0.2";
                // Raising the error limit to 0.2 raises the warning limit with it.
                Assert.Equal(0.2, warning.Value);
                warning.Text = "0.1";
                // A warning below the error limit is pulled back up to 0.2.
                Assert.Equal(0.2, warning.Value);
                // Reset and the defaults bring back the warning limit, not the raised one.
                page.Reset();
                Assert.Equal(0.05, warning.Value);
                error.Text = "0.2";
                page.SetDefault();
                Assert.Equal(0.05, warning.Value);
                error.Text = "0.2";
                Field<NumericTextBox>(page, "numericUpDownUpdateRate").Text = "0.01";
                // An update rate of 0.01 is refused, while 2 is accepted.
                Assert.False(dialog.Ok());
                Field<NumericTextBox>(page, "numericUpDownUpdateRate").Text = "2";
                Assert.True(dialog.Ok());
                // The stored warning limit is the raised 0.2.
                Assert.Equal(0.2, Options.GetValue("RobotStudioOnline", "OnlineMonitor.WarningLimitPrismatic"));

                // A stored rate below the floor is shown as the floor.
                Options.SetValue("RobotStudioOnline", "OnlineMonitor.UpdateRate", 0.0);
                page = Page<PageOnlineMonitor>(new OptionsDialog());
                // The stored 0.0 shows as 0.05, and the error limit of 0.2 saved by Ok above is
                // read back.
                Assert.Equal(0.05, Field<NumericTextBox>(page, "numericUpDownUpdateRate").Value);
                Assert.Equal(0.2, Field<NumericTextBox>(page, "numericUpDownLinearError").Value);
            });
            // Outside the Ui call because RestoreDefaults makes its own.
            OnlineMonitorTests.RestoreDefaults();
        }

        [Fact]
        public void TerminalPage_ListsSerialPortsAndKeepsEachPortsSettings()
        {
            // The page lists this key's values as ports, so two are written before the page is
            // made.
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("HARDWARE\\DEVICEMAP\\SERIALCOMM"))
            {
                key.SetValue("\\Device\\Serial0", "COM1");
                key.SetValue("\\Device\\Serial1", "COM2");
            }
            TestHost.Ui(() =>
            {
                var page = new PageTerminal();
                var port = Field<ComboBox>(page, "comboBoxPort");
                var baudRate = Field<ComboBox>(page, "comboBoxBaudRate");
                // Sorted, so the order the page lists ports in does not matter.
                Assert.Equal(new[] { "COM1", "COM2" }, port.Items.Cast<string>().OrderBy(p => p));
                // A port with no saved settings starts at 9600 baud.
                Assert.Equal("9600", baudRate.SelectedItem);
                port.SelectedItem = "COM2";
                baudRate.SelectedItem = "19200";
                // Switching to COM1 shows its own 9600, so the 19200 set for COM2 stays with COM2.
                port.SelectedItem = "COM1";
                Assert.Equal("9600", baudRate.SelectedItem);
                Assert.True(page.Modified);
                // Apply saves the settings for each port, and a new page then shows them for COM2,
                // data bits of 8 included.
                page.Apply();

                page = new PageTerminal();
                Field<ComboBox>(page, "comboBoxPort").SelectedItem = "COM2";
                Assert.Equal("19200", Field<ComboBox>(page, "comboBoxBaudRate").SelectedItem);
                Assert.Equal("8", Field<ComboBox>(page, "comboBoxDataBits").SelectedItem);
            });
        }
    }
}
