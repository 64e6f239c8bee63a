/*
 * Options page for terminal settings: the serial settings of each port (baud rate, data bits, stop
 * bits, parity) and three terminal window values. Ports come from the registry at construction,
 * and each gets a ComSettings entry. The combo boxes show only the current port's entry. Switching
 * ports writes the shown values back to the old port before loading the new one. Reset loads
 * stored options, SetDefault restores defaults, and Apply writes every port and window value to
 * Options and clears the modified flag.
 */
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ValleTia.OnlineManagement
{
	[System.ComponentModel.DesignTimeVisible(false)]
	public class PageTerminal : UserControl, IOptionsPage
	{
		/// <summary>
		/// Defaults used for a port with no stored option, and for every port after SetDefault.
		/// </summary>
		private class ComSettings
		{
			public string baudRate = "9600";

			public string dataBits = "8";

			public string stopBits = "1";

			public string parity = "none";
		}

		/// <summary>
		/// Keyed by the port name taken from the registry value data, so two registry values naming
		/// the same port share one entry.
		/// </summary>
		private Dictionary<string, ComSettings> portSettings = new Dictionary<string, ComSettings>();

		/// <summary>
		/// Port whose settings the combo boxes show; it stays null when no port exists, because no
		/// selection is ever made.
		/// </summary>
		private string curPort;

		private bool modified;

		private IContainer components;

		private GroupBox groupBox1;

		private ComboBox comboBoxDataBits;

		private ComboBox comboBoxBaudRate;

		private Label label2;

		private ComboBox comboBoxPort;

		private Label label1;

		private Label label5;

		private Label label4;

		private Label label3;

		private ComboBox comboBoxParity;

		private ComboBox comboBoxStopBits;

		private GroupBox groupBox2;

		private Label label8;

		private Label label7;

		private NumericUpDown numericUpDownCmdItems;

		private NumericUpDown numericUpDownBufferSize;

		private NumericUpDown numericUpDownFontSize;

		private Label label6;

		public string Id
		{
			get
			{
				return "OnlineTerminal";
			}
		}

		public string Caption
		{
			get
			{
				return Resources.CaptionTerminal;
			}
		}

		public string Description
		{
			get
			{
				return Resources.DescriptionTerminal;
			}
		}

		public string GroupCaption
		{
			get
			{
				return Resources.GroupOnline;
			}
		}

		public bool Modified
		{
			get
			{
				return this.modified;
			}
		}

		public Control PageControl
		{
			get
			{
				return this;
			}
		}

		public PageTerminal()
		{
			this.InitializeComponent();
			// Each value under this key holds a port name as its data, which becomes both the
			// dictionary key and the list item.
			Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("HARDWARE\\DEVICEMAP\\SERIALCOMM");
			if (registryKey != null)
			{
				foreach (string valueName in registryKey.GetValueNames())
				{
					string port = (string)registryKey.GetValue(valueName);
					this.portSettings[port] = new ComSettings();
					this.comboBoxPort.Items.Add(port);
				}
				registryKey.Dispose();
			}
			this.comboBoxParity.Items.AddRange(new object[]
			{
				"none",
				"odd",
				"even",
				"mark",
				"space"
			});
			// Selecting index 0 fires comboBoxPort_SelectedIndexChanged, which sets curPort and
			// shows that port's defaults. Reset then replaces them with the stored values.
			if (this.portSettings.Count > 0)
			{
				this.comboBoxPort.SelectedIndex = 0;
			}
			else
			{
				this.groupBox1.Enabled = false;
			}
			// Also clears the modified flag that the selection events set during construction.
			this.Reset();
		}

		public void Reset()
		{
			foreach (string port in this.comboBoxPort.Items)
			{
				// Keys are built per port, e.g. "COM1.BaudRate". A missing value keeps the port's
				// current setting.
				object value = Options.GetValue("RobotStudioOnline", port + ".BaudRate");
				if (value != null)
				{
					this.portSettings[port].baudRate = (string)value;
				}
				value = Options.GetValue("RobotStudioOnline", port + ".DataBits");
				if (value != null)
				{
					this.portSettings[port].dataBits = (string)value;
				}
				value = Options.GetValue("RobotStudioOnline", port + ".StopBits");
				if (value != null)
				{
					this.portSettings[port].stopBits = (string)value;
				}
				value = Options.GetValue("RobotStudioOnline", port + ".Parity");
				if (value != null)
				{
					this.portSettings[port].parity = (string)value;
				}
			}
			// UpdateUI fires comboBoxCom_SelectedIndexChanged, which sets modified; the flag is
			// cleared only at the end for that reason.
			if (this.curPort != null)
			{
				this.UpdateUI(this.curPort);
			}
			// Values are unboxed as int. A stored value outside the control's range (50–3000 for
			// buffer size, 7–16 for font size) makes the Value setter throw.
			this.numericUpDownFontSize.Value = (int)Options.GetValue("RobotStudioOnline", "Terminal.WinFontSize");
			this.numericUpDownBufferSize.Value = (int)Options.GetValue("RobotStudioOnline", "Terminal.WinBufferSize");
			this.numericUpDownCmdItems.Value = (int)Options.GetValue("RobotStudioOnline", "Terminal.WinCmdItems");
			this.modified = false;
		}

		/// <summary>
		/// The control events set modified for the shown values; the ports' settings, hidden ones
		/// too, change without an event, so a page with ports is marked modified here.
		/// </summary>
		public void SetDefault()
		{
			foreach (string port in this.comboBoxPort.Items)
			{
				this.portSettings[port] = new ComSettings();
				this.modified = true;
			}
			if (this.curPort != null)
			{
				this.UpdateUI(this.curPort);
			}
			// These assignments raise ValueChanged, and so set modified, only when the default
			// differs from the shown value.
			this.numericUpDownFontSize.Value = (int)Options.GetDefaultValue("RobotStudioOnline", "Terminal.WinFontSize");
			this.numericUpDownBufferSize.Value = (int)Options.GetDefaultValue("RobotStudioOnline", "Terminal.WinBufferSize");
			this.numericUpDownCmdItems.Value = (int)Options.GetDefaultValue("RobotStudioOnline", "Terminal.WinCmdItems");
		}

		public void Apply()
		{
			// Edits in the combo boxes reach the dictionary only on a port switch or here, so the
			// shown port is saved before all ports are written.
			if (this.curPort != null)
			{
				this.UpdatePort(this.curPort);
			}
			Options.SetValue("RobotStudioOnline", "Terminal.WinFontSize", decimal.ToInt32(this.numericUpDownFontSize.Value));
			Options.SetValue("RobotStudioOnline", "Terminal.WinBufferSize", decimal.ToInt32(this.numericUpDownBufferSize.Value));
			Options.SetValue("RobotStudioOnline", "Terminal.WinCmdItems", decimal.ToInt32(this.numericUpDownCmdItems.Value));
			foreach (string port in this.comboBoxPort.Items)
			{
				ComSettings comSettings = this.portSettings[port];
				Options.SetValue("RobotStudioOnline", port + ".BaudRate", comSettings.baudRate);
				Options.SetValue("RobotStudioOnline", port + ".DataBits", comSettings.dataBits);
				Options.SetValue("RobotStudioOnline", port + ".StopBits", comSettings.stopBits);
				Options.SetValue("RobotStudioOnline", port + ".Parity", comSettings.parity);
			}
			this.modified = false;
		}

		public bool HasErrors()
		{
			return false;
		}

		private void UpdatePort(string port)
		{
			this.portSettings[port].baudRate = (string)this.comboBoxBaudRate.SelectedItem;
			this.portSettings[port].dataBits = (string)this.comboBoxDataBits.SelectedItem;
			this.portSettings[port].parity = (string)this.comboBoxParity.SelectedItem;
			this.portSettings[port].stopBits = (string)this.comboBoxStopBits.SelectedItem;
		}

		private void UpdateUI(string port)
		{
			this.comboBoxBaudRate.SelectedItem = this.portSettings[port].baudRate;
			this.comboBoxDataBits.SelectedItem = this.portSettings[port].dataBits;
			this.comboBoxParity.SelectedItem = this.portSettings[port].parity;
			this.comboBoxStopBits.SelectedItem = this.portSettings[port].stopBits;
		}

		/// <summary>
		/// The old port is saved before curPort changes. Otherwise its unsaved edits would be lost
		/// or stored under the new port.
		/// </summary>
		private void comboBoxPort_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.curPort != null)
			{
				this.UpdatePort(this.curPort);
			}
			this.curPort = (string)this.comboBoxPort.SelectedItem;
			this.UpdateUI(this.curPort);
		}

		private void numericUpDown_ValueChanged(object sender, EventArgs e)
		{
			this.modified = true;
		}

		/// <summary>
		/// Shared by the four serial combo boxes; any selection change, including one made by
		/// UpdateUI, marks the page modified.
		/// </summary>
		private void comboBoxCom_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.modified = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. Item texts come from the resource file, and the ranges set here bound
		/// the values Reset and SetDefault may assign.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(PageTerminal));
			this.groupBox1 = new GroupBox();
			this.label5 = new Label();
			this.label4 = new Label();
			this.label3 = new Label();
			this.comboBoxParity = new ComboBox();
			this.comboBoxStopBits = new ComboBox();
			this.comboBoxDataBits = new ComboBox();
			this.comboBoxBaudRate = new ComboBox();
			this.label2 = new Label();
			this.comboBoxPort = new ComboBox();
			this.label1 = new Label();
			this.groupBox2 = new GroupBox();
			this.label8 = new Label();
			this.label7 = new Label();
			this.numericUpDownCmdItems = new NumericUpDown();
			this.numericUpDownBufferSize = new NumericUpDown();
			this.numericUpDownFontSize = new NumericUpDown();
			this.label6 = new Label();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((ISupportInitialize)this.numericUpDownCmdItems).BeginInit();
			((ISupportInitialize)this.numericUpDownBufferSize).BeginInit();
			((ISupportInitialize)this.numericUpDownFontSize).BeginInit();
			base.SuspendLayout();
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.comboBoxParity);
			this.groupBox1.Controls.Add(this.comboBoxStopBits);
			this.groupBox1.Controls.Add(this.comboBoxDataBits);
			this.groupBox1.Controls.Add(this.comboBoxBaudRate);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.comboBoxPort);
			this.groupBox1.Controls.Add(this.label1);
			componentResourceManager.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			componentResourceManager.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			componentResourceManager.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			componentResourceManager.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			this.comboBoxParity.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.comboBoxParity, "comboBoxParity");
			this.comboBoxParity.Name = "comboBoxParity";
			this.comboBoxParity.SelectedIndexChanged += new EventHandler(this.comboBoxCom_SelectedIndexChanged);
			this.comboBoxStopBits.FormattingEnabled = true;
			this.comboBoxStopBits.Items.AddRange(new object[]
			{
				componentResourceManager.GetString("comboBoxStopBits.Items"),
				componentResourceManager.GetString("comboBoxStopBits.Items1"),
				componentResourceManager.GetString("comboBoxStopBits.Items2")
			});
			componentResourceManager.ApplyResources(this.comboBoxStopBits, "comboBoxStopBits");
			this.comboBoxStopBits.Name = "comboBoxStopBits";
			this.comboBoxStopBits.SelectedIndexChanged += new EventHandler(this.comboBoxCom_SelectedIndexChanged);
			this.comboBoxDataBits.FormattingEnabled = true;
			this.comboBoxDataBits.Items.AddRange(new object[]
			{
				componentResourceManager.GetString("comboBoxDataBits.Items"),
				componentResourceManager.GetString("comboBoxDataBits.Items1"),
				componentResourceManager.GetString("comboBoxDataBits.Items2"),
				componentResourceManager.GetString("comboBoxDataBits.Items3"),
				componentResourceManager.GetString("comboBoxDataBits.Items4")
			});
			componentResourceManager.ApplyResources(this.comboBoxDataBits, "comboBoxDataBits");
			this.comboBoxDataBits.Name = "comboBoxDataBits";
			this.comboBoxDataBits.SelectedIndexChanged += new EventHandler(this.comboBoxCom_SelectedIndexChanged);
			this.comboBoxBaudRate.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxBaudRate.FormattingEnabled = true;
			this.comboBoxBaudRate.Items.AddRange(new object[]
			{
				componentResourceManager.GetString("comboBoxBaudRate.Items"),
				componentResourceManager.GetString("comboBoxBaudRate.Items1"),
				componentResourceManager.GetString("comboBoxBaudRate.Items2"),
				componentResourceManager.GetString("comboBoxBaudRate.Items3"),
				componentResourceManager.GetString("comboBoxBaudRate.Items4"),
				componentResourceManager.GetString("comboBoxBaudRate.Items5"),
				componentResourceManager.GetString("comboBoxBaudRate.Items6"),
				componentResourceManager.GetString("comboBoxBaudRate.Items7"),
				componentResourceManager.GetString("comboBoxBaudRate.Items8")
			});
			componentResourceManager.ApplyResources(this.comboBoxBaudRate, "comboBoxBaudRate");
			this.comboBoxBaudRate.Name = "comboBoxBaudRate";
			this.comboBoxBaudRate.SelectedIndexChanged += new EventHandler(this.comboBoxCom_SelectedIndexChanged);
			componentResourceManager.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			this.comboBoxPort.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxPort.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.comboBoxPort, "comboBoxPort");
			this.comboBoxPort.Name = "comboBoxPort";
			this.comboBoxPort.SelectedIndexChanged += new EventHandler(this.comboBoxPort_SelectedIndexChanged);
			componentResourceManager.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.groupBox2.Controls.Add(this.label8);
			this.groupBox2.Controls.Add(this.label7);
			this.groupBox2.Controls.Add(this.numericUpDownCmdItems);
			this.groupBox2.Controls.Add(this.numericUpDownBufferSize);
			this.groupBox2.Controls.Add(this.numericUpDownFontSize);
			this.groupBox2.Controls.Add(this.label6);
			componentResourceManager.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			componentResourceManager.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			componentResourceManager.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			componentResourceManager.ApplyResources(this.numericUpDownCmdItems, "numericUpDownCmdItems");
			this.numericUpDownCmdItems.Name = "numericUpDownCmdItems";
			this.numericUpDownCmdItems.ValueChanged += new EventHandler(this.numericUpDown_ValueChanged);
			componentResourceManager.ApplyResources(this.numericUpDownBufferSize, "numericUpDownBufferSize");
			this.numericUpDownBufferSize.Maximum = new decimal(new int[]
			{
				3000,
				0,
				0,
				0
			});
			this.numericUpDownBufferSize.Minimum = new decimal(new int[]
			{
				50,
				0,
				0,
				0
			});
			this.numericUpDownBufferSize.Name = "numericUpDownBufferSize";
			this.numericUpDownBufferSize.Value = new decimal(new int[]
			{
				50,
				0,
				0,
				0
			});
			this.numericUpDownBufferSize.ValueChanged += new EventHandler(this.numericUpDown_ValueChanged);
			componentResourceManager.ApplyResources(this.numericUpDownFontSize, "numericUpDownFontSize");
			this.numericUpDownFontSize.Maximum = new decimal(new int[]
			{
				16,
				0,
				0,
				0
			});
			this.numericUpDownFontSize.Minimum = new decimal(new int[]
			{
				7,
				0,
				0,
				0
			});
			this.numericUpDownFontSize.Name = "numericUpDownFontSize";
			this.numericUpDownFontSize.Value = new decimal(new int[]
			{
				7,
				0,
				0,
				0
			});
			this.numericUpDownFontSize.ValueChanged += new EventHandler(this.numericUpDown_ValueChanged);
			componentResourceManager.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.groupBox2);
			base.Controls.Add(this.groupBox1);
			base.Name = "PageTerminal";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((ISupportInitialize)this.numericUpDownCmdItems).EndInit();
			((ISupportInitialize)this.numericUpDownBufferSize).EndInit();
			((ISupportInitialize)this.numericUpDownFontSize).EndInit();
			base.ResumeLayout(false);
		}
	}
}
