// Stand-in of the host program's main window: a toolbar with one button per command, a tree of
// the controller references that feeds the selection, a log list, a status strip and the
// Options dialog.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Controllers;
using RobotStudio.Services.RobApi;

namespace ABB.Robotics.RobotStudio.Environment
{
    /// <summary>
    /// Turns each registered command button into a toolbar button whose visibility, enabled state
    /// and tooltip are refreshed on every idle pass from the button's state and disabled reason. It
    /// also mirrors every controller's tasks and modules into a tree, and the tag of the selected
    /// node becomes the only selected object. The tree is rebuilt, and the selection cleared,
    /// whenever a controller is added or removed or a controller's RAPID changes; a selection
    /// emptied elsewhere clears the tree's highlight. Closing raises the exit notification only
    /// once and pumps messages until every exit task ends, then disposes every status pane host,
    /// shown or not. Its Options dialog creates one instance per registered page type, and OK
    /// applies only the modified pages, refusing if any page has errors.
    /// </summary>
    public class HostWindow : Form
    {
        private readonly ToolStrip m_toolbar = new ToolStrip { LayoutStyle = ToolStripLayoutStyle.Flow };
        private readonly Dictionary<CommandBarButton, ToolStripButton> m_buttons = new Dictionary<CommandBarButton, ToolStripButton>();
        private readonly TreeView m_tree = new TreeView { Dock = DockStyle.Left, Width = 280, HideSelection = false };
        private readonly ListBox m_log = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly StatusStrip m_status = new StatusStrip();
        private readonly Dictionary<StatusBarPane, ToolStripControlHost> m_paneHosts = new Dictionary<StatusBarPane, ToolStripControlHost>();
        private bool m_exited;

        public HostWindow()
        {
            Text = "Host program (stand-in)";
            Width = 1100;
            Height = 600;
            UIEnvironment.MainWindow = this;
            Controls.Add(m_log);
            Controls.Add(m_tree);
            Controls.Add(m_toolbar);
            Controls.Add(m_status);
            m_toolbar.Items.Add(new ToolStripButton("Options", null, (s, e) => new OptionsDialog().ShowDialog(this)));
            foreach (CommandBarButton button in CommandBarButton.All.ToList())
                AddButton(button);
            CommandBarButton.Created += AddButton;
            CommandBarButton.FromID("ControllerLogoffAll").ExecuteCommand += (s, e) =>
            {
                foreach (ControllerObjectReference controller in ControllerManager.ControllerReferences)
                    controller.RobControllerConnection.LogOff();
            };
            Logger.MessageAdded += m => m_log.Items.Add(m.ToString());
            ControllerManager.ControllerAdded += (s, e) => RefreshTree();
            ControllerManager.ControllerRemoved += (s, e) => RefreshTree();
            m_tree.AfterSelect += (s, e) =>
            {
                Selection.SelectedObjects.Clear();
                if (e.Node?.Tag != null)
                    Selection.SelectedObjects.Add(e.Node.Tag);
            };
            Selection.SelectedObjects.CollectionChanged += (s, e) =>
            {
                if (Selection.SelectedObjects.Count == 0)
                    m_tree.SelectedNode = null;
            };
            UIEnvironment.StatusBar.Panes.CollectionChanged += (s, e) =>
            {
                m_status.Items.Clear();
                foreach (StatusBarPane pane in UIEnvironment.StatusBar.Panes)
                {
                    // One host a pane, kept while the pane is out of the strip.
                    if (!m_paneHosts.TryGetValue(pane, out ToolStripControlHost host))
                        m_paneHosts[pane] = host = new ToolStripControlHost(pane.Control) { Width = pane.Width, BackColor = pane.BackColor };
                    m_status.Items.Add(host);
                }
            };
            Application.Idle += OnIdle;
            RefreshTree();
        }

        private void AddButton(CommandBarButton button)
        {
            var item = new ToolStripButton(button.Id, null, (s, e) => button.Execute());
            m_buttons[button] = item;
            m_toolbar.Items.Add(item);
        }

        private void OnIdle(object sender, EventArgs e)
        {
            UIEnvironment.RaiseIdle();
            foreach (KeyValuePair<CommandBarButton, ToolStripButton> pair in m_buttons)
            {
                UpdateCommandUIEventArgs state = pair.Key.GetState();
                string reason = pair.Key.GetDisabledReason();
                pair.Value.Visible = state.Visible;
                pair.Value.Enabled = state.Enabled && reason == null;
                pair.Value.ToolTipText = reason ?? pair.Key.Id;
            }
        }

        private void RefreshTree()
        {
            m_tree.BeginUpdate();
            m_tree.Nodes.Clear();
            foreach (ControllerObjectReference controller in ControllerManager.ControllerReferences)
            {
                RobRapid rapid = controller.RobControllerConnection.Rapid;
                rapid.Changed -= OnRapidChanged;
                rapid.Changed += OnRapidChanged;
                TreeNode node = m_tree.Nodes.Add(controller.Name + (controller.IsStationController ? " (station)" : ""));
                node.Tag = controller;
                foreach (string task in rapid.TaskNames)
                {
                    ControllerObjectReference taskRef = controller.Child(ControllerObjectType.Task, task);
                    TreeNode taskNode = node.Nodes.Add(task);
                    taskNode.Tag = taskRef;
                    foreach (string module in rapid.ModuleNames(task))
                        taskNode.Nodes.Add(module).Tag = taskRef.Child(ControllerObjectType.Module, module);
                }
            }
            m_tree.ExpandAll();
            m_tree.EndUpdate();
            Selection.SelectedObjects.Clear();
        }

        private void OnRapidChanged(object sender, EventArgs e) => RefreshTree();

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (m_exited)
                return;
            m_exited = true;
            var args = new ExitedEventArgs();
            UIEnvironment.RaiseExited(args);
            Task.WhenAll(args.ExitTasks).PumpingWait();
            Application.Idle -= OnIdle;
        }

        /// <summary>Shuts the status bar down: disposes each pane's host and control, in the strip or not.</summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            foreach (ToolStripControlHost host in m_paneHosts.Values)
                host.Dispose();
            base.OnFormClosed(e);
        }
    }

    /// <summary>The Options dialog: a tab for each registered options page.</summary>
    internal class OptionsDialog : Form
    {
        private readonly TabControl m_tabs = new TabControl { Dock = DockStyle.Fill };

        internal List<IOptionsPage> Pages { get; } = new List<IOptionsPage>();

        internal OptionsDialog()
        {
            Text = "Options";
            Width = 560;
            Height = 560;
            foreach (Type type in UIEnvironment.ApplicationMenu.OptionsPages)
            {
                var page = (IOptionsPage)Activator.CreateInstance(type);
                page.Reset();
                Pages.Add(page);
                var tab = new TabPage(page.Caption) { AutoScroll = true };
                tab.Controls.Add(page.PageControl);
                m_tabs.TabPages.Add(tab);
            }
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel });
            buttons.Controls.Add(NewButton("OK", () => Ok()));
            buttons.Controls.Add(NewButton("Defaults", () => Pages[m_tabs.SelectedIndex].SetDefault()));
            Controls.Add(m_tabs);
            Controls.Add(buttons);
        }

        private static Button NewButton(string text, Action click)
        {
            var button = new Button { Text = text };
            button.Click += (s, e) => click();
            return button;
        }

        /// <summary>Applies the modified pages unless one has errors.</summary>
        internal bool Ok()
        {
            IOptionsPage failing = Pages.FirstOrDefault(p => p.HasErrors());
            if (failing != null)
            {
                Logger.AddMessage(new LogMessage("Options: correct the values on the page " + failing.Caption + ".", LogMessageSeverity.Warning));
                return false;
            }
            foreach (IOptionsPage page in Pages.Where(p => p.Modified))
                page.Apply();
            if (Options.RestartRequired)
            {
                Options.RestartRequired = false;
                Logger.AddMessage(new LogMessage("Restart the host program for the changed options to take effect.", LogMessageSeverity.Warning));
            }
            DialogResult = DialogResult.OK;
            return true;
        }
    }
}
