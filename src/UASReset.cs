/*
 * Offers a command that resets the controller's user authorization settings over HTTP. It appears
 * only when a local network address shares the controller's subnet prefix. UI updates rescan the
 * network interfaces at most every three seconds and cache the result in a flag. Execution asks
 * for confirmation, then posts a reset request with the default credentials and logs the outcome.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Diagnostics;
using ABB.Robotics.RobotStudio.Environment;
using RobotStudio.Services.RobApi;
using RobotStudio.Services.RobApi.Internal;
using System.Net.Http;
using System.Net;
using ValleTia.GUISupport;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace ValleTia.OnlineManagement
{
    public class UASReset : CommandHandlerBaseAsync
    {
        /// <summary>
        /// The controller's address, optionally with ":port"; the environment variable
        /// UAS_RESET_HOST replaces the service port's fixed address.
        /// </summary>
        private static string hostAddress => Environment.GetEnvironmentVariable("UAS_RESET_HOST") ?? "192.168.126.1";
        private static string hostIP => hostAddress.Split(':')[0];
        private static string hostRange => hostIP.Substring(0, hostIP.LastIndexOf('.') + 1);
        private int _tick;
        /// <summary>
        /// Enabled if a local IP address in the UAS range is found.
        /// </summary>
        private bool _btnVisibleAndEnable;
        /// <summary>
        /// This container is static, so cookies from one reset request carry over to later ones.
        /// </summary>
        static private CookieContainer _cookies = new CookieContainer();
        public override void OnUpdateUi(string id, UpdateCommandUIEventArgs args)
        {
            // The cached flag is applied first, so throttled calls still show the last known
            // state.
            args.Visible = args.Enabled = _btnVisibleAndEnable;

            var tick = Environment.TickCount;
            // With _tick at 10000, a call at 11500 returns early and a call at 13000 rescans. When
            // the tick counter wraps and tick drops below _tick, the second test forces a rescan.
            if ((tick < _tick + 3000) && (tick >= _tick))
                return;
            _tick = tick;


            // exclude the controller's own address
            try
            {
                string[] ips = NetworkInterface.GetAllNetworkInterfaces()
                    .SelectMany(a => a.GetIPProperties().UnicastAddresses)
                    .Select(i => i.Address.ToString()).ToArray();

                _btnVisibleAndEnable = ips.FirstOrDefault(i => i.StartsWith(hostRange) && i != hostIP) != null;
            }
            catch (System.Net.NetworkInformation.NetworkInformationException)
            {
                // A failed interface query hides the command until the next rescan.
                _btnVisibleAndEnable = false;
            }
            args.Visible = args.Enabled = _btnVisibleAndEnable;
        }

        public override async Task OnExecuteAsync(string id)
        {
            // Nothing is sent unless the user answers Yes.
            if (DialogResult.Yes != Messages.MessageBoxWarningYesNo(Resources.UASResetQuestion))
                return;

            HttpResponseMessage response = null;
            try
            {
                NetworkCredential credentials = RobApiDesktopInternalExtensions.GetNetworkCredentials(RobCredentials.Default);
                var handler = new HttpClientHandler()
                {
                    Credentials = credentials,
                    CookieContainer = _cookies
                };

                using (var client = new HttpClient(handler))
                {
                    // The POST body is empty; the reset is requested by the query string alone.
                    var c = new StringContent("", Encoding.UTF8, "application/x-www-form-urlencoded");

                    response = await client.PostAsync(new Uri($"http://{hostAddress}/users?action=reset"), c);
                }
            }
            catch (Exception ex)
            {
                // A thrown exception leaves response null, which is then reported as a failure
                // below.
                ApplicationLogger.LogException(ex, false);
            }

            // Both a missing response and a non-success HTTP status lead to the failure message.
            if ((response != null) && response.IsSuccessStatusCode)
            {
                Logger.AddMessage(new LogMessage(Resources.UASResetSucceeded, LogMessageSeverity.Information));
            }
            else
            {
                Logger.AddMessage(new LogMessage(Resources.UASResetFailed, LogMessageSeverity.Error));
            }
        }
    }
}
