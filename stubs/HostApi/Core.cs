// Stand-in of the host program's API: options, logging, selection and small helpers.
// Only the members that the module calls, and what the stand-in host needs to drive them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;

namespace ABB.Robotics.Math
{
    public static class Globals
    {
        public static double DegToRad(double deg) => deg * System.Math.PI / 180.0;
    }
}

namespace ABB.Robotics.RobotStudio
{
    public enum BuiltinQuantity { None, Time, Rotation, Distance }

    public delegate void SectionChangedEventHandler(object sender, SectionChangedEventArgs e);

    public class SectionChangedEventArgs : EventArgs
    {
        public SectionChangedEventArgs(string section) { Section = section; }
        public string Section { get; }
    }

    /// <summary>Options in memory over defaults.</summary>
    public static class Options
    {
        private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        private static readonly Dictionary<string, object> s_defaults = new Dictionary<string, object>();

        public static event SectionChangedEventHandler SectionChanged;
        public static bool RestartRequired { get; set; }

        static Options()
        {
            string docs = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "HostProgram");
            SetDefaultValue("RobotStudio", "Controller.UseControllerLanguage", false);
            SetDefaultValue("RobotStudio", "Directories.UserDocuments", docs);
            SetDefaultValue("RobotStudio", "Directories.UserProjects", Path.Combine(docs, "Projects"));
            SetDefaultValue("RobotStudio", "Directories.CreateFolders", true);
            SetDefaultValue("RobotStudio", "Directories.DownloadPacksToCustomLocation", false);
            SetDefaultValue("RobotStudio", "Directories.UnpackPacksToCustomLocation", false);
            SetDefaultValue("RobotStudio", "LastUsedFiles.StationList", "");
            SetDefaultValue("SystemBuilder", "MediaPool", Path.Combine(docs, "MediaPool"));
            // The host makes its user folders at its first start.
            Directory.CreateDirectory(Path.Combine(docs, "Projects"));
            Directory.CreateDirectory(Path.Combine(docs, "MediaPool"));
        }

        private static string Key(string section, string key) => section + "/" + key;

        public static object GetValue(string section, string key)
        {
            return s_values.TryGetValue(Key(section, key), out object v) ? v : GetDefaultValue(section, key);
        }

        public static object GetDefaultValue(string section, string key)
        {
            return s_defaults.TryGetValue(Key(section, key), out object v) ? v : null;
        }

        public static void SetDefaultValue(string section, string key, object value) { s_defaults[Key(section, key)] = value; }

        public static void SetValue(string section, string key, object value)
        {
            s_values[Key(section, key)] = value;
            int dot = key.LastIndexOf('.');
            SectionChanged?.Invoke(null, new SectionChangedEventArgs(dot < 0 ? section : section + "." + key.Substring(0, dot)));
        }

        public static void RemoveKey(string section, string key) { s_values.Remove(Key(section, key)); }
    }

    public enum LogMessageSeverity { Information, Warning, Error }

    public class LogMessage
    {
        public LogMessage(string text, LogMessageSeverity severity) : this(text, "", severity) { }
        public LogMessage(string text, string category, LogMessageSeverity severity)
        {
            Text = text;
            Category = category;
            Severity = severity;
        }
        public string Text { get; }
        public string Category { get; }
        public LogMessageSeverity Severity { get; }
        public override string ToString() => Severity + ": " + Text;
    }

    public class ExceptionLogMessage : LogMessage
    {
        public ExceptionLogMessage(string text, Exception exception)
            : base(text + " " + exception.Message, LogMessageSeverity.Error) { }
    }

    /// <summary>Each message goes to standard output and to the window's log list.</summary>
    public static class Logger
    {
        public static event Action<LogMessage> MessageAdded;

        public static void AddMessage(LogMessage message)
        {
            Console.WriteLine(message);
            MessageAdded?.Invoke(message);
        }
    }

    public static class Selection
    {
        public static ObservableCollection<object> SelectedObjects { get; } = new ObservableCollection<object>();
    }
}

namespace ABB.Robotics.RobotStudio.Diagnostics
{
    public static class ApplicationLogger
    {
        public static void LogException(Exception ex) => LogException(ex, true);
        public static void LogException(Exception ex, bool showMessage) => LogException(ex.Message, ex);
        public static void LogException(string message, Exception ex)
        {
            Logger.AddMessage(new LogMessage(message + " (" + ex.GetType().Name + ")", LogMessageSeverity.Error));
        }
    }
}

namespace ABB.Robotics.RobotStudio.Media
{
    public static class Images
    {
        /// <summary>Blank gray placeholder for the host's "working" animation.</summary>
        public static Bitmap WorkingGray { get; } = Blank(Color.Gray);

        private static Bitmap Blank(Color color)
        {
            var bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(color);
            return bitmap;
        }
    }
}
