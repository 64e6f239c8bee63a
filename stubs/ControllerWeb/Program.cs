// Stand-in of the robot controller's web service for the user-account reset:
// answers POST /users?action=reset sent with the host stand-in's default controller credentials.
using System;
using System.Net;
using RobotStudio.Services.RobApi;
using RobotStudio.Services.RobApi.Internal;

class Program
{
    static void Main(string[] args)
    {
        string address = args[0].Contains(":") ? args[0] : args[0] + ":80";
        NetworkCredential credential = RobApiDesktopInternalExtensions.GetNetworkCredentials(RobCredentials.Default);
        var listener = new HttpListener();
        listener.AuthenticationSchemes = AuthenticationSchemes.Basic;
        listener.Prefixes.Add("http://" + address + "/");
        listener.Start();
        Console.WriteLine("ControllerWeb listening on http://" + address + "/");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                var identity = (HttpListenerBasicIdentity)context.User.Identity;
                HttpListenerRequest request = context.Request;
                if (identity.Name != credential.UserName || identity.Password != credential.Password)
                {
                    context.Response.StatusCode = 401;
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"controller\"");
                }
                else if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/users" && request.Url.Query == "?action=reset")
                {
                    context.Response.StatusCode = 200;
                    context.Response.AppendCookie(new Cookie("session", Guid.NewGuid().ToString()));
                    Console.WriteLine("User accounts reset.");
                    Console.Out.Flush();
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
            catch (ObjectDisposedException)
            {
                // Mono has already answered this request itself (e.g. 411 for a POST without Content-Length).
            }
        }
    }
}
