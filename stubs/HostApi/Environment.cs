// Stand-in of the host program's API: the user-interface environment, commands, status bar,
// options pages and documents.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ABB.Robotics.RobotStudio.Environment
{
    public delegate void ExecuteCommandEventHandler(object sender, ExecuteCommandEventArgs e);
    public delegate void UpdateCommandUIEventHandler(object sender, UpdateCommandUIEventArgs e);
    public delegate void TrackCommandBarControlEventHandler(object sender, TrackCommandBarControlEventArgs e);
    public delegate void ExecutingCommandEventHandler(object sender, ExecutingCommandEventArgs e);
    public delegate void ExecutedCommandEventHandler(object sender, ExecutedCommandEventArgs e);

    public class ExecuteCommandEventArgs : EventArgs
    {
        public ExecuteCommandEventArgs(string id) { Id = id; }
        public string Id { get; }
    }

    public class ExecutingCommandEventArgs : ExecuteCommandEventArgs
    {
        public ExecutingCommandEventArgs(string id) : base(id) { }
    }

    public class ExecutedCommandEventArgs : ExecuteCommandEventArgs
    {
        public ExecutedCommandEventArgs(string id) : base(id) { }
    }

    public class UpdateCommandUIEventArgs : EventArgs
    {
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    public class TrackCommandBarControlEventArgs : EventArgs
    {
        public string DisabledReason { get; set; }
    }

    public class CommandBarControl
    {
        protected CommandBarControl(string id) { Id = id; }
        public string Id { get; }
        public event TrackCommandBarControlEventHandler TrackCommandBarControl;

        /// <summary>Gives the reason the control is disabled, or null.</summary>
        internal string GetDisabledReason()
        {
            var args = new TrackCommandBarControlEventArgs();
            TrackCommandBarControl?.Invoke(this, args);
            return args.DisabledReason;
        }
    }

    /// <summary>The one button of a command id.</summary>
    public class CommandBarButton : CommandBarControl
    {
        private static readonly Dictionary<string, CommandBarButton> s_buttons = new Dictionary<string, CommandBarButton>();

        private CommandBarButton(string id) : base(id) { }

        public event ExecuteCommandEventHandler ExecuteCommand;
        public event UpdateCommandUIEventHandler UpdateCommandUI;

        internal static IEnumerable<CommandBarButton> All => s_buttons.Values;
        internal static event Action<CommandBarButton> Created;

        public static CommandBarButton FromID(string id)
        {
            if (!s_buttons.TryGetValue(id, out CommandBarButton button))
            {
                s_buttons[id] = button = new CommandBarButton(id);
                Created?.Invoke(button);
            }
            return button;
        }

        public void Execute()
        {
            UIEnvironment.RaiseExecutingCommand(Id);
            ExecuteCommand?.Invoke(this, new ExecuteCommandEventArgs(Id));
            UIEnvironment.RaiseExecutedCommand(Id);
        }

        internal UpdateCommandUIEventArgs GetState()
        {
            var args = new UpdateCommandUIEventArgs();
            UpdateCommandUI?.Invoke(this, args);
            return args;
        }
    }

    public abstract class CommandHandlerBase
    {
        public virtual void OnUpdateUi(string id, UpdateCommandUIEventArgs args) { }
        public abstract void OnExecute(string id);

        public void Register(string id)
        {
            CommandBarButton button = CommandBarButton.FromID(id);
            button.UpdateCommandUI += (s, e) => OnUpdateUi(id, e);
            button.ExecuteCommand += (s, e) => OnExecute(id);
        }
    }

    public abstract class CommandHandlerBaseAsync
    {
        public virtual void OnUpdateUi(string id, UpdateCommandUIEventArgs args) { }
        public abstract Task OnExecuteAsync(string id);

        public void Register(string id)
        {
            CommandBarButton button = CommandBarButton.FromID(id);
            button.UpdateCommandUI += (s, e) => OnUpdateUi(id, e);
            button.ExecuteCommand += async (s, e) => await OnExecuteAsync(id);
        }
    }

    public class StatusBarPane
    {
        private readonly Dictionary<string, bool> m_tabVisibility = new Dictionary<string, bool>();

        public StatusBarPane(Control control) { Control = control; }
        public Control Control { get; }
        public Color BackColor { get; set; }
        public int Width { get; set; }
        public bool DefaultTabVisibility { get; set; } = true;
        public void SetTabVisibility(string tab, bool visible) { m_tabVisibility[tab] = visible; }
    }

    public class StatusBar
    {
        public ObservableCollection<StatusBarPane> Panes { get; } = new ObservableCollection<StatusBarPane>();
    }

    public interface IOptionsPage
    {
        string Id { get; }
        string Caption { get; }
        string Description { get; }
        string GroupCaption { get; }
        bool Modified { get; }
        Control PageControl { get; }
        void Reset();
        void SetDefault();
        void Apply();
        bool HasErrors();
    }

    public class ApplicationMenu
    {
        public List<Type> OptionsPages { get; } = new List<Type>();
    }

    public class RibbonTab
    {
        internal RibbonTab(string name) { Name = name; }
        public string Name { get; }
    }

    public class RibbonTabCollection
    {
        private readonly Dictionary<string, RibbonTab> m_tabs = new Dictionary<string, RibbonTab>();

        public RibbonTab this[string name]
        {
            get
            {
                if (!m_tabs.TryGetValue(name, out RibbonTab tab))
                    m_tabs[name] = tab = new RibbonTab(name);
                return tab;
            }
        }
    }

    public class ExitedEventArgs : EventArgs
    {
        internal List<Task> ExitTasks { get; } = new List<Task>();
        public void AddExitTask(Task task) { ExitTasks.Add(task); }
    }

    public static class UIEnvironment
    {
        public static event EventHandler Idle;
        public static event EventHandler Exited;
        public static event ExecutingCommandEventHandler ExecutingCommand;
        public static event ExecutedCommandEventHandler ExecutedCommand;

        public static Form MainWindow { get; internal set; }
        public static StatusBar StatusBar { get; } = new StatusBar();
        public static ApplicationMenu ApplicationMenu { get; } = new ApplicationMenu();
        public static RibbonTabCollection RibbonTabs { get; } = new RibbonTabCollection();
        public static RibbonTab ActiveRibbonTab { get; set; } = RibbonTabs["Home"];

        internal static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);
        internal static void RaiseExited(ExitedEventArgs args) => Exited?.Invoke(null, args);
        internal static void RaiseExecutingCommand(string id) => ExecutingCommand?.Invoke(null, new ExecutingCommandEventArgs(id));
        internal static void RaiseExecutedCommand(string id) => ExecutedCommand?.Invoke(null, new ExecutedCommandEventArgs(id));
    }

    public class FileTemplate
    {
        public FileTemplate(string fileName) { FileName = fileName; }
        public string FileName { get; }
        public FileTemplateType Type => new FileTemplateType(System.IO.Path.GetExtension(FileName));
    }

    public class FileTemplateType
    {
        internal FileTemplateType(string extension) { Extension = extension; }
        public string Extension { get; }
    }

    public class DocumentWindow
    {
        public static DocumentWindow ActiveDocumentWindow { get; set; }
    }
}
