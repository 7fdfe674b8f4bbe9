/*
 * Shows the utility library at work: it converts the Status enum to and from its stored string
 * codes, sends three log lines to a temp file with Logger set to Warning, and prints whatever
 * reached the file. It then prints a TraceObject summary of a record.
 */
using System;
using System.Diagnostics;
using System.IO;
using Ers.Util;

namespace Example
{
    public enum Status
    {
        [StringValue("A")] Active = 1,
        [StringValue("I")] Inactive = 2
    }

    public class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine("Active is stored as: " + EnumUtils.StringValueOf(Status.Active));
            Console.WriteLine("\"I\" reads back as: " + EnumUtils.EnumValueOf<Status>("I"));

            string logPath = Path.Combine(Path.GetTempPath(), "ers-util-example.log");
            // Removes the previous run's file so the printout holds only this run's lines.
            File.Delete(logPath);
            Logger.SetLogPath(logPath);
            Logger.SetLevel(Logger.StringToLevel("Warning"));
            Logger.LogInfo("not written: below the level");
            Logger.LogWarning("disk almost full");
            Logger.LogError("record 42 could not be saved");
            Trace.Flush();
            // ReadWrite sharing lets the open succeed while another handle still has the log file
            // open for writing.
            using (StreamReader reader = new StreamReader(new FileStream(logPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                Console.WriteLine("Log file at level " + Logger.GetLevel() + " holds:");
                Console.Write(reader.ReadToEnd());
            }

            // Going by the TraceObject test, the empty note value is left out of the printed
            // summary.
            Console.WriteLine(new TraceObject("Record").Append("42", "id").Append(Status.Inactive, "status").Append("", "note"));
        }
    }
}
