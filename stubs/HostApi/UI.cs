// Stand-in of the host program's API: its other modules' set-up calls, editors, licensing,
// transfer commands and the SystemBuilder service contract.
using System.ServiceModel;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Environment;
using RobotStudio.Services.RobApi;

namespace RobotStudio.UI.Controller
{
    public static class Setup
    {
        public static void Initialize() { }
    }

    public static class ControllerCommandHelper
    {
        /// <summary>True while connected and logged on and, where a grant is named, the user holds it.</summary>
        public static bool CheckCtrlAvailability(RobControllerConnection connection, string grant, bool requireWriteAccess,
            bool requireConnection, bool requireLogon, out string disabledReason, bool requireMastership, bool requireIdle)
        {
            bool available = connection.IsConnected && connection.IsLoggedOn && (grant == null || connection.HasGrant(grant));
            disabledReason = available ? null : grant ?? "Not connected";
            return available;
        }
    }
}

namespace RobotStudio.UI.Rapid
{
    public static class Setup
    {
        internal static bool InitializedFull { get; private set; }
        public static void Initialize() { }
        public static void InitializeFull() { InitializedFull = true; }
    }

    public static class RapidEditorPresenter
    {
        public static void OpenFromTemplate(FileTemplate template) { DocumentWindow.ActiveDocumentWindow = new global::RobotStudio.Rapid.TextEditorWindow("RAPID", template); }
    }

    public class RapidDocInfoControl : UserControl
    {
        internal global::RobotStudio.Rapid.TextEditorWindow Window { get; private set; }
        public void Initialize(global::RobotStudio.Rapid.TextEditorWindow window) { Window = window; }
    }
}

namespace RobotStudio.UI.Controller.Configuration
{
    public static class CfgTextEditorPresenter
    {
        public static void OpenFromTemplate(FileTemplate template) { DocumentWindow.ActiveDocumentWindow = new global::RobotStudio.Rapid.TextEditorWindow("Configuration", template); }
    }
}

namespace RobotStudio.Rapid
{
    /// <summary>A text editor window; the stand-in records which editor opened which template.</summary>
    public class TextEditorWindow : DocumentWindow
    {
        internal TextEditorWindow(string editor, FileTemplate template)
        {
            Editor = editor;
            Template = template;
        }
        internal string Editor { get; }
        internal FileTemplate Template { get; }
    }
}

namespace Microsoft.Licensing
{
    public class NotLicensedException : System.Exception
    {
        public NotLicensedException(string feature) : base(feature + " is not licensed.") { }
    }

    /// <summary>The stand-in licence refuses every check.</summary>
    public static class Licenses
    {
        public static bool IsLicensed(string feature) => false;
    }
}

namespace ValleTia.Transfer
{
    public static class TransferCommands
    {
        public static void Initialize()
        {
            if (!Microsoft.Licensing.Licenses.IsLicensed("Transfer"))
                throw new Microsoft.Licensing.NotLicensedException("Transfer");
        }
    }
}

namespace SystemBuilder
{
    [ServiceContract]
    public interface ISystemBuilderHost
    {
        [OperationContract]
        void GetLoginInfo(uint netscanId, out string userName, out string password, out string alias, out string location, out int uid);

        [OperationContract]
        void LogError(string message, string details);

        [OperationContract]
        string GetOption(string section, string key);

        [OperationContract]
        void SetOption(string section, string key, string value);
    }
}
