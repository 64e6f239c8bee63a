// The start: does the host program's part and no more. Makes the stand-in host window, starts
// the module and runs the window. "-internal" turns on the host's internal use.
using System;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Environment;
using ValleTia.GUISupport;
using ValleTia.OnlineManagement;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        AppConfiguration.InternalUse = args.Contains("-internal");
        var window = new HostWindow();
        OnlineManager.Initialize();
        Application.Run(window);
    }
}
