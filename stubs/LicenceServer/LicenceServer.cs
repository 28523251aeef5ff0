// Stand-in for the licence (CRM) server that the licence client (PrinoVex.Web.CustomerManagement.Client) talks to. A small local HTTP service on
// this machine that knows the client's routes and refuses every request: app sign-in gets 401, every
// licence route 403, anything else 404; only GET / answers (200), for the program's internet check.
// It listens on the loopback address. Start: mono LicenceServer.exe [port] (default 8731); point the
// program at it with the appSettings keys CRMBaseUrl = http://127.0.0.1:<port>/api/ and
// InternetCheckUrl = http://127.0.0.1:<port>/.
using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace LicenceServer
{
    public class LicenceServer
    {
        private static readonly Regex[] m_arrRoutes =
        {
            new Regex("^POST api/licenseactivation/(validatekey|activate|remainingquota)$"),
            new Regex("^(GET|PUT) api/licenseactivation/[0-9]+/summary$"),
            new Regex("^GET api/orders/[0-9]+/orderdetails/[0-9]+/quota$"),
            new Regex("^PATCH api/orders/[0-9]+/orderdetails/[0-9]+$"),
        };
        private readonly HttpListener m_objListener = new HttpListener();

        public LicenceServer(int p_iPort)
        {
            m_objListener.Prefixes.Add("http://" + IPAddress.Loopback + ":" + p_iPort + "/");
        }

        public void Start()
        {
            m_objListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_objListener.Close();
        }

        private void Serve()
        {
            while (m_objListener.IsListening)
            {
                HttpListenerContext objContext;
                try { objContext = m_objListener.GetContext(); }
                catch (Exception) { return; }
                string strRequest = objContext.Request.HttpMethod + " " + objContext.Request.Url.AbsolutePath.Trim('/');
                int iStatus = 404;
                string strMessage = "Unknown route.";
                if (strRequest == "GET ")
                {
                    // The program's internet-connection check (appSettings InternetCheckUrl).
                    iStatus = 200;
                    strMessage = "Licence server stand-in.";
                }
                else if (strRequest == "POST api/auth/apptoken")
                {
                    iStatus = 401;
                    strMessage = "Application token refused.";
                }
                else if (Array.Exists(m_arrRoutes, r => r.IsMatch(strRequest)))
                {
                    iStatus = 403;
                    strMessage = "Licence refused.";
                }
                byte[] arrBody = Encoding.UTF8.GetBytes("{\"Message\":\"" + strMessage + "\"}");
                try
                {
                    objContext.Response.StatusCode = iStatus;
                    objContext.Response.ContentType = "application/json";
                    objContext.Response.OutputStream.Write(arrBody, 0, arrBody.Length);
                    objContext.Response.Close();
                }
                catch (Exception)
                {
                    // The listener already answered a malformed request itself (e.g. 411).
                }
            }
        }

        public static void Main(string[] args)
        {
            int iPort = args.Length > 0 ? int.Parse(args[0]) : 8731;
            LicenceServer objServer = new LicenceServer(iPort);
            objServer.Start();
            Console.WriteLine("Licence server stand-in on http://" + IPAddress.Loopback + ":" + iPort + "/api/ (refuses every request). Ctrl+C ends it.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
