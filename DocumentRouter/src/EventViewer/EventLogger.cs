/*
 * Writes messages to the Windows event log under one static source name, registering that source
 * on first use, and reports success as a bool instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Xsl;
using System.Xml.XPath;
using Telerik.Web.UI;


namespace EventViewer
{
    // Strictly for logging DocumentRouter events.
    public class EventLogger
    {
        /// <summary>
        /// Public and mutable, so changing it before a call sends later entries under a different
        /// source.
        /// </summary>
        public static string sEventSource = "DocumentRouter";

        public static bool LogEvent(string sMessage, EventLogEntryType eType)
        {
            try
            {
                try
                {
                    // Errors from checking or creating the source are ignored so the write is
                    // still attempted; the source is created in a log of the same name.
                    if (!EventLog.SourceExists(sEventSource))
                    { EventLog.CreateEventSource(sEventSource, sEventSource); }
                }
                catch (Exception)
                {
                }

                using (EventLog oEvent = new EventLog())
                {
                    oEvent.Source = sEventSource;
                    oEvent.WriteEntry(sMessage, eType);
                }
                return true;
            }
            catch(Exception)
            {
                // Any write failure ends up here, so callers learn of it only from the false
                // return.
                return false;
            }
        }
    }
}
