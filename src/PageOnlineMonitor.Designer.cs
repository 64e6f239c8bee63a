using System.ComponentModel;
using System.Windows.Forms;

namespace ValleTia.OnlineManagement
{
	partial class PageOnlineMonitor
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageOnlineMonitor));
            this.numericUpDownUpdateRate = new ValleTia.GUISupport.Forms.NumericTextBox();
            this.errorProviderNumTextBox = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.numericUpDownRevoluteError = new ValleTia.GUISupport.Forms.NumericTextBox();
            this.numericUpDownRevoluteWarning = new ValleTia.GUISupport.Forms.NumericTextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.numericUpDownLinearWarning = new ValleTia.GUISupport.Forms.NumericTextBox();
            this.numericUpDownLinearError = new ValleTia.GUISupport.Forms.NumericTextBox();
            this.numericUpDownAxis5SingularityWarning = new ValleTia.GUISupport.Forms.NumericTextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderNumTextBox)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // numericUpDownUpdateRate
            // 
            this.numericUpDownUpdateRate.ErrorProviderControl = this.errorProviderNumTextBox;
            resources.ApplyResources(this.numericUpDownUpdateRate, "numericUpDownUpdateRate");
            this.numericUpDownUpdateRate.MaxValue = 1000000000D;
            this.numericUpDownUpdateRate.MinValue = 0.05D;
            this.numericUpDownUpdateRate.Name = "numericUpDownUpdateRate";
            this.numericUpDownUpdateRate.NumDecimals = 2;
            this.numericUpDownUpdateRate.NumDisplayDecimals = 2;
            this.numericUpDownUpdateRate.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericUpDownUpdateRate.ReadOnly = false;
            this.numericUpDownUpdateRate.ShowLabel = true;
            this.numericUpDownUpdateRate.StepSize = 1D;
            this.numericUpDownUpdateRate.UserEdited = false;
            this.numericUpDownUpdateRate.Value = 1D;
            this.numericUpDownUpdateRate.ValueChanged += new System.EventHandler(this.numericTextBox_ValueChanged);
            this.numericUpDownUpdateRate.IsValidChanged += new System.EventHandler(this.numericTextBox_IsValidChanged);
            // 
            // errorProviderNumTextBox
            // 
            this.errorProviderNumTextBox.ContainerControl = this;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.numericUpDownRevoluteError);
            this.groupBox1.Controls.Add(this.numericUpDownRevoluteWarning);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // numericUpDownRevoluteError
            // 
            this.numericUpDownRevoluteError.ErrorProviderControl = this.errorProviderNumTextBox;
            resources.ApplyResources(this.numericUpDownRevoluteError, "numericUpDownRevoluteError");
            this.numericUpDownRevoluteError.MaxValue = 1000000000D;
            this.numericUpDownRevoluteError.MinValue = 0D;
            this.numericUpDownRevoluteError.Name = "numericUpDownRevoluteError";
            this.numericUpDownRevoluteError.NumDecimals = 3;
            this.numericUpDownRevoluteError.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericUpDownRevoluteError.ReadOnly = false;
            this.numericUpDownRevoluteError.ShowLabel = true;
            this.numericUpDownRevoluteError.StepSize = 1D;
            this.numericUpDownRevoluteError.UserEdited = false;
            this.numericUpDownRevoluteError.Value = 0D;
            this.numericUpDownRevoluteError.ValueChanged += new System.EventHandler(this.numericTextBox_ValueChanged);
            this.numericUpDownRevoluteError.IsValidChanged += new System.EventHandler(this.numericTextBox_IsValidChanged);
            // 
            // numericUpDownRevoluteWarning
            // 
            this.numericUpDownRevoluteWarning.ErrorProviderControl = this.errorProviderNumTextBox;
            resources.ApplyResources(this.numericUpDownRevoluteWarning, "numericUpDownRevoluteWarning");
            this.numericUpDownRevoluteWarning.MaxValue = 1000000000D;
            this.numericUpDownRevoluteWarning.MinValue = 0D;
            this.numericUpDownRevoluteWarning.Name = "numericUpDownRevoluteWarning";
            this.numericUpDownRevoluteWarning.NumDecimals = 3;
            this.numericUpDownRevoluteWarning.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericUpDownRevoluteWarning.ReadOnly = false;
            this.numericUpDownRevoluteWarning.ShowLabel = true;
            this.numericUpDownRevoluteWarning.StepSize = 1D;
            this.numericUpDownRevoluteWarning.UserEdited = false;
            this.numericUpDownRevoluteWarning.Value = 0D;
            this.numericUpDownRevoluteWarning.ValueChanged += new System.EventHandler(this.numericTextBox_ValueChanged);
            this.numericUpDownRevoluteWarning.IsValidChanged += new System.EventHandler(this.numericTextBox_IsValidChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.numericUpDownLinearWarning);
            this.groupBox2.Controls.Add(this.numericUpDownLinearError);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // numericUpDownLinearWarning
            // 
            this.numericUpDownLinearWarning.ErrorProviderControl = this.errorProviderNumTextBox;
            resources.ApplyResources(this.numericUpDownLinearWarning, "numericUpDownLinearWarning");
            this.numericUpDownLinearWarning.MaxValue = 1000000000D;
            this.numericUpDownLinearWarning.MinValue = 0D;
            this.numericUpDownLinearWarning.Name = "numericUpDownLinearWarning";
            this.numericUpDownLinearWarning.NumDecimals = 3;
            this.numericUpDownLinearWarning.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericUpDownLinearWarning.ReadOnly = false;
            this.numericUpDownLinearWarning.ShowLabel = true;
            this.numericUpDownLinearWarning.StepSize = 1D;
            this.numericUpDownLinearWarning.UserEdited = false;
            this.numericUpDownLinearWarning.Value = 0D;
            this.numericUpDownLinearWarning.ValueChanged += new System.EventHandler(this.numericTextBox_ValueChanged);
            this.numericUpDownLinearWarning.IsValidChanged += new System.EventHandler(this.numericTextBox_IsValidChanged);
            // 
            // numericUpDownLinearError
            // 
            this.numericUpDownLinearError.ErrorProviderControl = this.errorProviderNumTextBox;
            resources.ApplyResources(this.numericUpDownLinearError, "numericUpDownLinearError");
            this.numericUpDownLinearError.MaxValue = 1000000000D;
            this.numericUpDownLinearError.MinValue = 0D;
            this.numericUpDownLinearError.Name = "numericUpDownLinearError";
            this.numericUpDownLinearError.NumDecimals = 3;
            this.numericUpDownLinearError.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericUpDownLinearError.ReadOnly = false;
            this.numericUpDownLinearError.ShowLabel = true;
            this.numericUpDownLinearError.StepSize = 1D;
            this.numericUpDownLinearError.UserEdited = false;
            this.numericUpDownLinearError.Value = 0D;
            this.numericUpDownLinearError.ValueChanged += new System.EventHandler(this.numericTextBox_ValueChanged);
            this.numericUpDownLinearError.IsValidChanged += new System.EventHandler(this.numericTextBox_IsValidChanged);
            // 
            // numericUpDownAxis5SingularityWarning
            // 
            this.numericUpDownAxis5SingularityWarning.ErrorProviderControl = this.errorProviderNumTextBox;
            resources.ApplyResources(this.numericUpDownAxis5SingularityWarning, "numericUpDownAxis5SingularityWarning");
            this.numericUpDownAxis5SingularityWarning.MaxValue = 1000000000D;
            this.numericUpDownAxis5SingularityWarning.MinValue = 0D;
            this.numericUpDownAxis5SingularityWarning.Name = "numericUpDownAxis5SingularityWarning";
            this.numericUpDownAxis5SingularityWarning.NumDecimals = 3;
            this.numericUpDownAxis5SingularityWarning.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numericUpDownAxis5SingularityWarning.ReadOnly = false;
            this.numericUpDownAxis5SingularityWarning.ShowLabel = true;
            this.numericUpDownAxis5SingularityWarning.StepSize = 1D;
            this.numericUpDownAxis5SingularityWarning.UserEdited = false;
            this.numericUpDownAxis5SingularityWarning.Value = 0D;
            this.numericUpDownAxis5SingularityWarning.ValueChanged += new System.EventHandler(this.numericTextBox_ValueChanged);
            this.numericUpDownAxis5SingularityWarning.IsValidChanged += new System.EventHandler(this.numericTextBox_IsValidChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.numericUpDownAxis5SingularityWarning);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // PageOnlineMonitor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.numericUpDownUpdateRate);
            this.Name = "PageOnlineMonitor";
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderNumTextBox)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion
        private ValleTia.GUISupport.Forms.NumericTextBox numericUpDownUpdateRate;
        private ValleTia.GUISupport.Forms.NumericTextBox numericUpDownRevoluteWarning;
        private ValleTia.GUISupport.Forms.NumericTextBox numericUpDownRevoluteError;
        private ValleTia.GUISupport.Forms.NumericTextBox numericUpDownLinearWarning;
        private ValleTia.GUISupport.Forms.NumericTextBox numericUpDownLinearError;
        private ValleTia.GUISupport.Forms.NumericTextBox numericUpDownAxis5SingularityWarning;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private ErrorProvider errorProviderNumTextBox;
	}
}
