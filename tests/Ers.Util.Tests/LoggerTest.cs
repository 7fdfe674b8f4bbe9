/*
 * Tests for Logger: the level filter on file output, reading the level from application config,
 * formatting of SOAP faults, message boxes and event log writes. Logger keeps one global log path
 * and level, and each test changes them. For that reason the assembly attribute turns off parallel
 * test runs. LogTo points Logger at a new file, sets the level, runs the logging action, flushes,
 * and returns what the file holds. Fault builds the SoapException inputs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ers.Util.Tests
{
    public class LoggerTest
    {
        /// <summary>
        /// With wrapped false the fault has no detail node. The lead text goes in front of the
        /// wrapper element as an earlier child of detail, for example a comment node.
        /// </summary>
        private static SoapException Fault(bool wrapped, string lead = "")
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<detail>" + lead + "<wrapper><errorCode>E42</errorCode><errorMessage>Record locked</errorMessage>"
                + "<message>Try later</message></wrapper></detail>");
            return new SoapException("Server was unable to process request.", SoapException.ServerFaultCode,
                "urn:records", wrapped ? doc.DocumentElement : null);
        }

        /// <summary>
        /// GetTempFileName creates a new empty file on each call. Output from earlier calls can't
        /// leak in, and a run that writes nothing returns "".
        /// </summary>
        private static string LogTo(TraceLevel level, Action log)
        {
            string path = Path.GetTempFileName();
            Logger.SetLogPath(path);
            Logger.SetLevel(level);
            log();
            // Flushes the Trace listeners so buffered lines are in the file before it is read.
            Trace.Flush();
            using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void LogsAtTheLevelToTheFile()
        {
            Action all = () =>
            {
                Logger.LogDebug("dbg-line");
                Logger.LogInfo("info-line");
                Logger.LogWarning("warn-line");
                Logger.LogError("error-line");
                Logger.LogException(new InvalidOperationException("exc-line"));
            };
            // At Warning, debug and info lines must be dropped. The logged exception must appear
            // as its type name followed by its message.
            string text = LogTo(Logger.StringToLevel("Warning"), all);
            Assert.Equal(TraceLevel.Warning, Logger.GetLevel());
            Assert.DoesNotContain("dbg-line", text);
            Assert.DoesNotContain("info-line", text);
            Assert.Contains("warn-line", text);
            Assert.Contains("error-line", text);
            Assert.Contains("System.InvalidOperationException: exc-line", text);

            text = LogTo(TraceLevel.Verbose, all);
            Assert.Contains("dbg-line", text);
            Assert.Contains("info-line", text);
            // Off writes nothing at all, so the new temp file stays empty.
            Assert.Equal("", LogTo(TraceLevel.Off, all));
        }

        [Fact]
        public void SwitchLevelComesFromTheApplicationConfig()
        {
            // The file defines a RecordConnect switch at Warning and an unnamed switch at Info.
            // The expected Warning shows that the level comes from the RecordConnect entry.
            string config = Path.GetTempFileName();
            File.WriteAllText(config, "<configuration><system.diagnostics><switches><add name=\"RecordConnect\" value=\"Warning\" />"
                + "<add name=\"\" value=\"Info\" /></switches></system.diagnostics></configuration>");
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config };
            // A new AppDomain loads the temp file as its configuration, and its static Logger
            // state is separate from the test domain.
            AppDomain domain = AppDomain.CreateDomain("config", null, setup);
            // The callback runs inside the new domain and returns the level through domain data.
            // The lambda captures no locals.
            domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("level", Logger.GetLevel()));
            Assert.Equal(TraceLevel.Warning, domain.GetData("level"));
            AppDomain.Unload(domain);
        }

        [Fact]
        public void FormatsSoapFaults()
        {
            string message, details;
            // With a detail node, the message is the errorMessage text. Details are "LABEL: value"
            // lines ending in "\n", and the fault code shows only its name, "Server".
            Logger.FormatSoapException(Fault(true), out message, out details);
            Assert.Equal("Record locked", message);
            Assert.Contains("FAULT CODE NAME: Server\n", details);
            Assert.Contains("FAULT ACTOR: urn:records\n", details);
            Assert.Contains("ERROR CODE: E42\nERROR MESSAGE: Record locked\nMESSAGE: Try later\n", details);

            // With no detail, the message falls back to the exception's own message and no FAULT
            // DETAIL section is written.
            Logger.FormatSoapException(Fault(false), out message, out details);
            Assert.Equal("Server was unable to process request.", message);
            Assert.DoesNotContain("FAULT DETAIL", details);

            // A comment before the wrapper must not change which element is read.
            Logger.FormatSoapException(Fault(true, "<!-- server note -->"), out message, out details);
            Assert.Equal("Record locked", message);

            Assert.Contains("ERROR CODE: E42", LogTo(TraceLevel.Error, () => Logger.LogException(Fault(true))));
        }

        private static string Field(Form form, string name)
        {
            // Reads a private instance field by reflection. If no field has that name, GetField
            // returns null and the call throws.
            return form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form).ToString();
        }

        [Fact]
        public void ShowsMessageBoxes()
        {
            List<string> shown = new List<string>();
            // A Windows Forms timer ticks on this thread's message loop. It therefore fires while
            // each Show call is waiting, records the open box, and closes it.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Copies the forms out first, because closing one removes it from OpenForms during
                // the loop.
                Form[] forms = new Form[Application.OpenForms.Count];
                ((ICollection)Application.OpenForms).CopyTo(forms, 0);
                foreach (Form form in forms)
                {
                    shown.Add(form.Text + " " + Field(form, "alert_type") + ": " + Field(form, "msgbox_text"));
                    form.Close();
                }
            };
            timer.Start();
            string log = LogTo(TraceLevel.Error, () =>
            {
                Logger.ShowInfo("box-info", null);
                Logger.ShowAlert("box-alert", null);
                Logger.ShowError("box-error", null);
                Logger.ShowError("box-twice", "twice-details", null);
                // The expected list holds a single box-twice entry for these two calls, while the
                // log must hold both the details and the message.
                Logger.ShowError("box-twice", null, null);
                Logger.ShowException(Fault(true), null);
            });
            timer.Stop();
            // Every box has the caption RecordConnect. The SOAP fault is shown by its
            // errorMessage.
            Assert.Equal(new[] { "RecordConnect Information: box-info", "RecordConnect Warning: box-alert", "RecordConnect Error: box-error",
                "RecordConnect Error: box-twice", "RecordConnect Error: Record locked" }, shown);
            Assert.Contains("box-error", log);
            Assert.Contains("twice-details", log);
            Assert.Contains(": box-twice", log);
            Assert.Contains("ERROR CODE: E42", log);
        }

        [Fact]
        public void WritesTheApplicationEventLog()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Under Mono, a local:<dir> value makes EventLog store entries as files in the folder,
            // with one subfolder per log. A new GUID folder means only this entry is there. The
            // variable is cleared right afterwards so it can't affect later code.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir);
            Logger.LogApplicationEvent("event-line");
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
            string entry = File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "Application"), "*.log")[0]);
            Assert.Contains("EntryType: " + (int)EventLogEntryType.Error + "\n", entry);
            Assert.Contains("Source: RecordConnect.ErrorLog\n", entry);
            Assert.Contains("event-line", entry);
        }
    }
}
