// Stand-in of the host program's GUI support library: configuration, dialogs, the numeric text
// box and the clipboard with the host's edit commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using Microsoft.Licensing;

namespace ValleTia.GUISupport
{
    public enum FeatureLevel { Minimal, Basic, Full }

    public static class AppConfiguration
    {
        private static FeatureLevel? s_featureLevel;
        private static readonly Dictionary<string, List<string>> s_mruLists = new Dictionary<string, List<string>>();

        /// <summary>The licence level; the stand-in licence refuses, so it is Basic.</summary>
        public static FeatureLevel FeatureLevel => s_featureLevel ?? (Licenses.IsLicensed("FeatureLevel.Full") ? FeatureLevel.Full : FeatureLevel.Basic);

        /// <summary>Only a test sets another level.</summary>
        internal static void SetFeatureLevel(FeatureLevel level) { s_featureLevel = level; }

        public static bool InternalUse { get; set; }
        /// <summary>The host's folder: the one of its own assembly, whichever process loads it.</summary>
        public static string Bin32Directory => System.IO.Path.GetDirectoryName(typeof(AppConfiguration).Assembly.Location);
        public static string UserProjectDirectory => (string)Options.GetValue("RobotStudio", "Directories.UserProjects");
        public static string UserRobotStudioDirectory => (string)Options.GetValue("RobotStudio", "Directories.UserDocuments");

        public static IEnumerable<string> GetMRUList(string name) => s_mruLists.TryGetValue(name, out List<string> list) ? list.ToList() : new List<string>();
        public static void SetMRUList(string name, IEnumerable<string> items) { s_mruLists[name] = items.ToList(); }

        internal static void AddMRUEntry(string name, string item)
        {
            List<string> list = GetMRUList(name).Where(i => i != item).ToList();
            list.Insert(0, item);
            SetMRUList(name, list);
        }

        public static void CopyFilesToUser() { Logger.AddMessage(new LogMessage("Files copied to " + UserRobotStudioDirectory, LogMessageSeverity.Information)); }
    }

    /// <summary>Where a test answers the next dialog in advance; nothing else sets it.</summary>
    internal static class DialogHook
    {
        internal static Func<object, DialogResult> NextAnswer;

        internal static DialogResult Show(object dialog, Func<DialogResult> show)
        {
            Func<object, DialogResult> answer = NextAnswer;
            NextAnswer = null;
            return answer != null ? answer(dialog) : show();
        }
    }

    public abstract class ShellFileDialog
    {
        private readonly FileDialog m_dialog;
        protected ShellFileDialog(FileDialog dialog) { m_dialog = dialog; }
        public string DefaultExt { get => m_dialog.DefaultExt; set => m_dialog.DefaultExt = value; }
        public string Title { get => m_dialog.Title; set => m_dialog.Title = value; }
        public string FileName { get => m_dialog.FileName; set => m_dialog.FileName = value; }
        public void SetFilter(string filter) { m_dialog.Filter = filter; }
        public void AddPlaces(string[] places) { m_dialog.InitialDirectory = places.FirstOrDefault(); }
        public DialogResult ShowDialog(IWin32Window owner) => DialogHook.Show(this, () => m_dialog.ShowDialog(owner));
    }

    public class ShellOpenFileDialog : ShellFileDialog
    {
        public ShellOpenFileDialog() : base(new OpenFileDialog()) { }
    }

    public class ShellSaveFileDialog : ShellFileDialog
    {
        public ShellSaveFileDialog() : base(new SaveFileDialog()) { }
    }

    public class ShellFolderBrowser
    {
        private readonly FolderBrowserDialog m_dialog = new FolderBrowserDialog();
        public string SelectedPath { get => m_dialog.SelectedPath; set => m_dialog.SelectedPath = value; }
        public void AddPlaces(string[] places) { }
        public DialogResult ShowDialog(IWin32Window owner) => DialogHook.Show(this, () => m_dialog.ShowDialog(owner));
    }

    public static class Messages
    {
        public static DialogResult MessageBoxWarningYesNo(string text) =>
            DialogHook.Show(text, () => MessageBox.Show(UIEnvironment.MainWindow, text, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning));
    }

    public static class Win32
    {
        /// <summary>
        /// In this stub nothing is brought to the front: it only reports whether the handle is
        /// nonzero. The Windows SetForegroundWindow function brings the window to the foreground
        /// and activates it.
        /// </summary>
        public static bool SetForegroundWindow(IntPtr window) => window != IntPtr.Zero;
    }
}

namespace ValleTia.GUISupport.Forms
{
    /// <summary>A text box that parses its Value and is valid within MinValue..MaxValue.</summary>
    public class NumericTextBox : TextBox
    {
        private double m_value;
        private bool m_isValid = true;
        private bool m_setting;

        public NumericTextBox() { NumDisplayDecimals = -1; }

        public event EventHandler ValueChanged;
        public event EventHandler IsValidChanged;

        public ErrorProvider ErrorProviderControl { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; } = double.MaxValue;
        public int NumDecimals { get; set; }
        public int NumDisplayDecimals { get; set; }
        public BuiltinQuantity Quantity { get; set; }
        public bool ShowLabel { get; set; }
        public double StepSize { get; set; }
        public bool UserEdited { get; set; }
        public bool IsValid => m_isValid;

        public double Value
        {
            get => m_value;
            set
            {
                m_setting = true;
                Text = value.ToString("F" + (NumDisplayDecimals >= 0 ? NumDisplayDecimals : NumDecimals), CultureInfo.InvariantCulture);
                m_setting = false;
                SetValue(value, true);
            }
        }

        private void SetValue(double value, bool valid)
        {
            if (valid != m_isValid)
            {
                m_isValid = valid;
                ErrorProviderControl?.SetError(this, valid ? "" : "Enter a number from " + MinValue + " to " + MaxValue + ".");
                IsValidChanged?.Invoke(this, EventArgs.Empty);
            }
            if (valid && value != m_value)
            {
                m_value = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (m_setting)
                return;
            UserEdited = true;
            bool parsed = double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value);
            SetValue(value, parsed && value >= MinValue && value <= MaxValue);
        }
    }
}

namespace ValleTia.GUISupport.Clipboard
{
    public class PasteObjectData
    {
        public PasteObjectData(object obj) { Object = obj; }
        public object Object { get; }
    }

    public class PasteInfo
    {
        public bool Copy { get; set; }
    }

    public interface IEditAction
    {
        bool CanDelete(List<object> objectsToDelete);
        bool CanPaste(List<PasteObjectData> objectsToPaste, object pasteTarget, PasteInfo pasteInfo);
        void Paste(List<PasteObjectData> objectsToPaste, object pasteTarget, PasteInfo pasteInfo);
        void Delete(bool isMoving, List<object> objectsToDelete);
    }

    public interface IEditRenameAction : IEditAction
    {
        bool CanRename(object obj);
    }

    public static class ClipboardHandler
    {
        private static readonly Dictionary<Type, IEditAction> s_actions = new Dictionary<Type, IEditAction>();
        internal static List<object> Copied { get; set; } = new List<object>();

        public static void RegisterAction(Type type, IEditAction action) { s_actions[type] = action; }

        internal static IEditAction GetAction(object obj) => s_actions.TryGetValue(obj.GetType(), out IEditAction action) ? action : null;
    }

    /// <summary>The host's Copy, Paste and Delete commands, on the selection and the registered actions.</summary>
    public static class EditCommands
    {
        private static IList<object> Selected => Selection.SelectedObjects;

        public static void Register()
        {
            Add("Copy", () => Selected.Count > 0, () => ClipboardHandler.Copied = Selected.ToList());
            Add("Paste", () => Paste(false), () => Paste(true));
            Add("Delete", () => Delete(false), () => Delete(true));
        }

        private static void Add(string id, Func<bool> canExecute, Action execute)
        {
            CommandBarButton button = CommandBarButton.FromID(id);
            button.UpdateCommandUI += (s, e) => e.Enabled = canExecute();
            button.ExecuteCommand += (s, e) => { if (canExecute()) execute(); };
        }

        private static bool Paste(bool execute)
        {
            List<object> copied = ClipboardHandler.Copied;
            IEditAction action = copied.Count > 0 ? ClipboardHandler.GetAction(copied[0]) : null;
            if (action == null || Selected.Count != 1)
                return false;
            var data = copied.Select(o => new PasteObjectData(o)).ToList();
            var info = new PasteInfo { Copy = true };
            if (!execute)
                return action.CanPaste(data, Selected[0], info);
            action.Paste(data, Selected[0], info);
            return true;
        }

        private static bool Delete(bool execute)
        {
            var objects = Selected.ToList();
            IEditAction action = objects.Count > 0 ? ClipboardHandler.GetAction(objects[0]) : null;
            if (action == null || objects.Any(o => ClipboardHandler.GetAction(o) != action) || !action.CanDelete(objects))
                return false;
            if (execute)
                action.Delete(false, objects);
            return true;
        }
    }
}
