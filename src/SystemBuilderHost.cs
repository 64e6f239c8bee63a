/*
 * Serves the system builder by supplying controller credentials for a network-scan ID, logging
 * errors and reading and writing application options.
 */
using System;
using System.Linq;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Environment;
using RobotStudio.Services.RobApi;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Diagnostics;
using RobotStudio.Services.RobApi.Internal;
using ValleTia.GUISupport;

namespace ValleTia.OnlineManagement
{
    internal class SystemBuilderHost : SystemBuilder.ISystemBuilderHost
    {
        public void GetLoginInfo(uint netscanId,
            out string userName,
            out string password,
            out string alias,
            out string location,
            out int uid)
        {
            // These defaults are what the caller gets when no matching connection or credentials
            // exist.
            uid = -1;
            userName = password = alias = location = string.Empty;

            // Takes the first controller reference whose connection has the requested scan ID.
            var ctrlConn = ControllerManager.ControllerReferences.Select(cr => cr.RobControllerConnection)
                .FirstOrDefault(c => c.ControllerInfo.NetscanId == netscanId);
            if (ctrlConn == null || ctrlConn.Credentials == null)
                return;

            var credentials = ctrlConn.Credentials.GetNetworkCredentials();
            userName = credentials.UserName;
            password = credentials.Password;
            // The alias and location identify the local user and machine, not the controller.
            alias = Environment.UserName;
            location = Environment.MachineName;
            uid = (int)ctrlConn.Uid;
        }

        public void LogError(string message, string details)
        {
            // The details text is wrapped in an Exception so that it fits the exception log
            // message type.
            Logger.AddMessage(new ExceptionLogMessage(message, new Exception(details)));
        }

        public string GetOption(string section, string key)
        {
            // The `as` cast yields null when the stored option is missing or is not a string.
            return ABB.Robotics.RobotStudio.Options.GetValue(section, key) as string;
        }

        public void SetOption(string section, string key, string value)
        {
            ABB.Robotics.RobotStudio.Options.SetValue(section, key, value);
        }
    }

}
