/*
 * Writes timestamped info, warning and error lines to a log file in the temp folder, and turns
 * exceptions into indented multi-line text that includes their inner exceptions. Each public
 * method adds a level tag and the local time in sortable form, then hands the line to LogToFile.
 * LogToFile resolves LogFilePath on every write. That path is cached in a static field but rebuilt
 * once the file is missing or past 100000 bytes, and an oversized file is deleted so writing
 * starts over under the same name. Failures while resolving the path or appending are swallowed.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace Talsatec
{
    static class ErrorHandlerCommon
    {
        /// <summary>
        /// Cached log path; recomputed whenever the file is missing or over the size limit, so a
        /// deleted or full log is rebuilt with the same name.
        /// </summary>
        private static string _logFilePath;

        private static string LogFilePath
        {
            get
            {
                // _logFilePath will be initialized if we've logged earlier (therefore the log path has been determined earlier on and hasn't been written to since).
                if ((_logFilePath == null) || !File.Exists(_logFilePath) || (new FileInfo(_logFilePath).Length > 100000))
                {
                    // The name comes from the running assembly. For example, Foo.exe gives
                    // Foo.log, which is prefixed to Talsatec.Foo.log; a name already starting with
                    // Talsatec., in any letter case, is left alone.
                    _logFilePath = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location) + ".log";
                    if (_logFilePath.Substring(0, "Talsatec.".Length).ToUpperInvariant() != "TALSATEC.")
                        _logFilePath = "Talsatec." + _logFilePath;

                    // Plain concatenation works because Path.GetTempPath returns the folder with a
                    // trailing separator.
                    _logFilePath = Path.GetTempPath() + _logFilePath;

                    try
                    {
                        // Only an oversized file is removed. A file that was merely missing is
                        // created again by the next append.
                        if (File.Exists(_logFilePath) && (new FileInfo(_logFilePath).Length > 100000))
                            File.Delete(_logFilePath);
                    }
                    catch
                    {
                        // Not a big deal if we can't zap the file.
                    }
                }
                return _logFilePath;
            }
        }

        public static void LogInfo(string message)
        {
            // The s format gives the local time as yyyy-MM-ddTHH:mm:ss with no zone, so lines sort
            // in write order.
            LogToFile(String.Format("{0:s}: [INF]: ", DateTime.Now) + message);
        }

        public static void LogWarning(string message)
        {
            LogToFile(String.Format("{0:s}: [WRN]: ", DateTime.Now) + message);
        }

        public static void LogWarning(Exception ex)
        {
            // Indentation starts at zero tabs for the outermost exception.
            LogWarning(ToFullDisplayString(ex, 0));
        }

        static void LogToFile(string Text)
        {
            try
            {
                // The file is opened, appended to and closed on each call, so no handle stays open
                // between writes. The LogFilePath getter runs inside this try, so its failures are
                // swallowed too.
                File.AppendAllText(LogFilePath, Text + Environment.NewLine, Encoding.Unicode);
            }
            catch (Exception)
            {
                // Not much we can do if there's a problem logging
            }
        }

        public enum ExceptionID
        {
            UI = 1000,
            Unhandled = 1001,
            Application = 1002
        }


        public static void LogError(Exception e)
        {
            // Formatting the exception happens outside LogToFile's try block.
            var errMessage = e.ToFullDisplayString(0);
            LogToFile(String.Format("{0:s}: [ERR]: {1}", DateTime.Now, errMessage));
        }

        #region Exception conversions
        /// <summary>
        /// Nested exceptions are indented one more tab per level; only the direct inner exception is
        /// walked here, and its own recursive call walks the deeper ones, so each level appears once.
        /// </summary>
        private static string ToFullDisplayString(this Exception ex, int tabs)
        {
            StringBuilder strBuilder = new StringBuilder();
            WriteExceptionDetail(ref strBuilder, ex, tabs);
            strBuilder.Append(Environment.NewLine); // NL to the stack trace
            var innerExceptions = ex.GetNestedExceptionList().Take(1);
            foreach (var innerEx in innerExceptions)
            {
                // For A with inner B with inner C, A's detail uses 0 tabs and B's uses 1, and C's
                // block, with 2 tabs, sits inside B's Start and End markers.
                strBuilder.AppendFormat("Inner Exception Start {0}", Environment.NewLine);
                strBuilder.Append(ToFullDisplayString(innerEx, tabs + 1));
                strBuilder.AppendFormat("Inner Exception End {0}{0}", Environment.NewLine);
            }
            return strBuilder.ToString();
        }

        private static IEnumerable<Exception> GetNestedExceptionList(this Exception exception)
        {
            // The loop steps to the inner exception before yielding, so the exception passed in is
            // never yielded. Because the iterator is lazy, Take(1) reads only one level.
            Exception currentException = exception;
            do
            {
                currentException = currentException.InnerException;
                if (currentException != null)
                {
                    yield return currentException;
                }
            }
            while (currentException != null);
        }

        /// <summary>
        /// Only the first line of each field gets the tab prefix; multi-line messages and stack
        /// traces keep their own line starts.
        /// </summary>
        private static void WriteExceptionDetail(ref StringBuilder builder, Exception ex, int tabs)
        {

            string tabsAsStr;
            if (tabs > 0) { tabsAsStr = new string('\t', tabs); }
            else { tabsAsStr = ""; }

            //http://msdn.microsoft.com/en-us/library/system.exception.aspx
            builder.AppendFormat(tabsAsStr + "Message: {0}", ex.Message, Environment.NewLine);
            builder.AppendFormat("{0}", Environment.NewLine);
            builder.AppendFormat(tabsAsStr + "Type: {0}{1}", ex.GetType(), Environment.NewLine);
            // A throwing Source or TargetSite getter only drops its own line; the rest of the
            // detail is still written.
            try
            {
                if (!string.IsNullOrEmpty(ex.Source))
                    builder.AppendFormat(tabsAsStr + "Source: {0}{1}", ex.Source, Environment.NewLine);
            }
            catch { }
            try
            {
                if ((ex.TargetSite != null) && !string.IsNullOrEmpty(ex.TargetSite.ToString()))
                    builder.AppendFormat(tabsAsStr + "TargetSite: {0}{1}", ex.TargetSite, Environment.NewLine);
            }
            catch { }
            // This is the thread doing the logging. An unnamed thread leaves the name blank.
            builder.AppendFormat(tabsAsStr + "Thread: {0} {1}{2}", System.Threading.Thread.CurrentThread.ManagedThreadId, System.Threading.Thread.CurrentThread.Name, Environment.NewLine);
            try
            {
                if (ex.Data.Count > 0)
                {
                    builder.AppendFormat(tabsAsStr + "Data: {0}", Environment.NewLine);
                    foreach (System.Collections.DictionaryEntry de in ex.Data)
                        builder.AppendFormat(tabsAsStr + "\t{0} : {1}{2}", de.Key, de.Value, Environment.NewLine);
                }
            }
            catch (Exception dataException)
            {
                // Entries written before the failure stay in the output. This note is not
                // indented.
                builder.AppendLine("(Failed to get Data: " + dataException.Message + ")");
            }
            // An exception that was never thrown has no stack trace, so the field is left empty.
            builder.AppendFormat(tabsAsStr + "StackTrace: {0}{1}", ex.StackTrace, Environment.NewLine);
        }



        #endregion
    }
}
