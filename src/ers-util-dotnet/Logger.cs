/*
 * Sends application log messages through System.Diagnostics tracing, gated by one static
 * TraceSwitch, and shows errors to the user in Windows Forms message boxes. Each Log method checks
 * the switch level before writing a timestamped line to every registered trace listener.
 * SetLogPath adds a file listener whose filter SetLevel keeps in step with the switch. Exceptions,
 * including SOAP faults expanded by FormatSoapException, are logged or shown through the same
 * paths. All state is static and shared by every caller, and ShowError remembers the last message
 * shown so it can hold back repeated dialogs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Web.Services.Protocols;

namespace Ers.Util
{
    public class Logger
    {
        private static string m_appName = "RecordConnect";
        /// <summary>
        /// Created once at class load with the initial name, so its starting level comes from the
        /// configuration switch of that name; if none is configured it starts Off.
        /// </summary>
        private static TraceSwitch m_traceSwitch = new TraceSwitch(m_appName, null);
        /// <summary>
        /// Owned by the logger: SetLogPath closes and replaces the stream and the listener
        /// together.
        /// </summary>
        private static System.IO.FileStream m_traceStream = null;
        private static TextWriterTraceListener m_traceListener = null;

        public const string USER_LOGIN_ERROR =
            "Login failed - access to the system has been denied.";

        public static void LogDebug(string message)
        {
            // TraceVerbose is true only at Verbose level; the other Log methods use the same check
            // with lower thresholds, so error logging survives every level except Off.
            if (m_traceSwitch.TraceVerbose)
            {
                Trace.TraceInformation(DateTime.Now.ToString() + ": " + message);
            }
        }

        public static void LogInfo(string message)
        {
            if (m_traceSwitch.TraceInfo)
            {
                Trace.TraceInformation(DateTime.Now.ToString() + ": " + message);
            }
        }

        public static void LogWarning(string message)
        {
            if (m_traceSwitch.TraceWarning)
            {
                Trace.TraceWarning(DateTime.Now.ToString() + ": " + message);
            }
        }

        public static void LogError(string message)
        {
            if (m_traceSwitch.TraceError)
            {
                Trace.TraceError(DateTime.Now.ToString() + ": " + message);
            }
        }

        public static void LogException(Exception e)
        {
            if (m_traceSwitch.TraceError)
            {
                // SOAP faults carry their server-side detail as XML, so they are expanded into the
                // formatted text instead of the plain message and stack.
                if (e is SoapException)
                {
                    string message = string.Empty;
                    string details = string.Empty;
                    FormatSoapException((SoapException)e, out message, out details);
                    Trace.TraceError(DateTime.Now.ToString() + ": " + message + "\n" + details);
                }
                else
                {
                    // ToString adds the exception type and stack trace after the message.
                    Trace.TraceError(DateTime.Now.ToString() + ": " + e.Message + "\n" + e.ToString());
                }
            }
        }

        public static void SetLevel(TraceLevel newLevel)
        {
            // The listener filter is refreshed after the switch changes; without this a raised
            // level would still be cut off at the log file by the old filter.
            m_traceSwitch.Level = newLevel;
            UpdateTraceListenerLevel();
        }

        public static TraceLevel GetLevel()
        {
            return m_traceSwitch.Level;
        }

        public static void SetApplicationName(string appName)
        {
            // Only the message box caption follows this name; the trace switch keeps the name it
            // was created with.
            m_appName = appName;
        }

        public static void SetLogPath(string logPath)
        {
            if (m_traceListener != null)
            {
                // The old listener is detached before it is closed, so no trace write reaches a
                // closed writer.
                Trace.Listeners.Remove(m_traceListener);
                m_traceListener.Close();
            }

            if (m_traceStream != null ) {
                m_traceStream.Close();
            }
            // Append mode creates the file if it is missing and writes after any existing content.
            m_traceStream =new FileStream(logPath, FileMode.Append);
            m_traceListener = new TextWriterTraceListener(m_traceStream);
           
            // The filter is set before the listener is added, so the first entries written to the
            // file already respect the current level.
            UpdateTraceListenerLevel();
            Trace.Listeners.Add(m_traceListener);
        }

        private static void UpdateTraceListenerLevel() {
            if (m_traceListener == null) {
                return;
            }
            // Maps the switch level to the matching event-type filter, and Verbose or any other
            // value passes everything. For example, Warning lets warning and error entries through
            // and drops TraceInformation output.
            SourceLevels srcLevel = SourceLevels.Verbose;
            switch (m_traceSwitch.Level) {
                case TraceLevel.Off:
                    srcLevel = SourceLevels.Off;
                    break;
                case TraceLevel.Error:
                    srcLevel = SourceLevels.Error;
                    break;
                case TraceLevel.Warning:
                    srcLevel = SourceLevels.Warning;
                    break;
                case TraceLevel.Info:
                    srcLevel = SourceLevels.Information;
                    break;
                default:
                    srcLevel = SourceLevels.Verbose;
                    break;
            }
            m_traceListener.Filter = new EventTypeFilter(srcLevel);
        }

        public static TraceLevel StringToLevel(string str)
        {
            // Matches the text against TraceLevel members such as "Warning"; unknown text is
            // logged and yields TraceLevel.Off.
            return EnumUtils.EnumValueOf<TraceLevel>(str);
        }

        public static void ShowInfo(string message, IWin32Window owner)
        {
            MessageBox.Show(message, m_appName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowAlert(string message, IWin32Window owner)
        {
            MessageBox.Show(message, m_appName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void ShowError(string message, IWin32Window owner)
        {
            // This overload logs and then always shows the dialog, with no suppression of repeats.
            LogError(message);
            MessageBox.Show(message, m_appName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Together these hold the last dialog text and when it was shown. The time starts at class
        /// load, so a blank message within the first minute counts as a repeat of the null initial
        /// text and is not shown.
        /// </summary>
        private static string _lastError;
        private static DateTime _lastErrorTime = DateTime.Now;

        public static void ShowError(string message, string details, IWin32Window owner)
        {
            // Log the error first 
            if (details != null)
            {
                // The fuller details go to the log, while the dialog below shows only the shorter
                // message.
                LogError(details);
            }
            else
            {
                LogError(message);
            }

            // Show it to the user as well. Avoid the same message popping up over and over again.
            TimeSpan timeDelta = DateTime.Now - _lastErrorTime;
            // The dialog is shown when the text differs, using StringUtils.Equals, which counts
            // any two blanks as equal, or when a minute has passed. Example: the same text 30
            // seconds after the last dialog is only logged; after 70 seconds it is shown again and
            // the clock resets.
            if (!StringUtils.Equals(_lastError, message) || timeDelta.TotalMinutes >= 1)
            {
                _lastError = message;
                _lastErrorTime = DateTime.Now;
                MessageBox.Show(message, m_appName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public static void ShowException(Exception e, IWin32Window owner)
        {
            if (e is SoapException)
            {
                string exMessage = string.Empty;
                string exDetails = string.Empty;
                FormatSoapException((SoapException) e, out exMessage, out exDetails);
                // The message is the fault text or the detail's errorMessage, and the details
                // carry the whole formatted text for the log.
                ShowError(exMessage, exDetails, owner);
            }
            else
            {
                ShowError(e.Message, e.ToString(), owner);
            }
        }

        /// <summary>
        /// Convert the SoapException to human readable message. We also extract the error code,
        /// error message and message of the wrapper detail element, if one is available.
        /// </summary>
        /// <param name="e">The input SoapException to process.</param>
        /// <param name="exMessage">The message needs to be displayed to the user.</param>
        /// <param name="exDetails">The debug details.</param>
        public static void FormatSoapException(SoapException e, out string exMessage, out string exDetails)
        {
            // Collects the header fields, the raw detail XML, any extracted detail fields and
            // finally the full exception text, in that order.
            StringBuilder sMessage = new StringBuilder();

            // Get the basic information
            string faultCodeName = e.Code.Name;
            string faultCodeNamespace = e.Code.Namespace;
            string faultActor = e.Actor;
            string faultMessage = e.Message;
            XmlNode faultDetail = e.Detail;
            sMessage.Append("There was a SOAP error while accessing a web service:\n\n");
            sMessage.Append("FAULT CODE NAME: ").Append(faultCodeName).Append("\n");
            sMessage.Append("FAULT CODE NAMESPACE: ").Append(faultCodeNamespace).Append("\n");
            sMessage.Append("FAULT ACTOR: ").Append(faultActor).Append("\n");
            sMessage.Append("FAULT MESSAGE: ").Append(faultMessage).Append("\n\n");
            if (faultDetail != null)
            {
                sMessage.Append("FAULT DETAIL: ").Append(faultDetail.OuterXml).Append("\n\n");
            }

            // Now extract more info from the wrapperDetail, if one is available.
            if (faultDetail != null)
            {
                // Only the first child element of the detail is inspected. The lookups below
                // search all of its descendants, so the first errorCode, errorMessage or message
                // element at any depth is used.
                XmlElement detail = (XmlElement) faultDetail.SelectSingleNode("*");
                if (detail != null)
                {
                    XmlElement errorCode = GetFirstElement(detail, "errorCode");
                    XmlElement errorMessage = GetFirstElement(detail, "errorMessage");
                    XmlElement message = GetFirstElement(detail, "message");
                    if (errorCode != null || errorMessage != null || message != null)
                    {
                        if (errorCode != null)
                        {
                            sMessage.Append("ERROR CODE: ").Append(errorCode.InnerText).Append("\n");
                        }
                        if (errorMessage != null)
                        {
                            // An errorMessage element replaces the message shown to the user,
                            // while the header block above keeps the original fault message.
                            faultMessage = errorMessage.InnerText;
                            sMessage.Append("ERROR MESSAGE: ").Append(faultMessage).Append("\n");
                        }
                        if (message != null)
                        {
                            sMessage.Append("MESSAGE: ").Append(message.InnerText).Append("\n");
                        }
                    }
                }
            }
            
            // The actual message
            sMessage.Append("\n\n").Append(e.ToString());

            // Example: a fault whose detail child holds errorMessage "Not found" gives exMessage
            // "Not found", whatever e.Message says.
            exMessage = faultMessage;
            exDetails = sMessage.ToString();
        }

        protected static XmlElement GetFirstElement(XmlElement parent, string name, string namespaceURI) 
        {
            XmlElement child = null;
            XmlNodeList children = null;

            // With a namespace, elements are matched by local name within that namespace;
            // otherwise they are matched by qualified name alone.
            if (namespaceURI != null) {
                children = parent.GetElementsByTagName (name, namespaceURI);
            }
            else {
                children = parent.GetElementsByTagName (name);
            }

            if (children != null) {
                // Item(0) yields null on an empty list, so a missing element returns null instead
                // of throwing.
                child = (XmlElement) children.Item (0);
            }

            return child;
        }

        protected static XmlElement GetFirstElement(XmlElement parent, string name)
        {
            return GetFirstElement(parent, name, null);
        }

        public static void LogApplicationEvent(string message)
        {
            String source = "RecordConnect.ErrorLog";
            // The event source is registered in the Application log on first use, and later calls
            // reuse it.
            if (!EventLog.SourceExists(source))
            {
                EventLog.CreateEventSource(source, "Application");
            }

            EventLog logger = new EventLog();
            logger.Source = source;
            // Every message is recorded as an Error entry, whatever its content.
            logger.WriteEntry(message, EventLogEntryType.Error);
        }
    }
}
