/*
 * Keeps a running log of timestamped application messages. Each WriteToLog call stamps the text
 * and stores it as the last message. It adds the entry to an in-memory buffer, echoes it to the
 * registered RichTextBox and, when the Debug setting is on, appends it to a per-session file under
 * "logs". OnMessageAdded listeners are then notified. WriteMessageCollectionToLog sends library
 * result messages through the same path with a prefix per kind.
 */
using System;
using System.IO;
using System.Text;
using HueLib;
using System.Windows.Controls;

namespace WinHue3
{
    static public class EventLogger
    {
        public delegate void WriteToLogEvent(object sender, EventArgs e);

        static public event WriteToLogEvent OnMessageAdded;

        static private String currentlogfile;
        static private StringBuilder _events;
        private static RichTextBox _eventRTB;
        private static String _lastMessage;

        public static void SetEventLogControl(RichTextBox rtb)
        {
            _eventRTB = rtb;
        }

        /// <summary>
        /// Runs once before first use, so the session file name is fixed from the start time as
        /// "debug" plus yyyyMMdd-HHmmss plus ".txt", and the startup line is always the first
        /// entry.
        /// </summary>
        static EventLogger()
        {
            _events = new StringBuilder();
            currentlogfile = "debug" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".txt";
            WriteToLog("WinHue Started");
        }

        static public String GetLastMessage()
        {
            return _lastMessage;
        }

        static public void WriteToLog(string message)
        {
            string data = GetTimeStamp() + " - " + message;

            _lastMessage = data;

            _events.AppendLine(data);

            // The folder is created on every call even when Debug is off, while the file itself is
            // opened, written and closed once per entry.
            if (!Directory.Exists("logs")) Directory.CreateDirectory("logs");

            // Until SetEventLogControl is called, entries reach only the buffer and the file.
            if (_eventRTB != null) _eventRTB.AppendText(data + "\r");
            
            if (WinHue3.Properties.Settings.Default.Debug)
            {
                StreamWriter w = File.AppendText("logs\\" + currentlogfile);

                w.WriteLine(data);
                
                w.Close();
            }            

            // Handlers get a null sender and empty args, so they read the new text through
            // GetLastMessage.
            if (OnMessageAdded != null)
                OnMessageAdded(null, EventArgs.Empty);
        }

        static public void WriteMessageCollectionToLog(MessageCollection col)
        {
            if (col == null) return;

            foreach (Message m in col)
            {
                // The comparison is on the exact type, so subclasses of these types and any other
                // message type are skipped without an entry.
                Type messageType = m.GetType();

                if (messageType == typeof(Error))
                {
                    WriteToLog(String.Format("ERROR: {0}", m.ToString()));
                }
                else if (messageType == typeof(Success))
                {
                    WriteToLog(String.Format("SUCCESS: {0}", m.ToString()));
                }
                else if (messageType == typeof(CreationSuccess))
                {
                    CreationSuccess cs = (CreationSuccess)m;

                    WriteToLog(String.Format("CREATION SUCCESS : {0}", cs.id));
                }
                else if (messageType == typeof(DeletionSuccess))
                {
                    DeletionSuccess ds = (DeletionSuccess)m;

                    WriteToLog(String.Format("DELETION SUCCESS : {0}", ds.success));
                }
            }
        }

        static private String GetTimeStamp()
        {
            return DateTime.Now.ToString("yyyy/MM/dd - HH:mm:ss");            
        }
    }
}
