/*
 * Appends one timestamped line per call to a text file picked by log type, in a Logs folder under
 * the plugin's local configuration path. WriteLog builds the path, records it in logPath and hands
 * it to WriteLogFile. Every failure is swallowed and surfaces only as a false return.
 */
using System;
using System.IO;

namespace UtilityClass
{
    public class Log
    {
        /// <summary>
        /// Overwritten by every WriteLog call with the last path computed, even when the write then
        /// fails.
        /// </summary>
        public static string logPath = "";

        /// <summary>
        /// Builds the folder from the parent of the roaming application data folder and a fixed
        /// relative path, and creates it if needed. A thrown exception leaves str at its last
        /// value, and WriteLogFile rejects only the empty case.
        /// </summary>
        public static string GetLogFilePath(LogType objLogType)
        {
            string str = "";
            try
            {
                // compute the path for local application data folder of nav
                str = Path.Combine(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)), "Local\\SylaRo\\ConfigFiles\\SylaRo Plugin Navisworks");
                if (str != "")
                {
                    str = str + "\\Logs";
                }
                else
                {
                    str = Path.GetPathRoot(Environment.SystemDirectory);
                    if (str != "")
                        str = str + "Logs";
                }
                if (Directory.Exists(str) == false)
                {
                    Directory.CreateDirectory(str);
                }
                // The file is named after the log type's string form, so each log type gets its
                // own .txt file in the same folder.
                str = str + "\\" + "" + objLogType + ".txt";
            }
            catch (Exception Ex)
            {
            }
            return str;
        }

        //Writing log for Exceptions/Information. 
        public static bool WriteLog(string fileName, string functionName, string sLogMessage, LogType logType)
        {
            try
            {
                string logFilePath = "";
                bool result = false;
                //Get the Log File path
                logFilePath = GetLogFilePath(logType);
                logPath = logFilePath;
                // The path is computed again on each call, so a deleted Logs folder is recreated
                // by the next write.
                result = WriteLogFile(fileName, functionName, sLogMessage, logFilePath, logType);
                return result;
            }
            catch (Exception Ex)
            {
                return false;
            }
            finally
            {
            }
        }

        //Writing log for Exceptions, to the EXCEPTION file.
        public static bool WriteLog(string fileName, string functionName, string sLogMessage)
        {
            // Convenience overload that always logs as EXCEPTION.
            return WriteLog(fileName, functionName, sLogMessage, LogType.EXCEPTION);
        }

        //Creating Log File
        public static bool WriteLogFile(string fileName, string functionName, string sLogMessage, string sLogFilePath, LogType oLogType)
        {
            StreamWriter swLogFile = null;
            try
            {
                if (!string.IsNullOrEmpty(sLogFilePath))
                {
                    // The second argument opens the file in append mode and creates it if needed.
                    // The Close in finally flushes the line and releases the file for the next
                    // call.
                    swLogFile = new StreamWriter(sLogFilePath, true);
                    string sLogMessageedit = Convert.ToString(DateTime.Now) + " -> FILE NAME:" + fileName;
                    sLogMessageedit = sLogMessageedit + " , FUNCTION NAME: " + functionName;
                    sLogMessageedit = sLogMessageedit + " , " + oLogType + ": " + sLogMessage;
                    swLogFile.WriteLine(sLogMessageedit);
                    return true;
                }
                else
                    return false;
            }
            catch (Exception Ex)
            {
                return false;
            }
            finally
            {
                if (swLogFile != null)
                    swLogFile.Close();
            }
        }

        //Writing log based on true/False
        public static void Write(bool writeLog, string fileName, string functionName, string sLogMessage, LogType logType)
        {
            // Lets callers turn logging on or off with a flag; the WriteLog result is discarded.
            if (writeLog)
            {
                Log.WriteLog(fileName, functionName, sLogMessage, logType);
            }
        }
    }
}
