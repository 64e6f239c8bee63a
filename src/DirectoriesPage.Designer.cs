using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Environment;

namespace ValleTia.OnlineManagement
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public class DirectoriesPage : UserControl, IOptionsPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DirectoriesPage()
        {
            InitializeComponent();
            if (ValleTia.GUISupport.AppConfiguration.FeatureLevel == ValleTia.GUISupport.FeatureLevel.Basic)
            {
                linkLocations.Visible = false;
            }
            Reset();
        }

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectoriesPage));
            this.textBoxUserProjects = new System.Windows.Forms.TextBox();
            this.btnUserProjects = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxFolders = new System.Windows.Forms.CheckBox();
            this.checkBoxClear = new System.Windows.Forms.CheckBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.linkLocations = new System.Windows.Forms.LinkLabel();
            this.textBoxPakLocation = new System.Windows.Forms.TextBox();
            this.buttonPakLocation = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.checkBoxDownloadPaksToLocation = new System.Windows.Forms.CheckBox();
            this.textBoxUnpackLocation = new System.Windows.Forms.TextBox();
            this.buttonUnpackLocation = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.checkBoxUnpackToLocation = new System.Windows.Forms.CheckBox();
            this.textBoxMediaPool = new System.Windows.Forms.TextBox();
            this.buttonMediaPool = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.btnUserDocs = new System.Windows.Forms.Button();
            this.textBoxUserDocs = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxUserProjects
            // 
            resources.ApplyResources(this.textBoxUserProjects, "textBoxUserProjects");
            this.textBoxUserProjects.Name = "textBoxUserProjects";
            this.textBoxUserProjects.TextChanged += new System.EventHandler(this.textBoxUserProjects_TextChanged);
            // 
            // btnUserProjects
            // 
            resources.ApplyResources(this.btnUserProjects, "btnUserProjects");
            this.btnUserProjects.Name = "btnUserProjects";
            this.btnUserProjects.Click += new System.EventHandler(this.btnUserProjects_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // checkBoxFolders
            // 
            resources.ApplyResources(this.checkBoxFolders, "checkBoxFolders");
            this.checkBoxFolders.Name = "checkBoxFolders";
            this.checkBoxFolders.UseVisualStyleBackColor = true;
            this.checkBoxFolders.CheckedChanged += new System.EventHandler(this.checkBoxFolders_CheckedChanged);
            // 
            // checkBoxClear
            // 
            resources.ApplyResources(this.checkBoxClear, "checkBoxClear");
            this.checkBoxClear.Name = "checkBoxClear";
            this.checkBoxClear.UseVisualStyleBackColor = true;
            this.checkBoxClear.CheckedChanged += new System.EventHandler(this.checkBoxClear_CheckedChanged);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // linkLocations
            // 
            resources.ApplyResources(this.linkLocations, "linkLocations");
            this.linkLocations.Name = "linkLocations";
            this.linkLocations.TabStop = true;
            this.linkLocations.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLocations_LinkClicked);
            // 
            // textBoxPakLocation
            // 
            resources.ApplyResources(this.textBoxPakLocation, "textBoxPakLocation");
            this.textBoxPakLocation.Name = "textBoxPakLocation";
            this.textBoxPakLocation.TextChanged += new System.EventHandler(this.textBoxPakLocation_TextChanged);
            // 
            // buttonPakLocation
            // 
            resources.ApplyResources(this.buttonPakLocation, "buttonPakLocation");
            this.buttonPakLocation.Name = "buttonPakLocation";
            this.buttonPakLocation.Click += new System.EventHandler(this.buttonPakLocation_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // checkBoxDownloadPaksToLocation
            // 
            resources.ApplyResources(this.checkBoxDownloadPaksToLocation, "checkBoxDownloadPaksToLocation");
            this.checkBoxDownloadPaksToLocation.Name = "checkBoxDownloadPaksToLocation";
            this.checkBoxDownloadPaksToLocation.UseVisualStyleBackColor = true;
            this.checkBoxDownloadPaksToLocation.CheckedChanged += new System.EventHandler(this.checkBoxDownloadPaksToLocation_CheckedChanged);
            // 
            // textBoxUnpackLocation
            // 
            resources.ApplyResources(this.textBoxUnpackLocation, "textBoxUnpackLocation");
            this.textBoxUnpackLocation.Name = "textBoxUnpackLocation";
            this.textBoxUnpackLocation.TextChanged += new System.EventHandler(this.textBoxUnpackLocation_TextChanged);
            // 
            // buttonUnpackLocation
            // 
            resources.ApplyResources(this.buttonUnpackLocation, "buttonUnpackLocation");
            this.buttonUnpackLocation.Name = "buttonUnpackLocation";
            this.buttonUnpackLocation.Click += new System.EventHandler(this.buttonUnpackLocation_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // checkBoxUnpackToLocation
            // 
            resources.ApplyResources(this.checkBoxUnpackToLocation, "checkBoxUnpackToLocation");
            this.checkBoxUnpackToLocation.Name = "checkBoxUnpackToLocation";
            this.checkBoxUnpackToLocation.UseVisualStyleBackColor = true;
            this.checkBoxUnpackToLocation.CheckedChanged += new System.EventHandler(this.checkBoxUnpackToLocation_CheckedChanged);
            // 
            // textBoxMediaPool
            // 
            resources.ApplyResources(this.textBoxMediaPool, "textBoxMediaPool");
            this.textBoxMediaPool.Name = "textBoxMediaPool";
            this.textBoxMediaPool.TextChanged += new System.EventHandler(this.textBoxMediaPool_TextChanged);
            // 
            // buttonMediaPool
            // 
            resources.ApplyResources(this.buttonMediaPool, "buttonMediaPool");
            this.buttonMediaPool.Name = "buttonMediaPool";
            this.buttonMediaPool.Click += new System.EventHandler(this.buttonMediaPool_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // btnUserDocs
            // 
            resources.ApplyResources(this.btnUserDocs, "btnUserDocs");
            this.btnUserDocs.Name = "btnUserDocs";
            this.btnUserDocs.Click += new System.EventHandler(this.btnUserDocs_Click);
            // 
            // textBoxUserDocs
            // 
            resources.ApplyResources(this.textBoxUserDocs, "textBoxUserDocs");
            this.textBoxUserDocs.Name = "textBoxUserDocs";
            this.textBoxUserDocs.TextChanged += new System.EventHandler(this.textBoxUserDocs_TextChanged);
            // 
            // DirectoriesPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label7);
            this.Controls.Add(this.btnUserDocs);
            this.Controls.Add(this.textBoxUserDocs);
            this.Controls.Add(this.checkBoxUnpackToLocation);
            this.Controls.Add(this.checkBoxDownloadPaksToLocation);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.buttonMediaPool);
            this.Controls.Add(this.buttonUnpackLocation);
            this.Controls.Add(this.buttonPakLocation);
            this.Controls.Add(this.textBoxMediaPool);
            this.Controls.Add(this.textBoxUnpackLocation);
            this.Controls.Add(this.textBoxPakLocation);
            this.Controls.Add(this.linkLocations);
            this.Controls.Add(this.checkBoxClear);
            this.Controls.Add(this.checkBoxFolders);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnUserProjects);
            this.Controls.Add(this.textBoxUserProjects);
            this.Name = "DirectoriesPage";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private bool m_modified;
        #region IOptionsPage implementation
        public bool Modified
        {
            get { return m_modified; }
            set { m_modified = value; }
        }

        public async void Apply()
        {
            try
            {
                // reset the user documents
                if (string.Equals((string)ABB.Robotics.RobotStudio.Options.GetValue("RobotStudio", "Directories.UserDocuments"),
                                  textBoxUserDocs.Text, System.StringComparison.OrdinalIgnoreCase) == false)
                {
                    if (string.Equals((string)ABB.Robotics.RobotStudio.Options.GetDefaultValue("RobotStudio", "Directories.UserDocuments"),
                                      textBoxUserDocs.Text, System.StringComparison.OrdinalIgnoreCase))
                        ABB.Robotics.RobotStudio.Options.RemoveKey("RobotStudio", "Directories.UserDocuments");
                    else
                    {
                        ABB.Robotics.RobotStudio.Options.SetValue("RobotStudio", "Directories.UserDocuments", textBoxUserDocs.Text);
                        ValleTia.GUISupport.AppConfiguration.CopyFilesToUser();
                    }
                    ABB.Robotics.RobotStudio.Options.RestartRequired = true;
                }

                // reset the user projects
                if (string.Equals((string)ABB.Robotics.RobotStudio.Options.GetDefaultValue("RobotStudio", "Directories.UserProjects"),
                                  textBoxUserProjects.Text, System.StringComparison.OrdinalIgnoreCase))
                    ABB.Robotics.RobotStudio.Options.RemoveKey("RobotStudio", "Directories.UserProjects");
                else
                    ABB.Robotics.RobotStudio.Options.SetValue("RobotStudio", "Directories.UserProjects", textBoxUserProjects.Text);

                ABB.Robotics.RobotStudio.Options.SetValue("RobotStudio", "Directories.CreateFolders", checkBoxFolders.Checked);

                if (checkBoxClear.Checked)
                {
                    ABB.Robotics.RobotStudio.Options.SetValue("RobotStudio", "LastUsedFiles.StationList", "");
                    ABB.Robotics.RobotStudio.Controllers.ControllerManager.RecentControllers.Clear();
                }

                // Documents locations
                if (string.IsNullOrWhiteSpace(textBoxPakLocation.Text))
                {
                    await RobotStudio.API.Internal.ExtensionManagement.ExtensionManager.Instance.ClearCustomPackageLocationAsync();
                    ABB.Robotics.RobotStudio.Options.SetValue("RobotStudio", "Directories.DownloadPacksToCustomLocation", false);
                }
                else
                {
                    await RobotStudio.API.Internal.ExtensionManagement.ExtensionManager.Instance.SetCustomPackageLocationAsync(textBoxPakLocation.Text);
                    ABB.Robotics.RobotStudio.Options.SetValue("RobotStudio", "Directories.DownloadPacksToCustomLocation", checkBoxDownloadPaksToLocation.Checked);
                }

                if (string.IsNullOrWhiteSpace(textBoxUnpackLocation.Text))
                {
                    RobotStudio.Services.Systems.Gandalf.RpkInstallDelete.ClearCustomUnpackedPackageLocation();
                    ABB.Robotics.RobotStudio.Options.SetValue("RobotStudio", "Directories.UnpackPacksToCustomLocation", false);
                }
                else
                {
                    RobotStudio.Services.Systems.Gandalf.RpkInstallDelete.SetCustomUnpackedPackageLocation(textBoxUnpackLocation.Text);
                    ABB.Robotics.RobotStudio.Options.SetValue("RobotStudio", "Directories.UnpackPacksToCustomLocation", checkBoxUnpackToLocation.Checked);
                }

                ABB.Robotics.RobotStudio.Options.SetValue("SystemBuilder", "MediaPool", textBoxMediaPool.Text);

                Modified = false;
            }
            catch (System.Exception ex)
            {
                ABB.Robotics.RobotStudio.Diagnostics.ApplicationLogger.LogException(ex);
            }
        }

        public void Reset()
        {
            this.textBoxUserDocs.Text = (string)ABB.Robotics.RobotStudio.Options.GetValue("RobotStudio", "Directories.UserDocuments");
            this.textBoxUserProjects.Text = (string)ABB.Robotics.RobotStudio.Options.GetValue("RobotStudio", "Directories.UserProjects");
            this.checkBoxFolders.Checked = (bool)ABB.Robotics.RobotStudio.Options.GetValue("RobotStudio", "Directories.CreateFolders");
            this.checkBoxClear.Checked = false;
            this.textBoxPakLocation.Text = RobotStudio.API.Internal.ExtensionManagement.ExtensionManager.Instance.GetCustomPackageLocation();
            this.textBoxUnpackLocation.Text = RobotStudio.Services.Systems.Gandalf.RpkInstallDelete.GetCustomUnpackedPackageLocation();
            this.textBoxMediaPool.Text = ABB.Robotics.RobotStudio.Options.GetValue("SystemBuilder", "MediaPool").ToString();
            this.checkBoxDownloadPaksToLocation.Checked = (bool) ABB.Robotics.RobotStudio.Options.GetValue("RobotStudio", "Directories.DownloadPacksToCustomLocation");
            this.checkBoxUnpackToLocation.Checked = (bool) ABB.Robotics.RobotStudio.Options.GetValue("RobotStudio", "Directories.UnpackPacksToCustomLocation");
            Modified = false;
        }

        public void SetDefault()
        {
            this.textBoxUserDocs.Text = (string)ABB.Robotics.RobotStudio.Options.GetDefaultValue("RobotStudio", "Directories.UserDocuments");
            this.textBoxUserProjects.Text = (string)ABB.Robotics.RobotStudio.Options.GetDefaultValue("RobotStudio", "Directories.UserProjects");
            this.checkBoxFolders.Checked = (bool)ABB.Robotics.RobotStudio.Options.GetDefaultValue("RobotStudio", "Directories.CreateFolders");
            this.checkBoxClear.Checked = false;
            this.textBoxPakLocation.Text = string.Empty;
            this.textBoxUnpackLocation.Text = string.Empty;
            this.textBoxMediaPool.Text = RobotStudio.Services.RobApi.RobInstall.GetMediaPoolPath();
            this.checkBoxDownloadPaksToLocation.Checked = false;
            this.checkBoxUnpackToLocation.Checked = false;
        }

        private void btnUserProjects_Click(object sender, System.EventArgs e)
        {
            ValleTia.GUISupport.ShellFolderBrowser dlg = new ValleTia.GUISupport.ShellFolderBrowser();
            dlg.AddPlaces(new []{ValleTia.GUISupport.AppConfiguration.UserRobotStudioDirectory });
            dlg.SelectedPath = textBoxUserProjects.Text;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                textBoxUserProjects.Text = dlg.SelectedPath;
            }
        }

        private void textBoxUserProjects_TextChanged(object sender, System.EventArgs e)
        {
            Modified = true;
            bool valid = System.IO.Directory.Exists(textBoxUserProjects.Text);
            errorProvider1.SetError(textBoxUserProjects, valid ? string.Empty : Resources.INVALID_PATH);
            textBoxUserProjects.Width = btnUserProjects.Left - textBoxUserProjects.Left - (valid ? 2 : errorProvider1.Icon.Width);
        }

        private void checkBoxFolders_CheckedChanged(object sender, System.EventArgs e)
        {
            Modified = true;
        }

        private void checkBoxClear_CheckedChanged(object sender, System.EventArgs e)
        {
            Modified = true;
        }
        #endregion



        public bool HasErrors()
        {
            return !string.IsNullOrEmpty(errorProvider1.GetError(textBoxUserProjects)) ||
                   !string.IsNullOrEmpty(errorProvider1.GetError(textBoxUserDocs)) ||
                   !string.IsNullOrEmpty(errorProvider1.GetError(textBoxPakLocation)) ||
                   !string.IsNullOrEmpty(errorProvider1.GetError(textBoxUnpackLocation)) ||
                   !string.IsNullOrEmpty(errorProvider1.GetError(textBoxMediaPool));
        }

        #region IOptionsPage implementation
        public string Id => "Directories";

        public string Caption => Resources.DirectoriesPage;

        public string Description => Resources.DirectoriesPage;

        public string GroupCaption => Resources.PAGE_GENERAL;

        public Control PageControl
        {
            get { return this; }
        }
        #endregion

        private void linkLocations_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ABB.Robotics.RobotStudio.Environment.CommandBarButton.FromID("DocumentLocations").Execute();
        }

        private void textBoxPakLocation_TextChanged(object sender, System.EventArgs e)
        {
            Modified = true;
            bool valid = true;

            if (string.IsNullOrWhiteSpace(textBoxPakLocation.Text))
            {
                this.checkBoxDownloadPaksToLocation.Checked = false;
                this.checkBoxDownloadPaksToLocation.Enabled = false;
            }
            else
            {
                valid = System.IO.Directory.Exists(textBoxPakLocation.Text);
                this.checkBoxDownloadPaksToLocation.Enabled = true;
            }

            errorProvider1.SetError(textBoxPakLocation, valid ? string.Empty : Resources.INVALID_PATH);
            textBoxPakLocation.Width = buttonPakLocation.Left - textBoxPakLocation.Left - (valid ? 2 : errorProvider1.Icon.Width);
        }

        private void buttonPakLocation_Click(object sender, System.EventArgs e)
        {
            string path = OpenGetPathDialog(textBoxPakLocation.Text);
            if (!string.IsNullOrWhiteSpace(path))
            {
                textBoxPakLocation.Text = path;
            }
        }

        private void checkBoxDownloadPaksToLocation_CheckedChanged(object sender, System.EventArgs e)
        {
            Modified = true;
        }

        private void textBoxUnpackLocation_TextChanged(object sender, System.EventArgs e)
        {
            Modified = true;
            bool valid = true;

            if (string.IsNullOrWhiteSpace(textBoxUnpackLocation.Text))
            {
                this.checkBoxUnpackToLocation.Checked = false;
                this.checkBoxUnpackToLocation.Enabled = false;
            }
            else
            {
                valid = System.IO.Directory.Exists(textBoxUnpackLocation.Text);
                this.checkBoxUnpackToLocation.Enabled = true;

            }
            errorProvider1.SetError(textBoxUnpackLocation, valid ? string.Empty : Resources.INVALID_PATH);
            textBoxUnpackLocation.Width = buttonUnpackLocation.Left - textBoxUnpackLocation.Left - (valid ? 2 : errorProvider1.Icon.Width);
        }

        private void buttonUnpackLocation_Click(object sender, System.EventArgs e)
        {
            string path = OpenGetPathDialog(textBoxUnpackLocation.Text);
            if (!string.IsNullOrWhiteSpace(path))
            {
                textBoxUnpackLocation.Text = path;
            }

        }


        private void checkBoxUnpackToLocation_CheckedChanged(object sender, System.EventArgs e)
        {
            Modified = true;
        }

        private void textBoxMediaPool_TextChanged(object sender, System.EventArgs e)
        {
            Modified = true;
            bool valid = true;
            if (!string.IsNullOrWhiteSpace(textBoxMediaPool.Text))
            {
                valid = System.IO.Directory.Exists(textBoxMediaPool.Text);
            }
            errorProvider1.SetError(textBoxMediaPool, valid ? string.Empty : Resources.INVALID_PATH);
            textBoxMediaPool.Width = buttonMediaPool.Left - textBoxMediaPool.Left - (valid ? 2 : errorProvider1.Icon.Width);

        }

        private void buttonMediaPool_Click(object sender, System.EventArgs e)
        {
            string path = OpenGetPathDialog(textBoxMediaPool.Text);
            if (!string.IsNullOrWhiteSpace(path))
            {
                textBoxMediaPool.Text = path;
            }

        }


        private string OpenGetPathDialog(string initialPath)
        {
            ValleTia.GUISupport.ShellFolderBrowser dlg = new ValleTia.GUISupport.ShellFolderBrowser();
            if (!string.IsNullOrWhiteSpace(initialPath))
            {
                dlg.SelectedPath = initialPath;
            }

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                return dlg.SelectedPath;
            }

            return string.Empty;

        }


        private void textBoxUserDocs_TextChanged(object sender, System.EventArgs e)
        {
            Modified = true;
            bool valid = System.IO.Directory.Exists(textBoxUserDocs.Text);
            errorProvider1.SetError(textBoxUserDocs, valid ? string.Empty : Resources.INVALID_PATH);
            textBoxUserDocs.Width = btnUserDocs.Left - textBoxUserDocs.Left - (valid ? 2 : errorProvider1.Icon.Width);
        }

        private void btnUserDocs_Click(object sender, System.EventArgs e)
        {
            ValleTia.GUISupport.ShellFolderBrowser dlg = new ValleTia.GUISupport.ShellFolderBrowser();
            dlg.SelectedPath = textBoxUserDocs.Text;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                textBoxUserDocs.Text = string.Empty;
                textBoxUserDocs.Text = dlg.SelectedPath;
            }
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxUserProjects;
        private System.Windows.Forms.Button btnUserProjects;
        private System.Windows.Forms.CheckBox checkBoxFolders;
        private System.Windows.Forms.CheckBox checkBoxClear;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private LinkLabel linkLocations;

        private Label label4;
        private Button buttonPakLocation;
        private TextBox textBoxPakLocation;
        private CheckBox checkBoxDownloadPaksToLocation;
        
        private Label label5;
        private Button buttonUnpackLocation;
        private TextBox textBoxUnpackLocation;
        private CheckBox checkBoxUnpackToLocation;
        private Label label6;
        private Button buttonMediaPool;
        private TextBox textBoxMediaPool;
        private Label label7;
        private Button btnUserDocs;
        private TextBox textBoxUserDocs;
    }
}
