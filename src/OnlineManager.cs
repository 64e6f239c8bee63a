/*
 * Wires the online-controller features into the host application at startup and shuts them down at
 * exit. Initialize runs once per process and does the wiring. It hooks environment, application
 * and controller-manager events, registers commands and option defaults, and adds a status-bar
 * indicator driven by the idle loop. Command handlers import and export controller lists, and
 * launch or refocus two external tools whose Process objects sit in static fields; each tool's
 * Exited handler clears its field. All state is static and shared, so every handler relies on
 * Initialize having run first.
 */
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Diagnostics;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Media;
using ABB.Robotics.RobotStudio.Stations;
using ValleTia.GUISupport;
using ValleTia.GUISupport.Clipboard;
using ValleTia.OnlineManagement.Clipboard;
using ValleTia.Transfer;
using Microsoft.Licensing;
using RobotStudio.API.Internal;
using RobotStudio.Rapid;
using RobotStudio.Services.RobApi;
using RobotStudio.Services.RobApi.Desktop;
using RobotStudio.Services.RobApi.Retained;
using RobotStudio.Services.Systems;
using RobotStudio.UI.Controller.Configuration;
using RobotStudio.UI.Rapid;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Windows.Forms;
using SystemBuilder;
using Cursor = System.Windows.Forms.Cursor;

namespace ValleTia.OnlineManagement
{
  public class OnlineManager
  {
    /// <summary>
    /// Guard that makes Initialize a one-time call.
    /// </summary>
    private static bool m_initialized;
    /// <summary>
    /// Created in Initialize and disposed in Application_ApplicationExit; stays null if Initialize
    /// never got that far.
    /// </summary>
    private static AutoLogoff m_autoLogoff;
    /// <summary>
    /// Launched tool processes; kept so a repeated command can refocus the running window instead
    /// of starting another copy, and set to null by their Exited handlers or at exit.
    /// </summary>
    private static Process _systemBuilderProcess;
    private static Process _gandalfProcess;
    /// <summary>
    /// Named-pipe host opened on the first System Builder launch and kept for every later launch.
    /// </summary>
    private static ServiceHost _systemBuilderHost;
    /// <summary>
    /// Eight-hex-digit pipe path segment, also handed to the child process on its command line.
    /// </summary>
    private static string _systemBuilderHostAddress;

    public static void Initialize()
    {
      if (m_initialized)
        return;
      // Set before any other work, so if a later step throws, later calls still return early
      // instead of subscribing the event handlers twice.
      m_initialized = true;
      RobPlatformDesktopInit.Initialize();
      // Shows a wait cursor during setup; the previous cursor is restored at the end.
      Cursor current = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;
      UIEnvironment.Exited += new EventHandler(UIEnvironment_Exited);
      Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
      ControllerManager.ControllerAdded += new ControllerReferenceChangedEventHandler(ControllerManager_ControllerAdded);
      ControllerManager.ControllerRemoved += new ControllerReferenceChangedEventHandler(ControllerManager_ControllerRemoved);
      EditCommands.Register();
      ControllerObjectHandler.Register();
      RobotStudio.UI.Controller.Setup.Initialize();
      InitializeCommands();
      // InitializeFull is a separate NoInlining method, so its body and the types it references
      // are only compiled when the Full level actually calls it.
      if (AppConfiguration.FeatureLevel == FeatureLevel.Full)
        InitializeFull();
      InitOptions();
      // InitOptions has already registered the AutomaticTimeout defaults by this point.
      m_autoLogoff = new AutoLogoff();
      m_autoLogoff.Init();
      ControllerManager.DataRecorder.Sources.Add(new DataRecorderOnlineControllerSource("RobotStudio.OnlineControllerSource"));
      RobInstall.RpkProvider = new RobInstallRpkProvider();
      SetupCommunicationFeedbackStatusbar();
      // The cast requires the stored option value to be a bool.
      RobLocalizedTexts.UseControllerLanguage = (bool) Options.GetValue("RobotStudio", "Controller.UseControllerLanguage");
      Cursor.Current = current;
    }

    /// <summary>
    /// Builds a busy-indicator pane, visible only on the Controller and RAPID tabs, and shows or
    /// hides it from the idle loop.
    /// </summary>
    private static void SetupCommunicationFeedbackStatusbar()
    {
      PictureBox pb = new PictureBox();
      pb.BorderStyle = BorderStyle.None;
      pb.BackColor = System.Drawing.Color.Transparent;
      pb.Image = Images.WorkingGray;
      pb.Size = pb.Image.Size;
      StatusBarPane workingPane = new StatusBarPane(pb);
      workingPane.BackColor = System.Drawing.Color.Transparent;
      workingPane.Width = pb.Width + 4;
      workingPane.DefaultTabVisibility = false;
      workingPane.SetTabVisibility("Controller", true);
      workingPane.SetTabVisibility("RAPID", true);
      // Captured by the idle lambda; records whether the pane is currently in the status bar, so
      // Panes is only changed when the state flips.
      bool paneVisible = false;
      UIEnvironment.Idle += (s, e) =>
      {
        // Sums pending commands over real controllers on low-bandwidth connections only; e.g. two
        // such controllers with 0 and 3 pending give 3 > 0, so the pane is shown, while virtual
        // controllers never count.
        bool shouldShow = ControllerManager.ControllerReferences.Select(c => c.RobControllerConnection).Where(r => r.ControllerInfo.Type == RobCtrlType.RealController).Where(r => r.LowBandwidthConnection).Sum(r => r.ExecutingCommandCount) > 0;
        if (shouldShow == paneVisible)
          return;
        paneVisible = shouldShow;
        if (paneVisible)
          UIEnvironment.StatusBar.Panes.Insert(0, workingPane);
        else
          UIEnvironment.StatusBar.Panes.Remove(workingPane);
      };
    }

    private static void ControllerManager_ControllerAdded(object sender, ControllerReferenceChangedEventArgs e)
    {
      // Station controllers are skipped; for others a low-bandwidth connection is logged as a
      // warning.
      if (e.Controller.IsStationController)
        return;
      if (e.Controller.RobControllerConnection.LowBandwidthConnection)
        Logger.AddMessage(new LogMessage(e.Controller.ToString() + ": " + Resources.LowBandwidthModeSelected, LogMessageSeverity.Warning));
    }

    private static void ControllerManager_ControllerRemoved(object sender, ControllerReferenceChangedEventArgs e)
    {
      if (e.Controller.IsStationController)
        return;
      // Clears the whole selection, not only objects belonging to the removed controller.
      ABB.Robotics.RobotStudio.Selection.SelectedObjects.Clear();
    }

    private static void UIEnvironment_Exited(object sender, EventArgs e)
    {
      ExitedEventArgs exitedEventArgs = e as ExitedEventArgs;
      // ToArray takes a snapshot because Remove changes the collection during the loop; each
      // removal's exit task is handed to the exit args, and a failure for one controller is logged
      // without stopping the rest.
      foreach (ControllerObjectReference controllerObjectReference in ControllerManagerInternal.OnlineControllerReferences.ToArray())
      {
        try
        {
          exitedEventArgs.AddExitTask(ControllerManager.ControllerReferences.Remove(controllerObjectReference));
        }
        catch (Exception ex)
        {
          ApplicationLogger.LogException(ex, false);
        }
      }
      try
      {
        if (_systemBuilderProcess != null)
        {
          // CloseMainWindow only asks the tool's main window to close.
          _systemBuilderProcess.CloseMainWindow();
          _systemBuilderProcess.Dispose();
          _systemBuilderProcess = null;
        }
        if (_gandalfProcess == null)
          return;
        // Errors from the installation manager are swallowed so its field is still cleared
        // afterwards.
        try
        {
          _gandalfProcess.CloseMainWindow();
          _gandalfProcess.Dispose();
        }
        catch
        {
        }
        _gandalfProcess = null;
      }
      catch (Exception ex)
      {
        ApplicationLogger.LogException(ex);
      }
    }

    private static void Application_ApplicationExit(object sender, EventArgs e)
    {
      // Null when the application exits before Initialize created the object.
      if (m_autoLogoff == null)
        return;
      m_autoLogoff.Dispose();
    }

    private static void InitializeCommands()
    {
      Setup.Initialize();
      CommandBarButton.FromID("ToolsSystemBuilder").ExecuteCommand += new ExecuteCommandEventHandler(ToolsSystemBuilder_ExecuteCommand);
      CommandBarButton.FromID("ToolsImportAdditionalOptions").ExecuteCommand += new ExecuteCommandEventHandler(ToolsImportAdditionalOptions_ExecuteCommand);
      CommandBarButton.FromID("OnlineImportControllers").ExecuteCommand += new ExecuteCommandEventHandler(OnlineImportControllers_ExecuteCommand);
      CommandBarButton.FromID("OnlineExportControllers").UpdateCommandUI += new UpdateCommandUIEventHandler(OnlineExportControllers_UpdateCommandUI);
      CommandBarButton.FromID("OnlineExportControllers").ExecuteCommand += new ExecuteCommandEventHandler(OnlineExportControllers_ExecuteCommand);
      CommandBarButton.FromID("ToolsInstallationManager").ExecuteCommand += new ExecuteCommandEventHandler(ToolsInstallationManager_ExecuteCommand);
      new UASReset().Register("UASReset");
      // At Minimal level the monitor commands are not registered; they get a disabled reason
      // instead.
      if (AppConfiguration.FeatureLevel != FeatureLevel.Minimal)
      {
        InitializeOnlineMonitor();
      }
      else
      {
        CommandBarButton.FromID("OnlineMonitor").TrackCommandBarControl += (s, e) => e.DisabledReason = Resources.NotSupportedMinimal;
        CommandBarButton.FromID("CollisionAvoidanceHandCfg").TrackCommandBarControl += (s, e) => e.DisabledReason = Resources.NotSupportedMinimal;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void InitializeOnlineMonitor()
    {
      new OnlineMonitor.OnlineMonitorCmd().Register("OnlineMonitor");
      new OnlineMonitor.CollisionAvoidanceHandCfg().Register("CollisionAvoidanceHandCfg");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void InitializeFull()
    {
      try
      {
        Setup.InitializeFull();
        TransferCommands.Initialize();
      }
      catch (NotLicensedException)
      {
      }
      catch (Exception ex)
      {
        ApplicationLogger.LogException(ex.Message, ex);
      }
    }

    /// <summary>
    /// Refocuses a running Installation Manager that has a main window; reading MainWindowHandle of
    /// an exited process throws, which is swallowed so a new instance starts instead.
    /// </summary>
    private static void ToolsInstallationManager_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
    {
      try
      {
        if (_gandalfProcess != null && _gandalfProcess.MainWindowHandle != IntPtr.Zero)
        {
          Win32.SetForegroundWindow(_gandalfProcess.MainWindowHandle);
          return;
        }
      }
      catch
      {
      }
      _gandalfProcess = Process.Start(Path.Combine(AppConfiguration.Bin32Directory, "InstallationManager.exe"));
      // Exited only fires when EnableRaisingEvents is true; the handler clears the field so the
      // next command starts a fresh process.
      _gandalfProcess.EnableRaisingEvents = true;
      _gandalfProcess.Exited += (ss, ee) => _gandalfProcess = null;
    }

    private static void ToolsImportAdditionalOptions_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
    {
      // Runs System Builder in its import-options mode.
      RobInstall.RunSystemBuilder("-ui importOptions");
    }

    private static void ToolsSystemBuilder_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
    {
      try
      {
        if (_systemBuilderProcess != null && _systemBuilderProcess.MainWindowHandle != IntPtr.Zero)
        {
          Win32.SetForegroundWindow(_systemBuilderProcess.MainWindowHandle);
          return;
        }
      }
      catch
      {
      }
      // The host is created only once; later launches reuse the same address.
      if (_systemBuilderHost == null)
      {
        // Format "N" yields 32 hex digits without hyphens; only the first 8 are used.
        _systemBuilderHostAddress = Guid.NewGuid().ToString("N").Substring(0, 8);
        _systemBuilderHost = new ServiceHost(typeof (SystemBuilderHost), new[] { new Uri("net.pipe://localhost/" + _systemBuilderHostAddress) });
        _systemBuilderHost.AddServiceEndpoint(typeof (ISystemBuilderHost), new NetNamedPipeBinding()
        {
          ReceiveTimeout = TimeSpan.FromHours(24.0)
        }, "SystemBuilderHost");
        _systemBuilderHost.Open();
      }
      // The child gets only the address segment, not the full URI.
      string arguments = "-virtualKey -hostAddress " + _systemBuilderHostAddress;
      if (AppConfiguration.InternalUse)
        arguments += " -testRack ";
      _systemBuilderProcess = Process.Start(Path.Combine(AppConfiguration.Bin32Directory, "SystemBuilder.exe"), arguments);
      _systemBuilderProcess.EnableRaisingEvents = true;
      _systemBuilderProcess.Exited += (ss, ee) => _systemBuilderProcess = null;
    }

    private static void OnlineExportControllers_UpdateCommandUI(
      object sender,
      UpdateCommandUIEventArgs e)
    {
      // Export is enabled only when at least one non-station controller exists.
      e.Enabled = ControllerManager.ControllerReferences.Any(c => !c.IsStationController);
    }

    /// <summary>
    /// Being async void, this handler catches its own exceptions, since none can reach the caller.
    /// </summary>
    private static async void OnlineImportControllers_ExecuteCommand(
      object sender,
      ExecuteCommandEventArgs e)
    {
      try
      {
        ShellOpenFileDialog ofd = new ShellOpenFileDialog();
        ofd.DefaultExt = ".rsctrl";
        ofd.SetFilter(Resources.ControllerListsFilter);
        ofd.AddPlaces(new[]
        {
          AppConfiguration.UserProjectDirectory
        });
        ofd.Title = Resources.ImportControllerList;
        if (ofd.ShowDialog(UIEnvironment.MainWindow) != DialogResult.OK)
          return;
        UIEnvironment.ActiveRibbonTab = UIEnvironment.RibbonTabs["Controller"];
        // Checked before the import, so the list file name is only recorded when the import filled
        // an empty controller list, not when it added to existing ones.
        bool wasEmpty = !ControllerManager.ControllerReferences.Any(c => !c.IsStationController);
        if (await ControllerListSupport.ImportFromXml(ofd.FileName))
        {
          if (wasEmpty)
            ControllerManagerInternal.ControllerListFileName = ofd.FileName;
        }
        else
          Logger.AddMessage(new LogMessage(Resources.LoadControllerListFailed, LogMessageSeverity.Warning));
      }
      catch (Exception ex)
      {
        ApplicationLogger.LogException(ex);
      }
    }

    private static void OnlineExportControllers_ExecuteCommand(
      object sender,
      ExecuteCommandEventArgs e)
    {
      // Writes the current controller list to the chosen file; cancelling the dialog does nothing.
      ShellSaveFileDialog shellSaveFileDialog = new ShellSaveFileDialog();
      shellSaveFileDialog.DefaultExt = ".rsctrl";
      shellSaveFileDialog.SetFilter(Resources.ControllerListsFilter);
      shellSaveFileDialog.Title = Resources.ExportControllerList;
      if (shellSaveFileDialog.ShowDialog(UIEnvironment.MainWindow) != DialogResult.OK)
        return;
      ControllerListSupport.ExportToXml(shellSaveFileDialog.FileName);
    }

    private static void InitOptions()
    {
      // Only defaults are set here; values the user has already stored take precedence.
      Options.SetDefaultValue("RobotStudioOnline", "AutomaticTimeout.Enabled", false);
      Options.SetDefaultValue("RobotStudioOnline", "AutomaticTimeout.Time", 15);
      Options.SetDefaultValue("RobotStudioOnline", "Terminal.WinFontSize", 10);
      Options.SetDefaultValue("RobotStudioOnline", "Terminal.WinBufferSize", 300);
      Options.SetDefaultValue("RobotStudioOnline", "Terminal.WinCmdItems", 10);
      Options.SetDefaultValue("RobotStudioOnline", "OnlineMonitor.UpdateRate", 1.0);
      // Angle limits are stored in radians, e.g. 5 degrees becomes about 0.0873.
      Options.SetDefaultValue("RobotStudioOnline", "OnlineMonitor.WarningLimitRevolute", Globals.DegToRad(5.0));
      Options.SetDefaultValue("RobotStudioOnline", "OnlineMonitor.ErrorLimitRevoltue", Globals.DegToRad(1.0));
      Options.SetDefaultValue("RobotStudioOnline", "OnlineMonitor.WarningLimitPrismatic", 0.05);
      Options.SetDefaultValue("RobotStudioOnline", "OnlineMonitor.ErrorLimitPrismatic", 0.01);
      Options.SetDefaultValue("RobotStudioOnline", "OnlineMonitor.WarningSingularityAxisFive", Globals.DegToRad(5.0));
      UIEnvironment.ApplicationMenu.OptionsPages.Add(typeof (PageAuthentication));
      UIEnvironment.ApplicationMenu.OptionsPages.Add(typeof (DirectoriesPage));
      // The terminal page is for internal use only; the Online Monitor page is skipped at Minimal
      // level, matching the commands disabled there.
      if (AppConfiguration.InternalUse)
        UIEnvironment.ApplicationMenu.OptionsPages.Add(typeof (PageTerminal));
      if (AppConfiguration.FeatureLevel == FeatureLevel.Minimal)
        return;
      UIEnvironment.ApplicationMenu.OptionsPages.Add(typeof (PageOnlineMonitor));
    }

    public static void OpenTextFileFromTemplate(FileTemplate template)
    {
      // .mod and .sys open in the RAPID editor and .cfg in the configuration text editor; other
      // extensions are ignored, and the comparison is case-sensitive, so ".MOD" does nothing.
      if (template.Type.Extension != ".mod" && template.Type.Extension != ".sys")
      {
        if (template.Type.Extension != ".cfg")
          return;
        CfgTextEditorPresenter.OpenFromTemplate(template);
      }
      else
        RapidEditorPresenter.OpenFromTemplate(template);
    }

    public static System.Windows.Forms.Control GetRapidDocumentInfoControl()
    {
      // Always returns a control; it is only initialized when the active document window is a text
      // editor.
      RapidDocInfoControl rapidDocInfoControl = new RapidDocInfoControl();
      if (ABB.Robotics.RobotStudio.Environment.DocumentWindow.ActiveDocumentWindow is TextEditorWindow activeDocumentWindow)
        rapidDocInfoControl.Initialize(activeDocumentWindow);
      return rapidDocInfoControl;
    }
  }
}
