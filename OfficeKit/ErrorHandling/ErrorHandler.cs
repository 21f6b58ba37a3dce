using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit.ErrorHandling
{
    /// <summary>
    /// Error reporting of the framework: the error dialog (shown by the host, also for errors of plug-in
    /// domains), the log files and the exceptions that steer the framework (shutdown, abort, retry).
    /// </summary>
    public static class ErrorHandler
    {
        #region Results and exceptions

        /// <summary>
        /// The user's answer to an error. Answers of the same meaning share one value: go on with the
        /// operation, or give it up.
        /// </summary>
        public enum ErrorHandlingResults
        {
            Abort = 0,
            Error = Abort,
            ThrowException = Abort,
            SkipThis = Abort,
            ContinueOperation = 1,
            Continue = ContinueOperation,
            TryAgain = ContinueOperation,
        }

        /// <summary>
        /// Kinds of log entries; the value is the number of days such a log file is kept.
        /// </summary>
        public enum LogMessageType
        {
            Info = 3,
            Warning = 7,
            Fail = 30,
        }

        /// <summary>Ends the framework; with ShowMessage the user is told why.</summary>
        [Serializable]
        public sealed class ForceShutDownException : Exception
        {
            private readonly bool _ShowMessage;

            public ForceShutDownException(string Message)
                : this(Message, false)
            {
            }

            public ForceShutDownException(string Message, bool ShowMessage)
                : base(Message)
            {
                _ShowMessage = ShowMessage;
            }

            public ForceShutDownException(string Message, Exception InnerException)
                : base(Message, InnerException)
            {
            }

            private ForceShutDownException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
                _ShowMessage = info.GetBoolean("ShowMessage");
            }

            public override void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                base.GetObjectData(info, context);
                info.AddValue("ShowMessage", _ShowMessage);
            }

            public bool ShowMessage
            {
                get { return _ShowMessage; }
            }
        }

        /// <summary>A plug-in cannot go on; the inner exception tells why.</summary>
        [Serializable]
        public sealed class FatalPluginErrorException : Exception
        {
            public FatalPluginErrorException(Exception InnerException)
                : base(InnerException == null ? "Schwerer Plugin-Fehler" : InnerException.Message, InnerException)
            {
            }

            private FatalPluginErrorException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }
        }

        /// <summary>A plug-in domain cannot go on; the inner exception tells why.</summary>
        [Serializable]
        public sealed class FatalAppDomainErrorException : Exception
        {
            public FatalAppDomainErrorException(Exception InnerException)
                : base(InnerException == null ? "Schwerer Fehler der Plugin-Domäne" : InnerException.Message, InnerException)
            {
            }

            private FatalAppDomainErrorException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }
        }

        /// <summary>The user chose to abort in an error dialog.</summary>
        [Serializable]
        public sealed class AbortException : Exception
        {
            public AbortException()
                : base("Abbruch")
            {
            }

            public AbortException(string Message)
                : base(Message)
            {
            }

            private AbortException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }
        }

        /// <summary>The user chose to go on in an error dialog.</summary>
        [Serializable]
        public sealed class TryToHandleException : Exception
        {
            public TryToHandleException()
                : base("Fortsetzen")
            {
            }

            private TryToHandleException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }
        }

        #endregion

        #region Software info and handlers

        private static string ProductName = "OfficeKit";
        private static string ProductVersion = string.Empty;
        private static double FrameworkVersion;
        private static double DataBaseVersion;

        /// <summary>Folder of the log files; the temporary folder until it is set.</summary>
        public static string LoggingPath { get; set; }

        public static DateTime LastScreenshot { get; set; }

        /// <summary>Repairs a damaged .NET configuration file; true when it was handled.</summary>
        public static Predicate<ConfigurationException> ConfigErrorCallback { get; set; }

        /// <summary>
        /// The host's handler for requests of its own domain (error dialog and plug-ins).
        /// </summary>
        public static event RequestPluginHandler CallToLocalErrorHandler;

        internal static RequestPluginHandler LocalRequestHandler
        {
            get { return CallToLocalErrorHandler; }
        }

        public static void SetSoftwareInfo(string ProductName, string ProductVersion, double FrameworkVersion, double DataBaseVersion)
        {
            ErrorHandler.ProductName = ProductName;
            ErrorHandler.ProductVersion = ProductVersion;
            ErrorHandler.FrameworkVersion = FrameworkVersion;
            ErrorHandler.DataBaseVersion = DataBaseVersion;
        }

        /// <summary>
        /// Replaces the placeholders [Product] and [Version] in a text shown to the user.
        /// </summary>
        public static string ReplaceStringVals(string Text)
        {
            if (Text == null) return null;
            return Text.Replace("[Product]", ProductName).Replace("[Version]", ProductVersion);
        }

        public static string SysInfoToString(bool Extended)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Programm: {0} {1}", ProductName, ProductVersion).AppendLine();
            sb.AppendFormat("Zeit: {0}", DateTime.Now).AppendLine();
            sb.AppendFormat("Betriebssystem: {0}", Environment.OSVersion).AppendLine();
            sb.AppendFormat("CLR: {0}", Environment.Version).AppendLine();
            if (Extended)
            {
                sb.AppendFormat("Framework: {0}, Datenbank: {1}", FrameworkVersion, DataBaseVersion).AppendLine();
                sb.AppendFormat("Rechner: {0}, Benutzer: {1}", Environment.MachineName, Environment.UserName).AppendLine();
                sb.AppendFormat("AppDomain: {0}", AppDomain.CurrentDomain.FriendlyName).AppendLine();
                sb.AppendFormat("Thread: {0}", Thread.CurrentThread.Name).AppendLine();
                sb.AppendFormat("Letzter Screenshot: {0}", LastScreenshot).AppendLine();
            }
            return sb.ToString();
        }

        #endregion

        #region Texts

        /// <summary>Type, message and stack of the exception and all inner exceptions.</summary>
        public static string GetDebugInfo(Exception Error)
        {
            StringBuilder sb = new StringBuilder();
            int level = 0;
            for (Exception ex = Error; ex != null; ex = ex.InnerException, level++)
            {
                if (level > 0) sb.AppendLine().AppendLine("---> Innere Ausnahme:");
                sb.AppendFormat("{0}: {1}", ex.GetType().FullName, ex.Message).AppendLine();
                if (ex.Source != null) sb.AppendFormat("Quelle: {0}", ex.Source).AppendLine();
                if (ex.StackTrace != null) sb.AppendLine(ex.StackTrace);
            }
            return sb.ToString();
        }

        /// <summary>The messages of the exception and its inner exceptions, one per line.</summary>
        public static string GetErrorMessages(Exception Error)
        {
            StringBuilder sb = new StringBuilder();
            for (Exception ex = Error; ex != null; ex = ex.InnerException)
            {
                if (sb.Length > 0) sb.AppendLine();
                sb.Append(ex.Message);
            }
            return sb.ToString();
        }

        /// <summary>The text shown to the user: the innermost message, with the outer one when it differs.</summary>
        public static string GetErrorDescription(Exception Error)
        {
            if (Error == null) return string.Empty;
            Exception inner = Error;
            while (inner.InnerException != null) inner = inner.InnerException;
            if (object.ReferenceEquals(inner, Error) || inner.Message == Error.Message) return Error.Message;
            return Error.Message + Environment.NewLine + inner.Message;
        }

        #endregion

        #region Log files

        private static string LoggingFolder
        {
            get
            {
                string folder = LoggingPath;
                if (string.IsNullOrEmpty(folder)) folder = Path.GetTempPath();
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// A new file name in the log folder, NameBase_yyyyMMdd_HHmmss[PlaceHolder].Ext. With Days2Keep
        /// above 0, older files of the same NameBase are deleted.
        /// </summary>
        public static string GetLoggingFileNameForEntryWith(string NameBase, string Ext, int Days2Keep = 0, string PlaceHolder = "")
        {
            string folder = LoggingFolder;
            string extension = (Ext ?? string.Empty).TrimStart('.');
            if (Days2Keep > 0)
            {
                foreach (string old in Directory.GetFiles(folder, NameBase + "_*"))
                {
                    try
                    {
                        if (DateTime.Now.Subtract(File.GetLastWriteTime(old)).TotalDays > Days2Keep) File.Delete(old);
                    }
                    catch (IOException) { }
                    catch (UnauthorizedAccessException) { }
                }
            }
            string name = string.Format("{0}_{1:yyyyMMdd_HHmmss}{2}", NameBase, DateTime.Now, PlaceHolder ?? string.Empty);
            if (extension.Length > 0) name += "." + extension;
            return Path.Combine(folder, name);
        }

        /// <summary>Writes a message into a new log file; false when it could not be written.</summary>
        public static bool WriteMessageFileToLog(string LogName, string Message, int Days2Keep = 3)
        {
            try
            {
                string extension = Path.GetExtension(LogName);
                string nameBase = Path.GetFileNameWithoutExtension(LogName);
                string file = GetLoggingFileNameForEntryWith(nameBase, string.IsNullOrEmpty(extension) ? "log" : extension, Days2Keep);
                File.WriteAllText(file, SysInfoToString(false) + Environment.NewLine + Message, Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("Log konnte nicht geschrieben werden: " + ex.Message);
                return false;
            }
        }

        #endregion

        #region Error dialog

        public static ErrorHandlingResults ShowError(Exception Error, string Title)
        {
            return ShowError(Error, Title, null);
        }

        public static ErrorHandlingResults ShowError(Exception Error, string Title, string Header)
        {
            string message = GetErrorDescription(Error);
            if (!string.IsNullOrEmpty(Header)) message = Header + Environment.NewLine + message;
            string source = Error == null ? string.Empty : (Error.TargetSite != null ? Error.TargetSite.DeclaringType + "." + Error.TargetSite.Name : Error.Source);
            return ShowErrorDialog(Title, source, message, GetDebugInfo(Error));
        }

        public static ErrorHandlingResults ShowError(string Message, string Title)
        {
            return ShowErrorDialog(Title, string.Empty, Message, string.Empty);
        }

        /// <summary>
        /// The error form is shown by the host ("#Internal.ShowError"); it answers with TryToHandle or
        /// Abort. Where no host answers, the form is shown here.
        /// </summary>
        private static ErrorHandlingResults ShowErrorDialog(string Title, string Source, string Message, string SupportDetails)
        {
            WriteMessageFileToLog("Fehler.err", Title + Environment.NewLine + Message + Environment.NewLine + SupportDetails, (int)LogMessageType.Fail);
            ReleaseMouseCapture();
            try
            {
                Loader.GetLocalLoader().CreatePluginInstance("#Internal.ShowError", Title, Source ?? string.Empty, Message ?? string.Empty, SupportDetails ?? string.Empty, true);
            }
            catch (TryToHandleException)
            {
                return ErrorHandlingResults.ContinueOperation;
            }
            catch (AbortException)
            {
                return ErrorHandlingResults.Abort;
            }
            catch (Exception ex)
            {
                Trace.TraceError("Fehlerdialog: " + ex.Message);
            }

            using (ErrorForm form = new ErrorForm(Title, Source, Message, SupportDetails, string.Empty))
            {
                switch (form.ShowDialog())
                {
                    case DialogResult.OK:
                    case DialogResult.Retry:
                    case DialogResult.Ignore:
                    case DialogResult.Yes:
                        return ErrorHandlingResults.ContinueOperation;
                    default:
                        return ErrorHandlingResults.Abort;
                }
            }
        }

        /// <summary>
        /// The error may come from a control's mouse handler while that control still holds the mouse (a grid
        /// between button down and up). Windows takes the capture away when the modal box opens; under Mono the
        /// control kept every click and the box could not be answered. The controls of this domain let the mouse go.
        /// </summary>
        private static void ReleaseMouseCapture()
        {
            var forms = new System.Collections.Generic.List<Form>();
            foreach (Form form in Application.OpenForms)
                forms.Add(form);
            foreach (Form form in forms)
                ReleaseMouseCapture(form);
        }

        private static void ReleaseMouseCapture(Control Control)
        {
            if (Control.Capture)
                Control.Capture = false;
            foreach (Control child in Control.Controls)
                ReleaseMouseCapture(child);
        }

        #endregion

        #region Global handlers

        /// <summary>
        /// Unhandled exception of the host's UI thread: a forced shutdown ends the process (telling the
        /// user when asked to), configuration errors are repaired, everything else goes to the error dialog,
        /// and Abort there ends the application.
        /// </summary>
        public static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            HandleException(e.Exception);
        }

        public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception error = e.ExceptionObject as Exception;
            if (error == null) return;
            WriteMessageFileToLog("UnhandledException.err", GetDebugInfo(error), (int)LogMessageType.Fail);
            if (!e.IsTerminating) HandleException(error);
        }

        private static void HandleException(Exception Error)
        {
            ForceShutDownException shutDown = Error as ForceShutDownException;
            if (shutDown != null)
            {
                Trace.TraceInformation("ForceShutDown: " + shutDown.Message);
                if (shutDown.ShowMessage)
                {
                    MessageBox.Show(shutDown.Message, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                // The framework thread is a foreground thread; ending the message loops alone
                // would leave the process running.
                Application.Exit();
                Environment.Exit(0);
                return;
            }
            if (Error is AbortException || Error is TryToHandleException) return;

            ConfigurationException configError = Error as ConfigurationException;
            if (configError != null && ConfigErrorCallback != null && ConfigErrorCallback(configError)) return;

            WriteMessageFileToLog("ThreadException.err", GetDebugInfo(Error), (int)LogMessageType.Fail);
            if (ShowError(Error, ProductName) == ErrorHandlingResults.Abort
                || Error is FatalPluginErrorException || Error is FatalAppDomainErrorException)
            {
                Application.Exit();
            }
        }

        #endregion
    }
}
