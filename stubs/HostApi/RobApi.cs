// Stand-in of the host program's robot controller API. The controllers it reaches are the ones
// listed in Controllers.xml beside this assembly; RAPID modules live in memory.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using ValleTia.GUISupport;

namespace RobotStudio.Services.RobApi
{
    /// <summary>
    /// Builds each controller from an XML element holding its tasks, modules, axes, grants and
    /// logon data, and serves them through calls that first wait, about a second on a low-bandwidth
    /// connection and one millisecond otherwise, and count as executing meanwhile. Each task keeps
    /// its modules as whole texts. A module's name and its SYSMODULE or NOVIEW attributes are
    /// parsed from its MODULE line, task and module lookups ignore case, and a missing task or
    /// module raises ERR_OBJECT_NOT_FOUND. Loading or deleting a module needs a logged-on
    /// connection that holds the UAS_RAPID_LOADPROGRAM grant. A load refuses a name already in the
    /// task, and both changes raise Changed, which makes the host window rebuild its tree.
    /// Mastership runs the action with no locking, and the pumping waits loop on
    /// Application.DoEvents so that callers on the UI thread can block on these calls.
    /// </summary>
    public enum RobCtrlType { RealController, VirtualController }
    public enum RobMastershipResource { RapidControl }
    [Flags] public enum RobModuleAttributes { None = 0, SysModule = 1, NoView = 2 }
    public enum RobSymbolType { AllMask }
    public enum RobSymbolSearchMethod { RegExWithExtData }
    public enum RobHResult { ERR_ACCESS_DENIED, ERR_SPECIFIEDOBJ_ALREADY_EXISTS, ERR_OBJECT_NOT_FOUND }
    public enum RobAxisType { Revolute, Prismatic }

    public class RobApiException : Exception
    {
        public RobApiException(RobHResult result, string message) : base(result + ": " + message) { RobHResult = result; }
        public RobHResult RobHResult { get; }
    }

    public class RobCredentials
    {
        public RobCredentials(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }
        internal string UserName { get; }
        internal string Password { get; }
        public static RobCredentials Default { get; } = new RobCredentials("Default User", "stand-in");
    }

    public class RobControllerInfo
    {
        public RobCtrlType Type { get; internal set; }
        public uint NetscanId { get; internal set; }
        public string SystemName { get; internal set; }
    }

    public class RobAxis
    {
        public double Value { get; internal set; }
        public double LowerLimit { get; internal set; }
        public double UpperLimit { get; internal set; }
        public RobAxisType Type { get; internal set; }
    }

    public class RobSymbolSearchProperties
    {
        public RobSymbolSearchProperties(RobSymbolType type, RobSymbolSearchMethod method) { }
        public string BlockUrl { get; set; }
        public string Url { get; set; }
        public bool Recursive { get; set; }
        public string RegEx { get; set; }
    }

    /// <summary>A connection to one listed controller.</summary>
    public class RobControllerConnection
    {
        private static uint s_nextUid = 1;
        private readonly XElement m_data;
        private int m_executing;

        internal RobControllerConnection(XElement data)
        {
            m_data = data;
            ControllerInfo = new RobControllerInfo
            {
                Type = (bool)data.Attribute("virtual") ? RobCtrlType.VirtualController : RobCtrlType.RealController,
                NetscanId = (uint)data.Attribute("netscanId"),
                SystemName = (string)data.Attribute("name"),
            };
            LowBandwidthConnection = (bool)data.Attribute("lowBandwidth");
            Rapid = new RobRapid(this, data.Elements("Task"));
            Mastership = new RobMastership();
        }

        public RobControllerInfo ControllerInfo { get; }
        public bool LowBandwidthConnection { get; }
        public int ExecutingCommandCount => m_executing;
        public RobCredentials Credentials { get; private set; }
        public uint Uid { get; private set; }
        public RobRapid Rapid { get; }
        public RobMastership Mastership { get; }
        internal bool IsConnected { get; private set; }
        internal bool IsLoggedOn => Credentials != null;

        internal bool HasGrant(string grant) => ((string)m_data.Attribute("grants") ?? "").Split(' ').Contains(grant);

        /// <summary>Runs one call on the controller; on a low-bandwidth connection it takes about a second.</summary>
        internal async Task<T> Call<T>(Func<T> action)
        {
            Interlocked.Increment(ref m_executing);
            try
            {
                await Task.Delay(LowBandwidthConnection ? 1000 : 1);
                return action();
            }
            finally
            {
                Interlocked.Decrement(ref m_executing);
            }
        }

        internal Task Connect() => Call(LogOn);

        internal bool LogOn()
        {
            IsConnected = true;
            Credentials = new RobCredentials((string)m_data.Attribute("user"), (string)m_data.Attribute("password"));
            Uid = s_nextUid++;
            AppConfiguration.AddMRUEntry("UASUsers", Credentials.UserName);
            return true;
        }

        internal Task Disconnect() => Call(() => IsConnected = false);

        internal void LogOff()
        {
            if (Credentials == null)
                return;
            Credentials = null;
            ABB.Robotics.RobotStudio.Logger.AddMessage(new ABB.Robotics.RobotStudio.LogMessage(ControllerInfo.SystemName + ": logged off", ABB.Robotics.RobotStudio.LogMessageSeverity.Information));
        }

        public Task<RobAxis[]> GetAxes() => Call(() => m_data.Elements("Axis").Select(a => new RobAxis
        {
            Value = (double)a.Attribute("value"),
            LowerLimit = (double)a.Attribute("min"),
            UpperLimit = (double)a.Attribute("max"),
            Type = (string)a.Attribute("type") == "prismatic" ? RobAxisType.Prismatic : RobAxisType.Revolute,
        }).ToArray());
    }

    /// <summary>RAPID of one controller: each task's modules, by name, in memory.</summary>
    public class RobRapid
    {
        private static readonly Regex s_moduleLine = new Regex(@"^\s*MODULE\s+(\w+)\s*(\(([^)]*)\))?", RegexOptions.IgnoreCase | RegexOptions.Multiline);
        private readonly RobControllerConnection m_connection;
        private readonly Dictionary<string, List<string>> m_tasks = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        internal RobRapid(RobControllerConnection connection, IEnumerable<XElement> tasks)
        {
            m_connection = connection;
            foreach (XElement task in tasks)
                m_tasks[(string)task.Attribute("name")] = task.Elements("Module").Select(m => m.Value.Trim()).ToList();
        }

        internal event EventHandler Changed;
        internal IEnumerable<string> TaskNames => m_tasks.Keys;
        internal IEnumerable<string> ModuleNames(string task) => m_tasks[task].Select(ModuleName);

        private static string ModuleName(string text) => s_moduleLine.Match(text).Groups[1].Value;

        private string Find(string task, string module)
        {
            if (!m_tasks.TryGetValue(task, out List<string> modules))
                throw new RobApiException(RobHResult.ERR_OBJECT_NOT_FOUND, task);
            return modules.FirstOrDefault(t => string.Equals(ModuleName(t), module, StringComparison.OrdinalIgnoreCase))
                ?? throw new RobApiException(RobHResult.ERR_OBJECT_NOT_FOUND, module);
        }

        private static RobModuleAttributes Attributes(string text)
        {
            string attributes = s_moduleLine.Match(text).Groups[3].Value.ToUpperInvariant();
            return (attributes.Contains("SYSMODULE") ? RobModuleAttributes.SysModule : 0) | (attributes.Contains("NOVIEW") ? RobModuleAttributes.NoView : 0);
        }

        private void CheckWriteAccess()
        {
            if (!m_connection.IsLoggedOn || !m_connection.HasGrant("UAS_RAPID_LOADPROGRAM"))
                throw new RobApiException(RobHResult.ERR_ACCESS_DENIED, "UAS_RAPID_LOADPROGRAM");
        }

        public Task<RobModuleAttributes> GetModuleAttributes(string task, string module) => m_connection.Call(() => Attributes(Find(task, module)));

        /// <summary>Module names of the BlockUrl's task that match the regex as a whole name, ignoring case.</summary>
        public Task<string[]> SearchSymbols(RobSymbolSearchProperties properties) => m_connection.Call(() =>
        {
            var regex = new Regex("^(?:" + properties.RegEx + ")$", RegexOptions.IgnoreCase);
            return ModuleNames(properties.BlockUrl.Split('/')[1]).Where(n => regex.IsMatch(n)).ToArray();
        });

        /// <summary>Text of the module at a url "RAPID/task/module"; a NOVIEW module cannot be read.</summary>
        public Task<string> GetModuleText(string url) => m_connection.Call(() =>
        {
            string[] parts = url.Split('/');
            string text = Find(parts[1], parts[2]);
            if (Attributes(text).HasFlag(RobModuleAttributes.NoView))
                throw new RobApiException(RobHResult.ERR_ACCESS_DENIED, url);
            return text;
        });

        public Task LoadModuleText(string task, string text, bool replace) => m_connection.Call(() =>
        {
            CheckWriteAccess();
            string name = ModuleName(text);
            if (ModuleNames(task).Contains(name, StringComparer.OrdinalIgnoreCase))
                throw new RobApiException(RobHResult.ERR_SPECIFIEDOBJ_ALREADY_EXISTS, name);
            m_tasks[task].Add(text);
            Changed?.Invoke(this, EventArgs.Empty);
            return true;
        });

        public Task DeleteModule(string task, string module) => m_connection.Call(() =>
        {
            CheckWriteAccess();
            m_tasks[task].Remove(Find(task, module));
            Changed?.Invoke(this, EventArgs.Empty);
            return true;
        });
    }

    public class RobMastership
    {
        public async Task ExecuteWithResourceAsync(RobMastershipResource resource, Func<Task> action) => await action();
    }

    public static class RobTaskExtensions
    {
        /// <summary>Waits for the task while pumping window messages.</summary>
        public static void PumpingWait(this Task task)
        {
            while (!task.IsCompleted)
            {
                Application.DoEvents();
                Thread.Sleep(1);
            }
            task.GetAwaiter().GetResult();
        }

        public static T PumpingResult<T>(this Task<T> task)
        {
            PumpingWait(task);
            return task.Result;
        }
    }

    public interface IRobInstallRpkProvider { }

    public static class RobInstall
    {
        public static IRobInstallRpkProvider RpkProvider { get; set; }

        public static string GetMediaPoolPath() => (string)ABB.Robotics.RobotStudio.Options.GetDefaultValue("SystemBuilder", "MediaPool");

        /// <summary>The last tool started, for tests.</summary>
        internal static Process Started { get; private set; }

        public static void RunSystemBuilder(string arguments)
        {
            Started = Process.Start(Path.Combine(AppConfiguration.Bin32Directory, "SystemBuilder.exe"), arguments);
        }
    }
}

namespace RobotStudio.Services.RobApi.Internal
{
    public static class RobApiDesktopInternalExtensions
    {
        public static NetworkCredential GetNetworkCredentials(this RobCredentials credentials) => new NetworkCredential(credentials.UserName, credentials.Password);
    }
}

namespace RobotStudio.Services.RobApi.Desktop
{
    public static class RobPlatformDesktopInit
    {
        public static void Initialize() { }
    }
}

namespace RobotStudio.Services.RobApi.Retained
{
    public static class RobLocalizedTexts
    {
        public static bool UseControllerLanguage { get; set; }
    }
}

namespace RobotStudio.Services.Rapid
{
    /// <summary>A RAPID url "RAPID/task[/module]".</summary>
    public class RapidUrl
    {
        private readonly string m_url;
        private RapidUrl(string url) { m_url = url; }
        public string TaskName => m_url.Split('/')[1];
        public string ModuleName => m_url.Split('/')[2];
        public static explicit operator RapidUrl(string url) => new RapidUrl(url);
        public static explicit operator string(RapidUrl url) => url.m_url;
    }
}

namespace RobotStudio.Services.Systems
{
    public class RobInstallRpkProvider : RobotStudio.Services.RobApi.IRobInstallRpkProvider { }
}

namespace RobotStudio.Services.Systems.Gandalf
{
    public static class RpkInstallDelete
    {
        private static string s_location = string.Empty;
        public static string GetCustomUnpackedPackageLocation() => s_location;
        public static void SetCustomUnpackedPackageLocation(string location) { s_location = location; }
        public static void ClearCustomUnpackedPackageLocation() { s_location = string.Empty; }
    }
}
