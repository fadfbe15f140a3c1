/*
 * Keeps, per user, the last issue form and the last RFI form entered against the current web
 * service, in two local XML files. The two add methods take the shared lock, load or create their
 * file, replace the one record keyed by user name and service URL, and save. The two get methods
 * read that record back one attribute at a time, so a missing attribute costs only that field.
 * Both files sit in a folder under the parent of the roaming application data folder. Their names
 * come from the user name, upper-cased, with any prefix up to the first "||" dropped.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Web.Script.Serialization;
using System.Linq;

namespace UtilityClass
{
    /// <summary>
    /// Instances hold no state of their own; only the static event is shared, across all instances
    /// and across both the issue and the RFI files.
    /// </summary>
    public class LocalDataXml
    {
        /// <summary>
        /// Starts signalled, so the first TakeLock passes at once; TakeLock resets it and
        /// ReleaseLock sets it again. Being static, it makes issue saves and RFI saves wait on each
        /// other, not only calls on one instance.
        /// </summary>
        public static ManualResetEvent localXmlLock = new ManualResetEvent(true);

        /// <summary>
        /// Waits until the event is signalled, then resets it, so later callers block until
        /// ReleaseLock is called. One caller at a time waits, so two can't both pass.
        /// </summary>
        public static void TakeLock()
        {
            // While one thread waits here holding the monitor, later callers queue on the monitor
            // rather than on the event, and each then finds the event already reset.
            lock (localXmlLock)
            {
                localXmlLock.WaitOne();
                localXmlLock.Reset();
            }
        }

        /// <summary>
        /// Called from the add methods' finally blocks, so it runs after a save, after a caught
        /// error and after an early failure alike. A ManualResetEvent has no owning thread, so any
        /// thread can set it.
        /// </summary>
        public static void ReleaseLock()
        {
            localXmlLock.Set();
        }
        /// <summary>
        /// Saves the issue form values as the single record for the current user and service URL.
        /// Returns true once the file is written, and false after a message box and a log entry on
        /// any exception. File name example: for user name "t1||bob", IndexOf gives 2, Substring(4,
        /// 7 - 2 - 2) gives "bob", and the file is BOB_UserDetails.xml.
        /// </summary>
        public bool addUserDetails(Project selectedProject, string description, string title, string result, IssueType issueType, IssueStatus issueStatus, IssueSeverity issueSeverity, IssueResponsibility IssueResp)
        {
            try
            {
                string path = string.Empty;
                // The URL is part of the record key, so pointing the config at another service
                // leads to a separate record for the same user.
                string serviceURL = ConfigurationHandler.GetValueFromConfigFile(ConfigurationHandler.WEBSERVICE_URL);
                // Held until the finally block, so the load, replace and save below run as one
                // step with respect to other add calls.
                TakeLock();

                XElement userDetailsXml = null;
                try
                {
                    // The folder is the parent of the roaming application data folder, plus the
                    // configured relative path and the user name as RemoveTennantIdFromUserName
                    // returns it; it is created on first use.
                    path = Path.Combine(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)),
                        ConfigurationHandler.LOCAL_DATA_PATH + UtilityFunctions.RemoveTennantIdFromUserName(ConfigurationHandler.userName));

                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    // The file name strips everything up to and including the first "||" here and
                    // upper-cases the rest, so user names differing only in case share one file.
                    // The records inside are still told apart by the exact name.
                    userDetailsXml = XElement.Load(Path.Combine(path, (ConfigurationHandler.userName.Contains("||") ? ConfigurationHandler.userName.Substring(ConfigurationHandler.userName.IndexOf("||") + 2, ConfigurationHandler.userName.Length - ConfigurationHandler.userName.IndexOf("||") - 2) : ConfigurationHandler.userName).ToUpper() + "_UserDetails.xml"));

                }
                catch (Exception ex)
                {
                    // Any failure to load ends up here, a missing file and malformed XML alike. A
                    // fresh skeleton with an empty issue list is written over the file, so a file
                    // that fails to parse loses its earlier records.
                    userDetailsXml = XElement.Parse("<NavisworksResponse><NavisworksUserDetails><NavisworksUserDetailsForIssue></NavisworksUserDetailsForIssue></NavisworksUserDetails></NavisworksResponse>");
                    userDetailsXml.Save(Path.Combine(path, (ConfigurationHandler.userName.Contains("||") ? ConfigurationHandler.userName.Substring(ConfigurationHandler.userName.IndexOf("||") + 2, ConfigurationHandler.userName.Length - ConfigurationHandler.userName.IndexOf("||") - 2) : ConfigurationHandler.userName).ToUpper() + "_UserDetails.xml"));
                }

                if (userDetailsXml != null)
                {
                    // The match is exact and case-sensitive on the full user name, prefix
                    // included, and on the service URL. An element lacking either attribute makes
                    // Value throw a NullReferenceException, which the outer catch turns into a
                    // false return.
                    var element = userDetailsXml.Element("NavisworksUserDetails").Element("NavisworksUserDetailsForIssue").Elements("NavisworksIssueDetails")
                        .Where(element1 => element1.Attribute("user").Value == ConfigurationHandler.userName && element1.Attribute("ServerURL").Value == serviceURL).FirstOrDefault();
                    if (element != null)
                    {
                        // Only the first match is removed before a new record is appended, so
                        // records written by this method stay one per user and URL. Attributes of
                        // the old record that the new input leaves out are not carried over.
                        element.Remove();
                    }

                    XElement navisworksIssueDetails = new XElement("NavisworksIssueDetails");

                    navisworksIssueDetails.Add(new XAttribute("user", ConfigurationHandler.userName));
                    // Optional parts are written only when their object is non-null and the value
                    // is non-empty. GetUserDetails reads each of them on its own, so an absent one
                    // just stays at its default.
                    if (selectedProject != null)
                    {
                        if (!string.IsNullOrEmpty(selectedProject.ID.ToString()))
                        {
                            navisworksIssueDetails.Add(new XAttribute("ProjectID", selectedProject.ID.ToString()));
                        }

                        if (!string.IsNullOrEmpty(selectedProject.Name))
                        {
                            navisworksIssueDetails.Add(new XAttribute("Name", selectedProject.Name));
                        }
                        if (!string.IsNullOrEmpty(selectedProject.ProjectCode))
                        {
                            navisworksIssueDetails.Add(new XAttribute("ProjectCode", selectedProject.ProjectCode));
                        }
                    }
                    // These three are written even when empty. A null value makes the XAttribute
                    // constructor throw ArgumentNullException, so the method returns false and the
                    // new record is not saved.
                    navisworksIssueDetails.Add(new XAttribute("Title", title));
                    navisworksIssueDetails.Add(new XAttribute("Description", description));
                    navisworksIssueDetails.Add(new XAttribute("Status", result));

                    if (issueType != null)
                    {
                        if (!string.IsNullOrEmpty(issueType.IssueTypeDesc))
                        {
                            navisworksIssueDetails.Add(new XAttribute("IssueTypeDesc", issueType.IssueTypeDesc));
                        }
                        if (!string.IsNullOrEmpty(issueType.IssueTypeCode))
                        {
                            navisworksIssueDetails.Add(new XAttribute("IssueTypeCode", issueType.IssueTypeCode));
                        }
                    }
                    if (issueStatus != null)
                    {
                        if (!string.IsNullOrEmpty(issueStatus.IssueStatusDesc))
                        {
                            navisworksIssueDetails.Add(new XAttribute("IssueStatusDesc", issueStatus.IssueStatusDesc));
                        }
                        if (!string.IsNullOrEmpty(issueStatus.IssueStatusCode))
                        {
                            navisworksIssueDetails.Add(new XAttribute("IssueStatusCode", issueStatus.IssueStatusCode));
                        }
                    }

                    if (issueSeverity != null)
                    {
                        if (!string.IsNullOrEmpty(issueSeverity.IssueSeverityDesc))
                        {
                            navisworksIssueDetails.Add(new XAttribute("IssueSeverityDesc", issueSeverity.IssueSeverityDesc));
                        }
                        if (!string.IsNullOrEmpty(issueSeverity.IssueSeverityCode))
                        {
                            navisworksIssueDetails.Add(new XAttribute("IssueSeverityCode", issueSeverity.IssueSeverityCode));
                        }
                    }

                    if (IssueResp != null)
                    {
                        if (!string.IsNullOrEmpty(IssueResp.IssueRespContactName))
                        {
                            navisworksIssueDetails.Add(new XAttribute("RespContactName", IssueResp.IssueRespContactName));
                        }
                        if (!string.IsNullOrEmpty(IssueResp.IssueRespContactCode))
                        {
                            navisworksIssueDetails.Add(new XAttribute("RespContactCode", IssueResp.IssueRespContactCode));
                        }
                        if (!string.IsNullOrEmpty(IssueResp.IssueRespAbbrevPartnCode))
                        {
                            navisworksIssueDetails.Add(new XAttribute("RespPartnerCode", IssueResp.IssueRespAbbrevPartnCode));
                        }
                        if (!string.IsNullOrEmpty(IssueResp.IssueRespPartnName))
                        {
                            navisworksIssueDetails.Add(new XAttribute("RespPartnerName", IssueResp.IssueRespPartnName));
                        }
                    }
                    // Always written, so the lookup above finds this record on the next call for
                    // the same user and URL.
                    navisworksIssueDetails.Add(new XAttribute("ServerURL", serviceURL));
                    // Throws if the loaded root lacks NavisworksUserDetails or
                    // NavisworksUserDetailsForIssue, because Element returns null and the chained
                    // call fails; the outer catch then reports failure.
                    userDetailsXml.Element("NavisworksUserDetails").Element("NavisworksUserDetailsForIssue").Add(navisworksIssueDetails);
                }

                // Writes the whole updated tree over the file, using the same name rule as the
                // load.
                userDetailsXml.Save(Path.Combine(path, (ConfigurationHandler.userName.Contains("||") ? ConfigurationHandler.userName.Substring(ConfigurationHandler.userName.IndexOf("||") + 2, ConfigurationHandler.userName.Length - ConfigurationHandler.userName.IndexOf("||") - 2) : ConfigurationHandler.userName).ToUpper() + "_UserDetails.xml"));

                return true;
            }
            catch (Exception ex)
            {
                // The message box is modal and appears before the finally block runs, so other add
                // calls stay blocked on the lock until the user dismisses it.
                MessageBox.Show("An error occured");
                Log.WriteLog("LocalDataXml", "addUserDetails", ex.Message, LogType.EXCEPTION);
                return false;
            }
            finally
            {
                ReleaseLock();
            }
        }

        /// <summary>
        /// Reads back the record addUserDetails saved for the current user and service URL. Returns
        /// null when the file can't be loaded, when no record matches, or on any other exception;
        /// each case but the no-match one is logged. Otherwise it returns a new object filled from
        /// whichever attributes exist.
        /// </summary>
        public UserDetailsForIssueWithStatus GetUserDetails()
        {
            UserDetailsForIssueWithStatus userDetails = null;
            try
            {
                XElement userDetailsXml = null;
                string path = Path.Combine(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)),
                        ConfigurationHandler.LOCAL_DATA_PATH + UtilityFunctions.RemoveTennantIdFromUserName(ConfigurationHandler.userName));
                string serviceURL = ConfigurationHandler.GetValueFromConfigFile(ConfigurationHandler.WEBSERVICE_URL);
                try
                {
                    // Same file name rule as addUserDetails, but here a missing file is only
                    // logged and never created.
                    userDetailsXml = XElement.Load(Path.Combine(path, (ConfigurationHandler.userName.Contains("||") ? ConfigurationHandler.userName.Substring(ConfigurationHandler.userName.IndexOf("||") + 2, ConfigurationHandler.userName.Length - ConfigurationHandler.userName.IndexOf("||") - 2) : ConfigurationHandler.userName).ToUpper() + "_UserDetails.xml"));
                }
                catch (Exception ex)
                {
                    Log.WriteLog("LocalDataXml", "GetUserDetails", ex.Message, LogType.EXCEPTION);
                }

                if (userDetailsXml != null)
                {
                    // Same key as on save; an element without user or ServerURL throws here and
                    // ends in the outer catch, giving null.
                    var navisworksIssueDetails = userDetailsXml.Element("NavisworksUserDetails").Element("NavisworksUserDetailsForIssue").Elements("NavisworksIssueDetails")
                        .Where(element => element.Attribute("user").Value == ConfigurationHandler.userName && element.Attribute("ServerURL").Value == serviceURL).FirstOrDefault();
                    if (navisworksIssueDetails != null)
                    {
                        userDetails = new UserDetailsForIssueWithStatus();
                        // Each attribute is read in its own try. A missing attribute (Attribute
                        // returns null, so Value throws) or a null nested object skips only that
                        // field, which keeps whatever the new object gave it.
                        try
                        {
                            userDetails.project.ProjectCode = navisworksIssueDetails.Attribute("ProjectCode").Value;
                        }
                        catch { }

                        try
                        {
                            long l = 0;
                            // ID is set only when the text parses as a long: "42" sets 42, while
                            // "" or "abc" leaves the ID as it was.
                            if (long.TryParse(navisworksIssueDetails.Attribute("ProjectID").Value, out l))
                            {
                                userDetails.project.ID = l;
                            }
                            l = 0;
                        }
                        catch { }
                        try
                        {
                            userDetails.project.Name = navisworksIssueDetails.Attribute("Name").Value;
                        }
                        catch { }

                        try
                        {
                            userDetails.Title = navisworksIssueDetails.Attribute("Title").Value;
                        }
                        catch { }

                        try
                        {
                            userDetails.Description = navisworksIssueDetails.Attribute("Description").Value;
                        }
                        catch { }

                        try
                        {
                            // The Status attribute holds the result string given to
                            // addUserDetails, and it comes back as Flowstatus.
                            userDetails.Flowstatus = navisworksIssueDetails.Attribute("Status").Value;
                        }
                        catch { }
                        try
                        {
                            // These attribute names must match the ones addUserDetails writes.
                            // Renaming one side alone makes the field silently stay empty, since
                            // the failed read is swallowed.
                            userDetails.IssueSeverity.IssueSeverityCode = navisworksIssueDetails.Attribute("IssueSeverityCode").Value;
                        }
                        catch { }
                        try
                        {
                            userDetails.IssueSeverity.IssueSeverityDesc = navisworksIssueDetails.Attribute("IssueSeverityDesc").Value;
                        }
                        catch { }

                        try
                        {
                            userDetails.IssueStatus.IssueStatusCode = navisworksIssueDetails.Attribute("IssueStatusCode").Value;
                        }
                        catch { }
                        try
                        {
                            userDetails.IssueStatus.IssueStatusDesc = navisworksIssueDetails.Attribute("IssueStatusDesc").Value;
                        }
                        catch { }

                        try
                        {
                            userDetails.IssueType.IssueTypeCode = navisworksIssueDetails.Attribute("IssueTypeCode").Value;
                        }
                        catch { }
                        try
                        {
                            userDetails.IssueType.IssueTypeDesc = navisworksIssueDetails.Attribute("IssueTypeDesc").Value;
                        }
                        catch { }

                        try
                        {
                            // The stored name drops the Issue prefix, so RespContactName maps back
                            // to IssueRespContactName; the next three follow the same pattern.
                            userDetails.IssueResp.IssueRespContactName = navisworksIssueDetails.Attribute("RespContactName").Value;
                        }
                        catch { }
                        try
                        {
                            userDetails.IssueResp.IssueRespContactCode = navisworksIssueDetails.Attribute("RespContactCode").Value;
                        }
                        catch { }
                        try
                        {
                            userDetails.IssueResp.IssueRespAbbrevPartnCode = navisworksIssueDetails.Attribute("RespPartnerCode").Value;
                        }
                        catch { }
                        try
                        {
                            userDetails.IssueResp.IssueRespPartnName = navisworksIssueDetails.Attribute("RespPartnerName").Value;
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("LocalDataXml", "GetUserDetails", ex.Message, LogType.EXCEPTION);
            }

            return userDetails;
        }

        /// <summary>
        /// Same steps as addUserDetails, but for the RFI form. Records are NavisworksRFIDetails
        /// elements under NavisworksUserDetailsForRFI, in a separate _UserDetailsRFI.xml file in
        /// the same folder. It also stores the due date and the answer, and puts an RFI prefix on
        /// the status and responsibility attribute names.
        /// </summary>
        public bool addUserDetailsForRFI(Project selectedProject, string description, string title, IssueStatus _RfiStatus,
            IssueResponsibility _RfiResp, string dueDate, string Answer, string result)
        {
            try
            {
                string path = string.Empty;
                string serviceURL = ConfigurationHandler.GetValueFromConfigFile(ConfigurationHandler.WEBSERVICE_URL);
                TakeLock();

                XElement userDetailsXml = null;
                try
                {
                    path = Path.Combine(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)),
                        ConfigurationHandler.LOCAL_DATA_PATH + UtilityFunctions.RemoveTennantIdFromUserName(ConfigurationHandler.userName));

                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    userDetailsXml = XElement.Load(Path.Combine(path, (ConfigurationHandler.userName.Contains("||") ? ConfigurationHandler.userName.Substring(ConfigurationHandler.userName.IndexOf("||") + 2, ConfigurationHandler.userName.Length - ConfigurationHandler.userName.IndexOf("||") - 2) : ConfigurationHandler.userName).ToUpper() + "_UserDetailsRFI.xml"));
                }
                catch (Exception ex)
                {
                    // As for issues, any load failure writes an empty skeleton over the file, this
                    // time with the RFI list element that the lookup below needs.
                    userDetailsXml = XElement.Parse("<NavisworksResponse><NavisworksUserDetails><NavisworksUserDetailsForRFI></NavisworksUserDetailsForRFI></NavisworksUserDetails></NavisworksResponse>");
                    userDetailsXml.Save(Path.Combine(path, (ConfigurationHandler.userName.Contains("||") ? ConfigurationHandler.userName.Substring(ConfigurationHandler.userName.IndexOf("||") + 2, ConfigurationHandler.userName.Length - ConfigurationHandler.userName.IndexOf("||") - 2) : ConfigurationHandler.userName).ToUpper() + "_UserDetailsRFI.xml"));
                }

                if (userDetailsXml != null)
                {
                    // A root lacking either wrapper element makes Element return null, so the
                    // chained call throws and the method returns false.
                    var element = userDetailsXml.Element("NavisworksUserDetails").Element("NavisworksUserDetailsForRFI").Elements("NavisworksRFIDetails")
                        .Where(element1 => element1.Attribute("user").Value == ConfigurationHandler.userName && element1.Attribute("ServerURL").Value == serviceURL).FirstOrDefault();
                    if (element != null)
                    {
                        element.Remove();
                    }

                    XElement navisworksIssueDetails = new XElement("NavisworksRFIDetails");

                    navisworksIssueDetails.Add(new XAttribute("user", ConfigurationHandler.userName));
                    if (selectedProject != null)
                    {
                        if (!string.IsNullOrEmpty(selectedProject.ID.ToString()))
                        {
                            navisworksIssueDetails.Add(new XAttribute("ProjectID", selectedProject.ID.ToString()));
                        }

                        if (!string.IsNullOrEmpty(selectedProject.Name))
                        {
                            navisworksIssueDetails.Add(new XAttribute("Name", selectedProject.Name));
                        }
                        if (!string.IsNullOrEmpty(selectedProject.ProjectCode))
                        {
                            navisworksIssueDetails.Add(new XAttribute("ProjectCode", selectedProject.ProjectCode));
                        }
                    }
                    // DueDate is optional and stored as the string given. Answer is written
                    // always, so a null answer throws and nothing new is saved.
                    if (!string.IsNullOrEmpty(dueDate))
                    {
                        navisworksIssueDetails.Add(new XAttribute("DueDate", dueDate));
                    }
                    navisworksIssueDetails.Add(new XAttribute("Title", title));
                    navisworksIssueDetails.Add(new XAttribute("Description", description));
                    //added for answer for RFI
                    navisworksIssueDetails.Add(new XAttribute("Answer", Answer));
                    navisworksIssueDetails.Add(new XAttribute("Status", result));

                    if (_RfiStatus != null)
                    {
                        if (!string.IsNullOrEmpty(_RfiStatus.IssueStatusDesc))
                        {
                            // The IssueStatus and IssueResponsibility types are reused for RFIs;
                            // only the attribute names carry the RFI prefix, which
                            // GetUserDetailsRFI must match.
                            navisworksIssueDetails.Add(new XAttribute("RFIStatusDesc", _RfiStatus.IssueStatusDesc));
                        }
                        if (!string.IsNullOrEmpty(_RfiStatus.IssueStatusCode))
                        {
                            navisworksIssueDetails.Add(new XAttribute("RFIStatusCode", _RfiStatus.IssueStatusCode));
                        }
                    }

                    if (_RfiResp != null)
                    {
                        if (!string.IsNullOrEmpty(_RfiResp.IssueRespContactName))
                        {
                            navisworksIssueDetails.Add(new XAttribute("RFIRespContactName", _RfiResp.IssueRespContactName));
                        }
                        if (!string.IsNullOrEmpty(_RfiResp.IssueRespContactCode))
                        {
                            navisworksIssueDetails.Add(new XAttribute("RFIRespContactCode", _RfiResp.IssueRespContactCode));
                        }
                        if (!string.IsNullOrEmpty(_RfiResp.IssueRespAbbrevPartnCode))
                        {
                            navisworksIssueDetails.Add(new XAttribute("RFIRespPartnerCode", _RfiResp.IssueRespAbbrevPartnCode));
                        }
                        if (!string.IsNullOrEmpty(_RfiResp.IssueRespPartnName))
                        {
                            navisworksIssueDetails.Add(new XAttribute("RFIRespPartnerName", _RfiResp.IssueRespPartnName));
                        }
                    }
                    navisworksIssueDetails.Add(new XAttribute("ServerURL", serviceURL));
                    userDetailsXml.Element("NavisworksUserDetails").Element("NavisworksUserDetailsForRFI").Add(navisworksIssueDetails);
                }

                // Overwrites the RFI file only; the issue file is never touched by this method.
                userDetailsXml.Save(Path.Combine(path, (ConfigurationHandler.userName.Contains("||") ? ConfigurationHandler.userName.Substring(ConfigurationHandler.userName.IndexOf("||") + 2, ConfigurationHandler.userName.Length - ConfigurationHandler.userName.IndexOf("||") - 2) : ConfigurationHandler.userName).ToUpper() + "_UserDetailsRFI.xml"));
                return true;
            }
            catch (Exception ex)
            {
                // As in addUserDetails, the dialog shows while the shared lock is still held.
                MessageBox.Show("An error occured");
                Log.WriteLog("LocalDataXml", "addUserDetailsForRFI", ex.Message, LogType.EXCEPTION);
                return false;
            }
            finally
            {
                ReleaseLock();
            }
        }

        /// <summary>
        /// Mirrors GetUserDetails for the RFI file and returns null in the same cases. It also
        /// restores Answer and DueDate, and fills RFIStatus and RFIResp from the RFI-prefixed
        /// attributes.
        /// </summary>
        public UserDetailsWithStatus GetUserDetailsRFI()
        {
            UserDetailsWithStatus userDetails = null;
            try
            {
                XElement userDetailsXml = null;
                string path = Path.Combine(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)),
                        ConfigurationHandler.LOCAL_DATA_PATH + UtilityFunctions.RemoveTennantIdFromUserName(ConfigurationHandler.userName));
                string serviceURL = ConfigurationHandler.GetValueFromConfigFile(ConfigurationHandler.WEBSERVICE_URL);
                try
                {
                    userDetailsXml = XElement.Load(Path.Combine(path, (ConfigurationHandler.userName.Contains("||") ? ConfigurationHandler.userName.Substring(ConfigurationHandler.userName.IndexOf("||") + 2, ConfigurationHandler.userName.Length - ConfigurationHandler.userName.IndexOf("||") - 2) : ConfigurationHandler.userName).ToUpper() + "_UserDetailsRFI.xml"));
                }
                catch (Exception ex)
                {
                    Log.WriteLog("LocalDataXml", "GetUserDetailsRFI", ex.Message, LogType.EXCEPTION);
                }

                if (userDetailsXml != null)
                {
                    var navisworksIssueDetails = userDetailsXml.Element("NavisworksUserDetails").Element("NavisworksUserDetailsForRFI").Elements("NavisworksRFIDetails")
                        .Where(element => element.Attribute("user").Value == ConfigurationHandler.userName && element.Attribute("ServerURL").Value == serviceURL).FirstOrDefault();
                    if (navisworksIssueDetails != null)
                    {
                        userDetails = new UserDetailsWithStatus();
                        try
                        {
                            userDetails.project.ProjectCode = navisworksIssueDetails.Attribute("ProjectCode").Value;
                        }
                        catch { }

                        try
                        {
                            long l = 0;
                            // Same rule as for issues: an ID that does not parse as a long is left
                            // unchanged.
                            if (long.TryParse(navisworksIssueDetails.Attribute("ProjectID").Value, out l))
                            {
                                userDetails.project.ID = l;
                            }
                            l = 0;
                        }
                        catch { }
                        try
                        {
                            userDetails.project.Name = navisworksIssueDetails.Attribute("Name").Value;
                        }
                        catch { }

                        try
                        {
                            userDetails.Title = navisworksIssueDetails.Attribute("Title").Value;
                        }
                        catch { }

                        try
                        {
                            userDetails.Description = navisworksIssueDetails.Attribute("Description").Value;
                        }
                        catch { }
                        try
                        {
                            userDetails.Answer = navisworksIssueDetails.Attribute("Answer").Value;
                        }
                        catch { }

                        try
                        {
                            // Status again holds the result string given on save, not the
                            // RFIStatus code.
                            userDetails.Flowstatus = navisworksIssueDetails.Attribute("Status").Value;
                        }
                        catch { }
                        try
                        {
                            userDetails.RFIStatus.IssueStatusCode = navisworksIssueDetails.Attribute("RFIStatusCode").Value;
                        }
                        catch { }
                        try
                        {
                            userDetails.RFIStatus.IssueStatusDesc = navisworksIssueDetails.Attribute("RFIStatusDesc").Value;
                        }
                        catch { }
                        try
                        {
                            // Read order differs from the write order, but each attribute is
                            // looked up by name, so order does not matter.
                            userDetails.RFIResp.IssueRespContactCode = navisworksIssueDetails.Attribute("RFIRespContactCode").Value;
                        }
                        catch { }

                        try
                        {
                            userDetails.RFIResp.IssueRespContactName = navisworksIssueDetails.Attribute("RFIRespContactName").Value;
                        }
                        catch { }
                        try
                        {
                            userDetails.RFIResp.IssueRespPartnName = navisworksIssueDetails.Attribute("RFIRespPartnerName").Value;
                        }
                        catch { }
                        try
                        {
                            userDetails.RFIResp.IssueRespAbbrevPartnCode = navisworksIssueDetails.Attribute("RFIRespPartnerCode").Value;
                        }
                        catch { }
                        try
                        {
                            // Returned as the stored string without parsing; absent when
                            // addUserDetailsForRFI received an empty one.
                            userDetails.DueDate = navisworksIssueDetails.Attribute("DueDate").Value;
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("LocalDataXml", "GetUserDetailsRFI", ex.Message, LogType.EXCEPTION);
            }

            return userDetails;
        }
    }
}
