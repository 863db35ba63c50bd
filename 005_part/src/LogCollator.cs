/*
 * Builds a text report from a list of log entries. One pass from the end of the list builds a full
 * log in list order, along with separate error, warning and comms lists. Each non-empty list is
 * then inserted ahead of the full log, so the report reads ERRORS, WARNINGS, COMMS TIMELINE, then
 * FULL LOG, with bold tags around the times.
 */
using System;
using System.Collections.Generic;
using System.Text;

public static class LogCollator
{
    public static string Collate(string messageStr, List<IConsoleLog> logs, string commsLogChannel)
    {
        // A null message is replaced so that the report is appended to an empty string.
        if (string.IsNullOrEmpty(messageStr))
        {
            messageStr = string.Empty;
        }

        messageStr += "\n\n\n" + GetFullLog(logs, commsLogChannel, true);
        return messageStr;
    }

    private static string GetFullLog(List<IConsoleLog> logs, string commsLogChannel, bool forLogstash = false)
    {
        StringBuilder fullLogsStringBuilder = new StringBuilder();

        // Extra errors, stand out to assist standard descriptions
        List<IConsoleLog> errors = new List<IConsoleLog>();
        List<IConsoleLog> warnings = new List<IConsoleLog>();
        List<IConsoleLog> comms = new List<IConsoleLog>();

        fullLogsStringBuilder.Append("FULL LOG:\n\n");

        int logCount = 0;
        for (int i = logs.Count - 1; i >= 0; i--)
        {
            IConsoleLog consoleLogStruct = logs[i];
            logCount++;
			
            // Collate always passes true, so only the first 199 entries met from the end are kept;
            // with 250 entries the full log holds indexes 51 to 249. The grouped lists still get
            // every entry.
            if (logCount < 200 || !forLogstash)
            {
                // Inserting at the start while walking backwards keeps the list's own order in the
                // text.
                fullLogsStringBuilder.Insert(0, DefaultFormatter(consoleLogStruct));
            }

            if (consoleLogStruct.GetLevel() == ConsoleLevel.Error || consoleLogStruct.GetLevel() == ConsoleLevel.Fatal)
            {
                errors.Add(consoleLogStruct);
            }

            if (consoleLogStruct.GetLevel() == ConsoleLevel.Warn)
            {
                warnings.Add(consoleLogStruct);
            }

            // Error entries join the comms timeline whatever their channel; Fatal ones do not.
            if (consoleLogStruct.GetChannel() == commsLogChannel || consoleLogStruct.GetLevel() == ConsoleLevel.Error)
            {
                comms.Add(consoleLogStruct);
            }            
        }
		
        // Each call inserts at position 0, so the last call, ERRORS, ends up first.
        AppendToStart(fullLogsStringBuilder, "COMMS TIMELINE", comms, false);
        AppendToStart(fullLogsStringBuilder, "WARNINGS", warnings, false);
        AppendToStart(fullLogsStringBuilder, "ERRORS", errors);

        return fullLogsStringBuilder.ToString();
    }

    private static void AppendToStart(StringBuilder str, string title, List<IConsoleLog> logs, bool stackTraces = true)
    {
        if (logs.Count != 0)
        {
            HashSet<string> loggedMessages = new HashSet<string>();
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(title + ": \n");
            foreach (IConsoleLog consoleLogStruct in logs)
            {
                // A repeated message is shown once, with the time of the entry nearest the end of
                // the original list.
                if (!loggedMessages.Contains(consoleLogStruct.GetMessage()))
                {
                    loggedMessages.Add(consoleLogStruct.GetMessage());
                    stringBuilder.Append("<b>" + consoleLogStruct.GetTime().ToString("hh:mm:ss.fff") + "</b> " + consoleLogStruct.GetMessage() + "\n");
                    if (consoleLogStruct.GetStackTrace() != null && stackTraces)
                    {
                        stringBuilder.Append(consoleLogStruct.GetStackTrace() + "\n");
                    }
                }
            }
            stringBuilder.Append("\n\n\n");
            str.Insert(0, stringBuilder.ToString());
        }
    }
	
    private static string DefaultFormatter(IConsoleLog log)
    {
        // "hh" is the 12-hour clock with no AM/PM, so 13:05 prints as 01:05.
        return "<b>" + log.GetTime().ToString("hh:mm:ss.fff") + "</b> - " + log.GetChannel() + " " + log.GetLevel() + " " + log.GetMessage() + "\n";
    }
}
