/*
 * Routes UI-thread exceptions and AppDomain-wide unhandled exceptions into
 * ErrorHandlerCommon.LogError. Each Initialize call adds another subscription to both events, so
 * calling it twice logs every exception twice.
 */
using System;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;

namespace Talsatec
{
    [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
    public static class ErrorHandlerWinForms
    {
        public static void Initialize()
        {
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledExceptionWinForms);
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            try
            {
                ErrorHandlerCommon.LogError(e.Exception);
            }
            catch (Exception)
            {
                // Not much we can do if there's a problem logging
            }
        }

        private static void CurrentDomain_UnhandledExceptionWinForms(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // An ExceptionObject that is not an Exception fails this cast inside the try and
                // is dropped without being logged.
                ErrorHandlerCommon.LogError((Exception)e.ExceptionObject);
            }
            catch (Exception)
            {
                // Not much we can do if there's a problem logging
            }

            // When the runtime is already terminating it ends the process itself; otherwise
            // Application.Exit closes the forms and stops the message loops.
            if (!e.IsTerminating)
            {
                try
                {
                    Application.Exit();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
