/*
 * Runs MailMigrationWCFService in a console process: it loads log4net settings, opens a
 * ServiceHost, waits on console input, then closes the host. Errors from opening, waiting or
 * closing are logged through the shared ExceptionLogger and not rethrown. The host is disposed
 * afterwards unless it has faulted.
 */
using Logger;
using MailMigrationWCFServiceLib;
using System;
using System.ServiceModel;
using log4net;

namespace MailMigrationWCFServiceHost
{
    class Program
    {
        /// <summary>
        /// Created once by the static constructor, before Main first uses it.
        /// </summary>
        private static ExceptionLogger m_ExceptionLogger;

        static Program()
        {
            m_ExceptionLogger = new ExceptionLogger("MailMigrationWCFServiceHost-Program");
        }

        static void Main(string[] args)
        {
            // Loads log4net settings from the application config before the first log call.
            log4net.Config.XmlConfigurator.Configure();
            try
            {
                ServiceHost serviceHost = null;
                try
                {
                    try
                    {
                        Console.WriteLine("Initializing");
                        m_ExceptionLogger.LogError("MailMigrationWCFServiceHost-Program", "Main", "Service Initializing");

                        // No endpoints are added in code, so WCF takes them from the service's
                        // configuration.
                        serviceHost = new ServiceHost(typeof(MailMigrationWCFService));
                        serviceHost.Open();
                        Console.WriteLine("Hosted");

                        m_ExceptionLogger.LogError("MailMigrationWCFServiceHost-Program", "Main", "Hosted");

                        // The service stays open until any key is pressed, or, when started by
                        // WCFSeviceManager (input redirected), until that input is closed.
                        if (Console.IsInputRedirected) Console.ReadLine(); else Console.ReadKey();
                        serviceHost.Close();
                        Console.WriteLine("Closed");

                        m_ExceptionLogger.LogError("MailMigrationWCFServiceHost-Program", "Main", "Service Closed"); 
                    }
                    catch (Exception e)
                    {
                        m_ExceptionLogger.LogError("MailMigrationWCFServiceHost-Program", "Main", e);
                    }
                }
                finally
                {
                    // Dispose calls Close, which throws on a faulted host, so skipping it keeps
                    // that exception out of the finally block.
                    if (serviceHost != null && serviceHost.State != CommunicationState.Faulted)
                    {
                        ((IDisposable)serviceHost).Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                m_ExceptionLogger.LogError("MailMigrationWCFServiceHost-Program", "Main", ex);
            }
            finally
            {
                // Holds the console open after shutdown or failure. With redirected input it
                // returns once that input ends.
                Console.ReadLine();
            }

        }
    }
}
