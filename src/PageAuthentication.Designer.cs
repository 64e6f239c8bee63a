using ABB.Robotics.RobotStudio;
using ValleTia.GUISupport;
using System.ComponentModel;
using System.Windows.Forms;

namespace ValleTia.OnlineManagement
{
    partial class PageAuthentication
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAuthentication));
            this.label1 = new System.Windows.Forms.Label();
            this.listBoxUsers = new System.Windows.Forms.ListBox();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonRemoveAll = new System.Windows.Forms.Button();
            this.checkBoxAutoLogoff = new System.Windows.Forms.CheckBox();
            this.numericUpDownTimeout = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.radioButtonRS = new System.Windows.Forms.RadioButton();
            this.radioButtonFP = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeout)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // listBoxUsers
            // 
            this.listBoxUsers.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxUsers, "listBoxUsers");
            this.listBoxUsers.Name = "listBoxUsers";
            this.listBoxUsers.SelectedIndexChanged += new System.EventHandler(this.listBoxUsers_SelectedIndexChanged);
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // buttonRemoveAll
            // 
            resources.ApplyResources(this.buttonRemoveAll, "buttonRemoveAll");
            this.buttonRemoveAll.Name = "buttonRemoveAll";
            this.buttonRemoveAll.UseVisualStyleBackColor = true;
            this.buttonRemoveAll.Click += new System.EventHandler(this.buttonRemoveAll_Click);
            // 
            // checkBoxAutoLogoff
            // 
            resources.ApplyResources(this.checkBoxAutoLogoff, "checkBoxAutoLogoff");
            this.checkBoxAutoLogoff.Name = "checkBoxAutoLogoff";
            this.checkBoxAutoLogoff.UseVisualStyleBackColor = true;
            this.checkBoxAutoLogoff.CheckedChanged += new System.EventHandler(this.checkBoxAutoLogoff_CheckedChanged);
            // 
            // numericUpDownTimeout
            // 
            resources.ApplyResources(this.numericUpDownTimeout, "numericUpDownTimeout");
            this.numericUpDownTimeout.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.numericUpDownTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTimeout.Name = "numericUpDownTimeout";
            this.numericUpDownTimeout.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTimeout.ValueChanged += new System.EventHandler(this.numericUpDownTimeout_ValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // radioButtonRS
            // 
            resources.ApplyResources(this.radioButtonRS, "radioButtonRS");
            this.radioButtonRS.Name = "radioButtonRS";
            this.radioButtonRS.TabStop = true;
            this.radioButtonRS.UseVisualStyleBackColor = true;
            this.radioButtonRS.CheckedChanged += new System.EventHandler(this.radioButtonLang_CheckedChanged);
            // 
            // radioButtonFP
            // 
            resources.ApplyResources(this.radioButtonFP, "radioButtonFP");
            this.radioButtonFP.Name = "radioButtonFP";
            this.radioButtonFP.TabStop = true;
            this.radioButtonFP.UseVisualStyleBackColor = true;
            this.radioButtonFP.CheckedChanged += new System.EventHandler(this.radioButtonLang_CheckedChanged);
            // 
            // PageAuthentication
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButtonFP);
            this.Controls.Add(this.radioButtonRS);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numericUpDownTimeout);
            this.Controls.Add(this.checkBoxAutoLogoff);
            this.Controls.Add(this.buttonRemoveAll);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.listBoxUsers);
            this.Controls.Add(this.label1);
            this.Name = "PageAuthentication";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label label1;
        private ListBox listBoxUsers;
        private Button buttonRemove;
        private Button buttonRemoveAll;
        private CheckBox checkBoxAutoLogoff;
        private NumericUpDown numericUpDownTimeout;
        private Label label2;
        private Label label3;
        private RadioButton radioButtonRS;
        private RadioButton radioButtonFP;
    }
}
