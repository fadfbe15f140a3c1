/*
 * Static helpers that clean up strings (tenant-prefixed user names, XML tag contents, file names,
 * byte counts, web-service URLs) and save the last-used environment, project and download folder
 * through ConfigurationHandler. Every helper catches its own exceptions, logs them through
 * Log.WriteLog as LogType.EXCEPTION, and returns a fallback value instead of throwing. The file
 * also holds the LogType enum used for those log calls and a ViewpointThumbnail data holder.
 */
using System;
using System.IO;
using System.Security;

namespace UtilityClass
{
    public static class UtilityFunctions
    {
        /// <summary>
        /// This function will return username containing only user name and not telant id.
        /// </summary>
        public static string RemoveTennantIdFromUserName(string userName)
        {
            try
            {
                // Only the first "||" splits the name. For "tenant||alice", IndexOf gives 6, so
                // the substring starts at 8 with length 13-6-2=5, giving "alice"; any later "||"
                // stays in the result. A null userName throws here, and the catch returns "".
                if (userName.Contains("||"))
                {
                    userName = userName.Substring(userName.IndexOf("||") + 2, (userName.Length - userName.IndexOf("||") - 2));
                }
                return userName;
            }
            catch (Exception ex)
            {
                Log.WriteLog("UtilityClass", "RemoveTennantIdFromUserName", ex.Message + "------Stack Trace : " + ex.StackTrace, LogType.EXCEPTION);
                return "";
            }
        }

        /// <summary>
        /// This function will escape EscapeXmlTagValues
        /// </summary>
        public static string EscapeXmlTagValues(string xmlText, string[] tags)
        {
            try
            {
                foreach (string tag in tags)
                {
                    string opentag = "<" + tag + ">";
                    string closetag = "</" + tag + ">";
                    // Each bare, attribute-free occurrence of the tag is wrapped, so "<n>a&b</n>"
                    // becomes "<n><![CDATA[a&b]]></n>". Matching is case-sensitive, and running
                    // the method twice nests CDATA sections. If a later tag throws, the catch
                    // returns the text with the earlier tags already wrapped.
                    xmlText = xmlText.Replace(opentag, opentag + "<![CDATA[").Replace(closetag, "]]>" + closetag);
                }
                return (xmlText);
            }
            catch (Exception err)
            {
                Log.WriteLog("UtilityClass", "EscapeXmlTagValues", err.Message + "------Stack Trace : " + err.StackTrace, LogType.EXCEPTION);
                return xmlText;
            }
        }

        public static string convertSizeToString(long length)
        {
            try
            {
                var tempSizeString = "";
                // Zero returns "0 Bytes" without decimals. Every other value is formatted with
                // "0.0#", which gives one or two decimals, so 500 becomes "500.0 Bytes".
                if (length != 0)
                {
                    long temp = length;
                    double display = 0;
                    if (temp < 1024)
                    {
                        display = temp;
                        tempSizeString = display.ToString("0.0#") + " Bytes";
                    }
                    else if ((temp / 1024) < 1024)
                    {
                        display = temp / 1024.0;
                        tempSizeString = display.ToString("0.0#") + " KB";
                    }
                    else if ((temp / (1024 * 1024)) < 1024)
                    {
                        display = temp / (1024 * 1024.0);
                        tempSizeString = display.ToString("0.0#") + " MB";
                    }
                    else if ((temp / (1024 * 1024 * 1024)) < 1024)
                    {
                        display = temp / (1024 * 1024 * 1024.0);
                        tempSizeString = display.ToString("0.0#") + " GB";
                    }
                    else
                    {
                        display = temp / (1024 * 1024 * 1024.0);
                        tempSizeString = display.ToString("0.0#") + " GB";
                    }
                }
                else
                {
                    tempSizeString = "0 Bytes";
                }

                return tempSizeString;
            }
            catch (Exception ex)
            {
                Log.WriteLog("UtilityClass", "convertSizeToString", ex.Message + "------Stack Trace : " + ex.StackTrace, LogType.EXCEPTION);
                return "";
            }
        }

        /// <summary>
        /// This function will sanitize the SaveAs file name to avoid special character exception.
        /// </summary>
        public static string SanitizeFileName(string fileName)
        {
            try
            {
                // Builds the union of the platform's invalid file-name and path characters,
                // escaped so they can sit inside a regex character class.
                string invalidChars = System.Text.RegularExpressions.Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars()));
                string invalidRegStr = string.Format(@"[{0}]", invalidChars);
                System.Text.RegularExpressions.Regex sanitizeFileNameRegex = new System.Text.RegularExpressions.Regex(invalidRegStr);
                // Each invalid character becomes a space and the ends are then trimmed, so
                // "a:b?.txt" becomes "a b .txt". A null fileName makes Replace throw, and the
                // catch returns the null unchanged.
                fileName = sanitizeFileNameRegex.Replace(fileName, " ");
                fileName = fileName.Trim();
                return fileName;
            }
            catch (Exception ex)
            {
                Log.WriteLog("UtilityClass", "SanitizeFileName", ex.Message + "------Stack Trace : " + ex.StackTrace, LogType.EXCEPTION);
                return fileName;
            }
        }

        /// <summary>
        /// Returns "" for null, empty or scheme-less input. Otherwise the result is the host, or
        /// the host plus path up to the service name.
        /// </summary>
        public static string ExtractDisplayNameFromWebServiceURL(string _strURL)
        {

            string displayName = string.Empty;
            string path = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(_strURL))
                {
                    int index = _strURL.IndexOf("://");
                    //If Http or HTTPS found, then it can be a valid URL and not a Display Name 
                    int lastIndex = _strURL.LastIndexOf(":");
                    if (index != -1 && lastIndex != -1)
                    {
                        // When the only colon is the one in "://", there is no port. Note that
                        // _strURL is cut to the part after "://", so if no "/" follows the host,
                        // Substring(0,-1) throws and the catch returns that cut string, for
                        // example "host".
                        if (index == lastIndex)
                        {
                            _strURL = _strURL.Substring(index + 3);
                            index = 0;
                            lastIndex = _strURL.IndexOf("/");
                            displayName = _strURL.Substring(index, lastIndex);
                            // path starts after the host's '/'.
                            path = _strURL.Substring(lastIndex + 1);
                            string webServiceName = "MSPluginWebService";
                            // Without the web service name in the path the host is kept.
                            if (!path.ToLower().StartsWith(webServiceName.ToLower()) && _strURL.Contains(webServiceName))
                            {
                                lastIndex = _strURL.IndexOf(webServiceName) - 1;
                                displayName = _strURL.Substring(index, lastIndex);
                            }
                            if (string.IsNullOrEmpty(displayName))
                                displayName = _strURL;
                        }
                        else
                        {
                            index = index + 3;
                            string subString = _strURL.Substring(lastIndex);
                            if (!string.IsNullOrEmpty(subString))
                            {
                                int portIndex = subString.IndexOf("/") + 1;
                                subString = subString.Substring(portIndex);
                                if (!string.IsNullOrEmpty(subString))
                                {
                                    lastIndex = lastIndex + portIndex;
                                    portIndex = subString.IndexOf("/");
                                    lastIndex = lastIndex + portIndex;
                                }
                            }
                            lastIndex = lastIndex - index;
                            displayName = _strURL.Substring(index, lastIndex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("UtilityClass", "ExtractDisplayNameFromWebServiceURL", ex.Message + "------Stack Trace : " + ex.StackTrace, LogType.EXCEPTION);
                displayName = _strURL;
            }
            return displayName;
        }

        /// <summary>
        /// This function will save Project name which was successfully uploaded or downloaded and project details.
        /// </summary>
        public static void saveProjectUsedForUploadDownload(Project _proj)
        {
            try
            {

                // The environment is written before _proj is read, so a null project still updates
                // the environment key, then throws on the second write, which is logged.
                ConfigurationHandler.UpdateConfigFile(ConfigurationHandler.LAST_ENVIRONMENT_MODEL_UPLOAD, ConfigurationHandler.serverDisplayName, true);
                ConfigurationHandler.UpdateConfigFile(ConfigurationHandler.LAST_PROJECT_MODEL_UPLOAD, _proj.ID.ToString(), true);
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload", "saveProjectUsedForUpload", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.EXCEPTION);
            }
        }

        /// <summary>
        /// This function will save Project Directory which was successfully used for downloading viewpoints.
        /// </summary>
        public static void saveDirectoryUsedForDownload(string _strDirectoryPath)
        {
            try
            {
                // Only an existing directory is stored; a missing or empty path is skipped
                // silently, leaving the previous value.
                if (!string.IsNullOrEmpty(_strDirectoryPath) && Directory.Exists(_strDirectoryPath))
                {
                    ConfigurationHandler.UpdateConfigFile(ConfigurationHandler.LAST_FOLDER_MODEL_DOWNLOAD, _strDirectoryPath, true);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("FileUpload", "saveDirectoryUsedForDownload", ex.Message + "------Stacktrace------" + ex.StackTrace, LogType.EXCEPTION);
            }
        }
    }

    /// <summary>
    /// Values are explicit, and Error (2) and ERROR (3) are distinct members. The helpers above log
    /// only EXCEPTION.
    /// </summary>
    public enum LogType
    {
        MESSAGE = 0,
        EXCEPTION = 1,
        Error = 2,
        ERROR = 3,
        SEVERE = 4,
        Mobile = 5,
        Trace = 6,
        Local = 7,
        Desktop = 8
    }
    /// <summary>
    /// Holds a viewpoint's thumbnail image together with its UUId and file name.
    /// </summary>
    public class ViewpointThumbnail
    {
        private System.Drawing.Image m_VPThumbnailImage;
        private string m_UUId;
        private string m_filename;

        public System.Drawing.Image VPThumnail
        {
            get { return m_VPThumbnailImage; }
            set { m_VPThumbnailImage = value; }
        }

        public string UUId
        {
            get { return m_UUId; }
            set { m_UUId = value; }
        }

        public string filename
        {
            get { return m_filename; }
            set { m_filename = value; }
        }

        /// <summary>
        /// The strings start empty rather than null, while the image stays null until it is
        /// assigned.
        /// </summary>
        public ViewpointThumbnail()
        {
            m_UUId = string.Empty;
            m_filename = string.Empty;
        }
    }
}
