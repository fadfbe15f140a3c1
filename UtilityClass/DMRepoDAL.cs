/*
 * Wraps the remote document-management web service for the desktop client. It builds request URLs
 * whose query is a single encrypted, Base64-encoded param value, sends GET, form POST and
 * multipart requests, and turns the XML or JSON replies into project, contact, issue, RFI and
 * document objects. Most synchronous calls follow one pattern: clear the out strings, call GetURL,
 * load the XML, and compare responseDescription with "success"; otherwise they map the numeric
 * code through ErrorCode and fill errmsg. Issue and RFI creation run through asynchronous
 * WebClient posts, whose completion handlers fill the shared public fields and then set
 * mreForUploadDoc. Uploads compress to the temp folder and post through one shared HttpClient,
 * while downloadFile decompresses on a background thread and signals mreForECMDocDownload.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Windows.Forms;
using System.Net;
using System.Xml.Linq;
using System.Text;
using System.Linq;
using CC = UtilityClass.ConfigurationHandler;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing;
using System.Net.Http;
using System.Web.Script.Serialization;
using System.IO.Compression;


namespace UtilityClass
{
    //API layer for DM Repo
    public class DMRepoDAL
    {
        /// <summary>
        /// Service root, rebuilt from configuration by GetURL and by each POST method before use,
        /// so any value assigned by the constructor or from outside lasts only until the next call.
        /// </summary>
        public string BASE_URL;
        /// <summary>
        /// These values come from the reply XML of the most recent issue or RFI creation and are
        /// written by the completion handler. They only describe a given request once
        /// mreForUploadDoc has been set for it, and two requests in flight write into the same
        /// fields.
        /// </summary>
        public string pmObjCount = "";
        public string tempPMObjId = "";
        /// <summary>
        /// issueUUID is written only by the issue handler and RFIUUID only by the RFI handler, so
        /// the one not touched by the latest request keeps its value from an earlier call.
        /// </summary>
        public string issueUUID = "";
        public string RFIUUID = "";
        /// <summary>
        /// Stays null until the first creation reply arrives. The RFI handler strips a
        /// "&amp;noerror" suffix before storing the id; the issue handler stores the id as
        /// received.
        /// </summary>
        public string descid = null;
        /// <summary>
        /// Outcome of the latest asynchronous issue or RFI creation. It holds "success", the server
        /// text for a missing default contact, an ErrorCode message, a fixed fallback text or an
        /// exception message. errTypeForUploadDoc only gets a value when ErrorCode maps a numeric
        /// code.
        /// </summary>
        public string errTypeForUploadDoc = "";
        public string resultForUploadDoc = "";
        public string errMsgUploadDoc = "";
        /// <summary>
        /// Created signalled. Each asynchronous issue or RFI request ends by setting it: the
        /// completion handler does so in its finally block, and the starting method does so in its
        /// catch when the request could not be queued. A caller that resets it before starting a
        /// request can therefore wait on it and then read the reply fields.
        /// </summary>
        public ManualResetEvent mreForUploadDoc = new ManualResetEvent(true);
        /// <summary>
        /// Holds the raw reply of the last UploadFiles call. It is emptied at the start of each
        /// call and stays empty when that call throws.
        /// </summary>
        public string responseFromUploadingAttachmentsAsync = String.Empty;
        /// <summary>
        /// Created signalled and set by downloadFile on every exit path. On a successful download
        /// it is set only after the background decompression finishes, so waiting on it after a
        /// reset means the local file is fully written.
        /// </summary>
        public ManualResetEvent mreForECMDocDownload = new ManualResetEvent(true);
        public delegate void UpdateProgress(int percentProgress);
        /// <summary>
        /// One HttpClient shared by all instances, created lazily under _lockHttpClient and not
        /// disposed here. Because it is shared, per-request data such as credentials goes on the
        /// request content rather than on the client's default headers.
        /// </summary>
        private static HttpClient _httpClient = null;
        private static readonly object _lockHttpClient = new object();
        /// <summary>
        /// Reads the service URL and applies the process-wide proxy choice for WebRequest-based
        /// calls. Because WebRequest.DefaultWebProxy and ServicePointManager are static,
        /// constructing any instance changes the setting for every instance and every other
        /// WebRequest user in the process. Any failure while reading configuration is logged and
        /// leaves the instance usable, since every request method reads the base URL again anyway.
        /// </summary>
        public DMRepoDAL()
        {
            try
            {
                BASE_URL = CC.GetValueFromConfigFile(CC.WEBSERVICE_URL);
                if (BASE_URL != "" && !BASE_URL.EndsWith("/"))
                {
                    BASE_URL += "//";
                }
                // Only the exact text "Yes" turns the proxy on; any other value, including
                // different letter case, takes the branch that removes the default proxy.
                bool IsProxyRequired = false;
                if (CC.GetValueFromConfigFile("IsProxyRequired") == "Yes")
                    IsProxyRequired = true;
                if (IsProxyRequired)
                {
                    // The proxy address is assembled as "host:port" from two configuration keys.
                    // The second WebProxy argument, true, makes requests to local addresses bypass
                    // the proxy.
                    string proxyAddress = CC.GetValueFromConfigFile("ProxyServerIP") + ":" + CC.GetValueFromConfigFile("ProxyServerPort");
                    WebProxy proxy = new WebProxy(proxyAddress, true);
                    // The proxy credentials come from configuration and are attached to the proxy
                    // object, so they are sent to the proxy rather than to the web service.
                    proxy.Credentials = new NetworkCredential(CC.GetValueFromConfigFile("ProxyUserName"), CC.GetValueFromConfigFile("ProxyPassword"));
                    // With Expect100Continue off, POST bodies are sent at once instead of first
                    // waiting for a 100-Continue answer, which some proxies never send. The
                    // setting is static and affects the whole process.
                    System.Net.ServicePointManager.Expect100Continue = false;
                    WebRequest.DefaultWebProxy = proxy;
                }
                else
                {
                    // A null default proxy makes WebRequest-based calls connect directly instead
                    // of through any proxy configured on the machine.
                    WebRequest.DefaultWebProxy = null;
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("DMRepoDAL", "DMRepoDAL", ex.Message, LogType.EXCEPTION);
            }
        }

        // The base URL ends with the "/" that separates it from the method name.
        private static string GetBaseURL()
        {
            // The value is read fresh on each call, so a configuration change takes effect on the
            // next request. A trailing "/" is added when missing, so "svc" becomes "svc/" and
            // method names can be appended directly; an empty value stays empty.
            string baseURL = CC.GetValueFromConfigFile(CC.WEBSERVICE_URL);
            if (baseURL != "" && !baseURL.EndsWith("/")) baseURL += "/";
            return baseURL;
        }

        //Builds the request URL for a web service method with the encrypted parameters
        public string GetURL(string methodName, Dictionary<string, string> args)
        {
            // Joins args in enumeration order. For example, {username=u, password=p} gives
            // "username=u&password=p". That whole string is Triple-DES encrypted, its ASCII bytes
            // are Base64-encoded, and the result is appended as the only query value, param=...,
            // so the server sees no readable argument names or values.
            BASE_URL = GetBaseURL();
            string URL = BASE_URL + methodName + "?";
            string sequence = "";
            try
            {
                // Each pair adds a trailing "&", which the next step removes. With an empty
                // dictionary the sequence stays empty and an empty string is encrypted.
                foreach (KeyValuePair<string, string> item in args)
                    sequence += item.Key + "=" + item.Value + "&";
                if (sequence.EndsWith("&")) sequence = sequence.Remove(sequence.Length - 1);
                string encryptedString = ConfigurationHandler.EncryptStringUsingTripleDES(sequence);
                // The encrypted text is taken as ASCII before Base64 encoding, and the Base64
                // result is appended to the URL without further URL encoding.
                byte[] plainTextBytes = System.Text.Encoding.ASCII.GetBytes(encryptedString);
                string base64EncodedString = System.Convert.ToBase64String(plainTextBytes);
                URL += "param=" + (base64EncodedString);
            }
            catch (Exception ex)
            {
                // If encryption or encoding fails, the returned URL ends at "?" with no param, and
                // callers still send it.
                Log.WriteLog("DMRepoDAL", "GetURL", ex.Message, LogType.EXCEPTION);
            }
            return URL;
        }

        /// <summary>
        /// Creates the shared client the first time it is needed and hands the same instance to
        /// every later upload. The lock prevents two concurrent first calls from each creating a
        /// client. The infinite timeout means a large upload is never cut off by the client itself,
        /// so only the server or the network can end a stalled request. Creation errors are logged
        /// and rethrown, and the upload methods' catch blocks turn them into a Failed result.
        /// </summary>
        private HttpClient GetHttpClient()
        {
            lock (_lockHttpClient)
            {
                try
                {
                    if (_httpClient == null)
                    {
                        Log.WriteLog("DMRepoDAL", "GetHttpClient", "1", LogType.MESSAGE);
                        _httpClient = new HttpClient();
                        _httpClient.Timeout = TimeSpan.FromMilliseconds(Timeout.Infinite);
                        Log.WriteLog("DMRepoDAL", "GetHttpClient", "2", LogType.MESSAGE);
                    }
                    return _httpClient;
                }
                catch (Exception ex)
                {
                    Log.WriteLog("DMRepoDAL", "GetHttpClient", ex.Message, LogType.EXCEPTION);
                    throw;
                }
            }
        }

        /// <summary>
        /// Calls getWebServiceFlags with the given credentials and reports only through the out
        /// strings. result holds "success" or a message, errType is set only when ErrorCode maps a
        /// numeric code, and errmsg holds the server error text or an exception's message with its
        /// stack trace. Any exception, whether from the network, a non-numeric status or a missing
        /// element, ends in the catch with the fixed connection message.
        /// </summary>
        public void GetWebServiceFlags(string userName, string password, out string result, out string errType, out string errmsg)
        {
            errType = "";
            result = "";
            errmsg = "";
            try
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("username", userName);
                args.Add("password", password);
                string methodName = "getWebServiceFlags";
                string URL = GetURL(methodName, args);
                // Only the part before "?" is logged, so the encrypted param carrying the
                // credentials never reaches the log.
                Log.WriteLog("DMRepoDAL", "GetWebServiceFlags", "Request_URL(GET) : " + URL.Split('?')[0], LogType.MESSAGE);
                XElement doc = FetchXmlFromServer(URL);
                // As a side effect, stores a server display name derived from the request URL. Any
                // failure there is swallowed so it cannot change the outcome of the call.
                try { ConfigurationHandler.serverDisplayName = UtilityFunctions.ExtractDisplayNameFromWebServiceURL(URL); }
                catch { }
                if (doc != null)
                {
                    XNamespace NPSLOCAL = doc.GetDefaultNamespace();
                    // Lookups are prefixed with the reply's default namespace, so replies with and
                    // without a namespace declaration both resolve.
                    string val = doc.Element(NPSLOCAL + "responseDescription").Value;
                    Log.WriteLog("DMRepoDAL", "getWebServiceFlags", "Method Response: " + val, LogType.MESSAGE);
                    if (val == "success")
                    {
                        result = val;
                    }
                    else
                    {
                        errmsg = doc.Element(NPSLOCAL + "errormsg").Value;
                        if (!string.IsNullOrEmpty(val))
                        {
                            // A non-success responseDescription is expected to be a numeric code:
                            // "4" is passed as 4 to ErrorCode, which returns the user text and
                            // sets errType. A non-numeric value makes Convert.ToInt32 throw, and
                            // the catch reports the connection message.
                            result = ErrorCode.GetErrorCodeString(Convert.ToInt32(val), out errType);
                        }
                        else
                            result = "Cannot complete this operation.";
                        Log.WriteLog("DMRepoDAL", "getWebServiceFlags", "Result: " + result + "Error Msg: " + errmsg, LogType.MESSAGE);
                    }
                }
                else
                    result = "Cannot complete this operation.";
                doc.RemoveAll();
            }
            catch (Exception ex)
            {
                errmsg = ex.Message + Environment.NewLine + ex.StackTrace;
                Log.WriteLog("DMRepoDAL", "GetWebServiceFlags", ex.Message, LogType.EXCEPTION);
                result = "Not able to connect with SylaRo server. Please try later.";
            }
        }

        //Fetches XML from the specified URL
        private XElement FetchXmlFromServer(string serviceURL)
        {
            // Downloads the whole reply as one string with a short-lived WebClient and parses it.
            // On return the element is never null, because a download or parse failure is logged,
            // with the URL cut before its query, and rethrown to the calling method's catch.
            try
            {
                XElement doc = null;
                using (WebClient client = new WebClient())
                {
                    string content = client.DownloadString(serviceURL);
                    doc = XElement.Parse(content);
                }
                return doc;
            }
            catch (Exception exc)
            {
                Log.WriteLog("DMRepoDAL", "FetchXmlFromServer", "URL: " + serviceURL.Split('?')[0] + exc.Message + " --Stack Trace-- " + exc.StackTrace, LogType.EXCEPTION);
                throw exc;
            }
        }

        //Fetches a List containing all the projects
        public List<Project> GetProjectList(string userName, string password, out string result, out string errType, out string errmsg)//gets the project list
        {
            errType = "";
            result = "";
            errmsg = "";
            // This list is returned on every path. It is empty when the reply has no rows or the
            // first row fails, holds the rows before the failing one when a later row fails, and
            // holds whatever was added before an exception.
            List<Project> proj = new List<Project>();
            try
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("username", userName);
                args.Add("password", password);
                string methodName = "getProjects";
                string URL = GetURL(methodName, args);
                Log.WriteLog("DMRepoDAL", "getProjects", "Request_URL(GET) : " + URL.Split('?')[0], LogType.MESSAGE);
                XElement doc = FetchXmlFromServer(URL);
                if (doc != null)
                {
                    XNamespace NPSLOCAL = doc.GetDefaultNamespace();
                    string response = "";
                    // Every child of the root is read as one project row, and casting a missing
                    // element to string gives null instead of throwing. The query is lazy, so
                    // Count() and the foreach each evaluate it again over the same parsed
                    // document.
                    var projectRows = doc.Elements().Select(
                              type => new
                              {
                                  ID = (string)type.Element(NPSLOCAL + "ecmpProjOraseq"),
                                  Name = (string)type.Element(NPSLOCAL + "ecmpProjName"),
                                  ProjCode = (string)type.Element(NPSLOCAL + "ecmpProjCode"),
                                  Response = (string)type.Element(NPSLOCAL + "ecmpResponseDescription"),
                                  errorMsg = (string)type.Element(NPSLOCAL + "ecmErrorMsg")
                              });
                    // No rows means neither projects nor a status, so only result gets a fixed
                    // text and errmsg stays empty.
                    if (projectRows.Count() == 0)
                    {
                        result = "Not able to get the project list from server.";
                        return proj;
                    }
                    foreach (var v in projectRows)
                    {
                        response = v.Response;
                        // Each row carries its own status. The first non-success row stops the
                        // loop, maps its code and returns the projects added so far; for example,
                        // rows success, success, "4" return two projects with result taken from
                        // ErrorCode(4).
                        if (response != "success")
                        {
                            //ex: error code = 4, response = error
                            errmsg = v.errorMsg;
                            if (!string.IsNullOrEmpty(response))
                            {
                                result = ErrorCode.GetErrorCodeString(Convert.ToInt32(response), out errType);
                            }
                            else
                                result = "Cannot complete this operation.";
                            Log.WriteLog("DMRepoDAL", "getProjects", "Method Response: " + response + "Error MSG: " + errmsg, LogType.MESSAGE);
                            return proj;
                        }
                        //Populate the list with the received data
                        proj.Add(new Project(
                                Convert.ToInt64(v.ID),
                                v.Name,
                                v.ProjCode)
                            );
                    }
                    Log.WriteLog("DMRepoDAL", "getProjects", "Method Response: " + response, LogType.MESSAGE);
                    // Every row has passed the status check by this point, so response holds the
                    // last row's "success".
                    if (response == "success")
                        result = response;
                }
                else
                    result = "Cannot complete this operation.";
            }
            catch (Exception e)
            {
                errmsg = e.Message + Environment.NewLine + e.StackTrace;
                Log.WriteLog("DMRepoDAL", "GetProjectList", e.Message, LogType.EXCEPTION);
                // Only these two exception texts become the fixed connection message. Any other
                // failure, such as a bad row value, is passed back as its raw message.
                if (e.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || e.Message.Contains("Unable to connect to the remote server")) result = "Not able to connect with SylaRo server. Please try later.";
                else result = e.Message;
            }
            return proj;
        }

        //Create Issue
        public void createOnlyIssues(string userName, string password, long id, string docname, string description, out string result, out string errType, out string errmsg)
        {
            // The out values are only filled when the request cannot even be queued. The server's
            // answer arrives later in wc_UploadStringCompletedForUploadIssue, which fills
            // resultForUploadDoc and the issue fields, so callers read those after mreForUploadDoc
            // is set.
            errType = "";
            result = "";
            errmsg = "";
            try
            {
                BASE_URL = GetBaseURL();
                Uri uri = new Uri(BASE_URL + "createOnlyIssue");
                // Unlike GetURL, each credential is encrypted and Base64-encoded on its own and
                // then URL-encoded, because it travels in a form body where a Base64 "+" would
                // otherwise be decoded as a space.
                string userNametemp = ConfigurationHandler.EncryptStringUsingTripleDES(userName);
                string userNameBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(userNametemp));
                string passwordtemp = ConfigurationHandler.EncryptStringUsingTripleDES(password);
                string passwordBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(passwordtemp));
                StringBuilder sbParams = new StringBuilder();
                sbParams.Append("username=" + HttpUtility.UrlEncode(userNameBase64));
                sbParams.Append("&password=" + HttpUtility.UrlEncode(passwordBase64));
                // Every field value is URL-encoded, so spaces, ampersands and non-ASCII text in
                // the title or description survive the form encoding. The body is sent as UTF-8,
                // as set on wc.Encoding.
                sbParams.Append("&projectId=" + HttpUtility.UrlEncode(id.ToString()));
                sbParams.Append("&title=" + HttpUtility.UrlEncode(docname));
                sbParams.Append("&description=" + HttpUtility.UrlEncode(description));
                WebClient wc = new WebClient();
                wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                // The lambda captures id for the shared completion handler. It runs when the
                // upload completes, after this method has already returned.
                wc.UploadStringCompleted += (sender, e) => wc_UploadStringCompletedForUploadIssue(sender, e, id);
                wc.Encoding = System.Text.Encoding.UTF8;
                // Returns at once. Connection failures and HTTP errors are not thrown here; they
                // reach the completion handler through e.Error.
                wc.UploadStringAsync(uri, "POST", sbParams.ToString());
            }
            catch (Exception e)
            {
                // Reached only for failures before the request is queued, such as an invalid base
                // URL. Setting mreForUploadDoc releases a waiting caller, since no completion
                // handler will run for this request.
                errmsg = e.Message + Environment.NewLine + e.StackTrace;
                if (e.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || e.Message.Contains("Unable to connect to the remote server"))
                {
                    result = "Not able to connect with SylaRo server. Please try later.";
                }
                else
                {
                    while (e.InnerException != null) e = e.InnerException;
                }
                // For failures other than the two connection texts, e has just been replaced by
                // its innermost exception, so the log shows the root cause.
                Log.WriteLog("DMRepoDAL", "createOnlyIssues", e.Message, LogType.EXCEPTION);
                mreForUploadDoc.Set();
            }
        }
        /// <summary>
        /// Completion handler shared by both issue creation methods. It parses the reply XML,
        /// copies the new issue's sequence, count, id and unique identifier into the public fields,
        /// and then derives resultForUploadDoc from responseDescription. The finally block sets
        /// mreForUploadDoc on success, server error and exception alike, so a waiting caller is
        /// always released.
        /// </summary>
        private void wc_UploadStringCompletedForUploadIssue(object sender, UploadStringCompletedEventArgs e, long id)
        {
            try
            {
                try
                {
                    // The error is only logged here. Reading e.Result afterwards rethrows it
                    // wrapped in a TargetInvocationException, which the catch below unwraps to its
                    // root cause for resultForUploadDoc.
                    if (e.Error != null)
                    {
                        Log.WriteLog("DMRepoDAL", "wc_UploadStringCompletedForUploadIssue", "Upload Failed : " + ((WebClient)sender).Headers["fileName"] + " Error : " + e.Error.ToString(), LogType.EXCEPTION);
                    }
                    if (e.Result != null)
                    {
                        // The reply string is encoded back to UTF-8 bytes and read through a
                        // stream to build the XElement. Elements are looked up without a namespace
                        // here, unlike the GET readers.
                        byte[] bResult = Encoding.UTF8.GetBytes(e.Result);
                        MemoryStream ms = new MemoryStream(bResult);
                        StreamReader sr = new StreamReader(ms);
                        XElement doc = XElement.Load(sr);
                        if (doc != null)
                        {
                            string response = doc.Element("responseDescription").Value;
                            Log.WriteLog("DMRepoDAL", "createIssue", "Response : " + response, LogType.MESSAGE);

                            // These four values are copied before the status is checked, so the
                            // reply must contain all of them even on failure. A missing one
                            // throws, and the catch reports the exception message instead of the
                            // server's code.
                            tempPMObjId = doc.Element("ecmIssueOraseq").Value;
                            pmObjCount = doc.Element("ecmIssueCount").Value;
                            descid = doc.Element("ecmIssueId").Value;
                            issueUUID = doc.Element("ecmIssueUniqueIdentifier").Value;

                            if (response != "success")
                            {
                                //ex: error code = 4, response = error
                                if (response.Contains("Default Issue contact not specified"))
                                {
                                    resultForUploadDoc = response;
                                }
                                else
                                {
                                    errMsgUploadDoc = doc.Element("ecmErrorMsg").Value;
                                    if (!string.IsNullOrEmpty(response))
                                    {
                                        resultForUploadDoc = ErrorCode.GetErrorCodeString(Convert.ToInt32(response), out errTypeForUploadDoc);
                                    }
                                    else
                                        resultForUploadDoc = "Cannot complete this operation.";
                                    Log.WriteLog("DMRepoDAL", "wc_UploadStringCompletedForUploadIssue", "Result : " + resultForUploadDoc + "Error MSG:" + errMsgUploadDoc, LogType.MESSAGE);
                                }
                            }
                            if (response == "success")
                            {
                                resultForUploadDoc = response;
                            }
                        }
                        else
                            resultForUploadDoc = "Cannot complete this operation.";
                    }
                    else
                        resultForUploadDoc = "Cannot complete this operation.";
                }
                catch (Exception exc)
                {
                    errMsgUploadDoc = exc.Message + Environment.NewLine + exc.StackTrace;
                    // Only the outer exception's message is checked against the two connection
                    // texts. Otherwise the innermost exception's message becomes the result, for
                    // example the WebException text of a failed upload.
                    if (exc.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || exc.Message.Contains("Unable to connect to the remote server"))
                    {
                        resultForUploadDoc = "Not able to connect with SylaRo server. Please try later.";
                    }
                    else
                    {
                        while (exc.InnerException != null) exc = exc.InnerException;
                        resultForUploadDoc = exc.Message;
                    }
                    Log.WriteLog("DMRepoDAL", "wc_UploadStringCompletedForUploadIssue", exc.Message, LogType.EXCEPTION);
                }
            }
            finally
            {
                // Runs on every outcome of the handler, so each completed request sets
                // mreForUploadDoc once.
                mreForUploadDoc.Set();
            }

        }


        //Create RFI
        public void creatOnlyRfiV2(string userName, string password, long id, string subject, string question, string status, DateTime dueDate, string answer,
            string contactCode, string partnerTypeCode, string partnerCode, out string result, out string errType, out string errmsg)
        {
            // As with issue creation, the out values only report failures to start the post. The
            // server's answer is processed later by wc_UploadStringCompletedForUploadRfi, which
            // fills the shared reply fields and sets mreForUploadDoc.
            errType = "";
            result = "";
            errmsg = "";

            try
            {
                BASE_URL = GetBaseURL();
                Uri uri = new Uri(BASE_URL + "createOnlyRfiV2");
                string userNametemp = ConfigurationHandler.EncryptStringUsingTripleDES(userName);
                string userNameBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(userNametemp));
                string passwordtemp = ConfigurationHandler.EncryptStringUsingTripleDES(password);
                string passwordBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(passwordtemp));

                Log.WriteLog("DMRepoDAL", "creatOnlyRfi", "creatOnlyRfi called for project Id = " + id + "title = " + subject, LogType.MESSAGE);
                // The due date is sent with a two-digit day, a three-letter English month
                // abbreviation and a two-digit year. InvariantCulture keeps it independent of the
                // machine's regional settings.
                var dueDateString = dueDate.ToString("dd-MMM-yy", System.Globalization.CultureInfo.InvariantCulture);
                StringBuilder sbParams = new StringBuilder();
                sbParams.Append("username=" + HttpUtility.UrlEncode(userNameBase64));
                sbParams.Append("&password=" + HttpUtility.UrlEncode(passwordBase64));
                sbParams.Append("&projectId=" + HttpUtility.UrlEncode(id.ToString()));
                sbParams.Append("&subject=" + HttpUtility.UrlEncode(subject));
                sbParams.Append("&question=" + HttpUtility.UrlEncode(question));
                sbParams.Append("&answer=" + HttpUtility.UrlEncode(answer));
                sbParams.Append("&status=" + HttpUtility.UrlEncode(status));
                sbParams.Append("&dueDate=" + HttpUtility.UrlEncode(dueDateString));
                // The contact code is sent under the form key "responsibility"; the partner type
                // and partner code follow under their own keys.
                sbParams.Append("&responsibility=" + HttpUtility.UrlEncode(contactCode));
                sbParams.Append("&partnerTypeCode=" + HttpUtility.UrlEncode(partnerTypeCode));
                sbParams.Append("&partnerCode=" + HttpUtility.UrlEncode(partnerCode));
                WebClient wc = new WebClient();
                wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                // Completion goes to the RFI handler, which reads the RFI-specific reply elements
                // and sets RFIUUID instead of issueUUID.
                wc.UploadStringCompleted += (sender, e) => wc_UploadStringCompletedForUploadRfi(sender, e, id);
                wc.Encoding = System.Text.Encoding.UTF8;
                wc.UploadStringAsync(uri, "POST", sbParams.ToString());

            }
            catch (Exception e)
            {
                // Unlike the issue methods, this catch also sets result to the innermost
                // exception's message for failures other than the two connection texts.
                errmsg = e.Message + Environment.NewLine + e.StackTrace;
                if (e.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || e.Message.Contains("Unable to connect to the remote server")) result = "Not able to connect with SylaRo server. Please try later.";
                else
                {
                    while (e.InnerException != null) e = e.InnerException;
                    result = e.Message;
                }
                Log.WriteLog("DMRepoDAL", "creatOnlyRfi", e.Message, LogType.EXCEPTION);
                mreForUploadDoc.Set();
            }
        }
        /// <summary>
        /// Completion handler for creatOnlyRfiV2. It follows the same flow as the issue handler but
        /// reads the ecmRfi* elements, stores RFIUUID, and logs the whole reply XML before mapping
        /// a non-success status. mreForUploadDoc is set in finally on every outcome.
        /// </summary>
        private void wc_UploadStringCompletedForUploadRfi(object sender, UploadStringCompletedEventArgs e, long id)
        {
            try
            {
                try
                {
                    if (e.Error != null)
                    {
                        Log.WriteLog("DMRepoDAL", "wc_UploadStringCompletedForUploadRfi", "Upload Failed : " + ((WebClient)sender).Headers["fileName"] + " Error : " + e.Error.ToString(), LogType.EXCEPTION);
                    }
                    if (e.Result != null)
                    {
                        byte[] bResult = Encoding.UTF8.GetBytes(e.Result);
                        MemoryStream ms = new MemoryStream(bResult);
                        StreamReader sr = new StreamReader(ms);
                        XElement doc = XElement.Load(sr);
                        if (doc != null)
                        {
                            string response = doc.Element("responseDescription").Value;
                            Log.WriteLog("DMRepoDAL", "wc_UploadStringCompletedForUploadRfi", "Response : " + response, LogType.MESSAGE);

                            tempPMObjId = doc.Element("ecmRfiOraseq").Value;
                            descid = doc.Element("ecmrfiRfiId").Value;
                            // The RFI id may arrive with a "&noerror" suffix, which is removed;
                            // for example "R-12&noerror" is stored as "R-12".
                            descid = descid.Replace("&noerror", "");
                            pmObjCount = doc.Element("ecmRfiCount").Value;
                            RFIUUID = doc.Element("ecmRfiUniqueIdentifier").Value;

                            if (response != "success")
                            {
                                //ex: error code = 4, response = error
                                if (doc != null)
                                {
                                    Log.WriteLog("DMRepoDAL", "wc_UploadStringCompletedForUploadRfi", "Response xml = " + doc.ToString(), LogType.MESSAGE);
                                }
                                else
                                {
                                    Log.WriteLog("DMRepoDAL", "wc_UploadStringCompletedForUploadRfi", "Response xml is null", LogType.MESSAGE);
                                }
                                // The missing-default-RFI-contact text is passed through as the
                                // result unmapped, like the contact case in the issue handler.
                                if (response.Contains("Default RFI contact not specified"))
                                {
                                    resultForUploadDoc = response;
                                }
                                else
                                {
                                    errMsgUploadDoc = doc.Element("ecmErrorMsg").Value;
                                    if (!string.IsNullOrEmpty(response))
                                    {
                                        resultForUploadDoc = ErrorCode.GetErrorCodeString(Convert.ToInt32(response), out errTypeForUploadDoc);
                                    }
                                    else
                                        resultForUploadDoc = "Cannot complete this operation.";
                                    Log.WriteLog("DMRepoDAL", "wc_UploadStringCompletedForUploadRfi", "Result : " + resultForUploadDoc + "Error MSG:" + errMsgUploadDoc, LogType.MESSAGE);

                                }
                            }
                            if (response == "success")
                            {
                                resultForUploadDoc = response;
                            }
                        }
                        else
                            resultForUploadDoc = "Cannot complete this operation.";
                    }
                    else
                        resultForUploadDoc = "Cannot complete this operation.";
                }
                catch (Exception exc)
                {
                    errMsgUploadDoc = exc.Message + Environment.NewLine + exc.StackTrace;
                    if (exc.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || exc.Message.Contains("Unable to connect to the remote server"))
                    {
                        resultForUploadDoc = "Not able to connect with SylaRo server. Please try later.";
                    }
                    else
                    {
                        while (exc.InnerException != null) exc = exc.InnerException;
                        resultForUploadDoc = exc.Message;
                    }
                    Log.WriteLog("DMRepoDAL", "wc_UploadStringCompletedForUploadRfi", exc.Message, LogType.EXCEPTION);
                }
            }
            finally
            {
                mreForUploadDoc.Set();
            }

        }

        /* *
         * Returns a list of project contact containing ProjectContact objects (filled partially)
         * */
        public List<ProjectContact> getProjectSpecificContacts(string userName, string password, string projectId)
        {
            try
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("username", userName);
                args.Add("password", password);
                args.Add("projectId", projectId);
                string methodName = "getPmContacts";
                string URL = GetURL(methodName, args);
                // The method returns null on every failure, after showing an ErrorBox, and a
                // possibly empty list otherwise, so callers must check for null and not just for
                // an empty list. Each contact is only partly filled: an element absent from the
                // reply leaves that property at its default.
                List<ProjectContact> lstProjectContact = new List<ProjectContact>();

                // XElement.Load fetches the URL directly, without FetchXmlFromServer's logging.
                // Network and parse errors therefore arrive in this method's catch, where the
                // inner exception message is shown to the user.
                XElement doc = XElement.Load(URL);
                if (doc != null)
                {
                    XNamespace NPSLOCAL = doc.GetDefaultNamespace();
                    foreach (XElement contact in doc.Elements(NPSLOCAL + "EcmProjectcontactUser"))
                    {
                        ProjectContact projectContact = new ProjectContact();
                        // The status is checked for each contact. The first non-success row shows
                        // the server's code and error text in a dialog, logs the whole reply and
                        // discards the contacts already read by returning null.
                        if (contact.Element(NPSLOCAL + "ecmResponseDescription").Value != "success")
                        {
                            string errorMessage = contact.Element(NPSLOCAL + "ecmErrorMsg").Value;
                            ErrorBox.Show("SylaRo ECM", contact.Element(NPSLOCAL + "ecmResponseDescription").Value, errorMessage, SystemIcons.Error);
                            Log.WriteLog("DMRepoDAL", "getProjectSpecificContacts", doc.ToString(), LogType.MESSAGE);
                            return null;
                        }
                        // ProjectId comes from the argument rather than the reply, so every
                        // contact carries the id that was requested.
                        projectContact.ProjectId = projectId;
                        if (contact.Element(NPSLOCAL + "pmpcContactCode") != null)
                            projectContact.ContactCode = contact.Element(NPSLOCAL + "pmpcContactCode").Value;
                        if (contact.Element(NPSLOCAL + "pmpcPrefixName") != null)
                            projectContact.PrefixName = contact.Element(NPSLOCAL + "pmpcPrefixName").Value;
                        if (contact.Element(NPSLOCAL + "pmpcPmRoleCode") != null)
                            projectContact.PMRoleCode = contact.Element(NPSLOCAL + "pmpcPmRoleCode").Value;
                        if (contact.Element(NPSLOCAL + "pmpcEmail") != null)
                            projectContact.Email = contact.Element(NPSLOCAL + "pmpcEmail").Value;
                        if (contact.Element(NPSLOCAL + "pmpcMiddleName") != null)
                            projectContact.MiddleName = contact.Element(NPSLOCAL + "pmpcMiddleName").Value;
                        if (contact.Element(NPSLOCAL + "pmpcLastName") != null)
                            projectContact.LastName = contact.Element(NPSLOCAL + "pmpcLastName").Value;
                        if (contact.Element(NPSLOCAL + "pmpcPartnCode") != null)
                            projectContact.PartnCode = contact.Element(NPSLOCAL + "pmpcPartnCode").Value;
                        if (contact.Element(NPSLOCAL + "pmpcAbbrevPartnCode") != null)
                            projectContact.AbbrevPartnCode = contact.Element(NPSLOCAL + "pmpcAbbrevPartnCode").Value;
                        if (contact.Element(NPSLOCAL + "pmpcContactName") != null)
                            projectContact.ContactName = contact.Element(NPSLOCAL + "pmpcContactName").Value;
                        if (contact.Element(NPSLOCAL + "pmpcFirstName") != null)
                            projectContact.FirstName = contact.Element(NPSLOCAL + "pmpcFirstName").Value;
                        if (contact.Element(NPSLOCAL + "pmpcPartnTypeCode") != null)
                            projectContact.PartnTypeCode = contact.Element(NPSLOCAL + "pmpcPartnTypeCode").Value;
                        if (contact.Element(NPSLOCAL + "pmpcPartnName") != null)
                            projectContact.PartnName = contact.Element(NPSLOCAL + "pmpcPartnName").Value;
                        lstProjectContact.Add(projectContact);
                    }
                }
                else
                {
                    return null;
                }
                return lstProjectContact;
            }
            catch (Exception exc)
            {
                // Substitutes the text "NULL" when there is no inner exception, so both the dialog
                // and the log always have a second message.
                string innerExceptionMessage = exc.InnerException != null ? exc.InnerException.Message : "NULL";
                ErrorBox.Show("SylaRo ECM", exc.Message, innerExceptionMessage, SystemIcons.Error);
                Log.WriteLog("DMRepoDAL", "getProjectSpecificContacts", exc.Message + " --Inner Exeption : " + innerExceptionMessage, LogType.EXCEPTION);
                return null;
            }
        }

        //Fetches the URL for the associated project Url
        public string GetPMItemJSPURL(string userName, string password, string objectType, string objectOraseq, out string result, out string errType, out string errmsg)
        {
            // Returns ecmObjectUrl, which is read before the status is checked. A reply that
            // carries both an error code and a URL therefore returns the URL alongside the error
            // result. jspURL stays empty when the element is missing or any exception occurs.
            string jspURL = "";
            errType = "";
            result = "";
            errmsg = "";
            try
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("username", userName);
                args.Add("password", password);
                // pObjectType and pObjectId name the item whose URL the server should build.
                args.Add("pObjectType", objectType);
                args.Add("pObjectId", objectOraseq);
                string methodName = "createURL";
                string URL = GetURL(methodName, args);
                Log.WriteLog("DMRepoDAL", "GetPMItemJSPURL", "Request_URL(GET) : " + URL.Split('?')[0], LogType.MESSAGE);
                XElement doc = FetchXmlFromServer(URL);
                if (doc != null)
                {
                    XNamespace NPSLOCAL = doc.GetDefaultNamespace();
                    string response = doc.Element(NPSLOCAL + "responseDescription").Value;
                    Log.WriteLog("DMRepoDAL", "createURL", "Response : " + response, LogType.MESSAGE);
                    jspURL = doc.Element(NPSLOCAL + "ecmObjectUrl").Value;
                    if (response == "success")
                        result = response;
                    else
                    {
                        errmsg = doc.Element(NPSLOCAL + "ecmErrorMsg").Value;
                        if (!string.IsNullOrEmpty(response))
                        {
                            result = ErrorCode.GetErrorCodeString(Convert.ToInt32(response), out errType);
                        }
                        else
                        {
                            result = "Cannot complete this operation.";
                        }
                        Log.WriteLog("DMRepoDAL", "GetPMItemJSPURL", "Method Response: " + response + "Error MSG: " + errmsg, LogType.MESSAGE);
                    }
                }
                else
                    result = "Cannot complete this operation.";
            }
            catch (Exception ex)
            {
                errmsg = ex.Message + Environment.NewLine + ex.StackTrace;
                if (ex.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || ex.Message.Contains("Unable to connect to the remote server"))
                    result = "Not able to connect with SylaRo server. Please try later.";
                else
                    result = ex.Message;
                Log.WriteLog("DMRepoDAL", "GetPMItemJSPURL", ex.Message, LogType.EXCEPTION);
            }
            return jspURL;
        }

        /* *
         * Upload attachments
         * */
        public void UploadFiles(string sUploadFilePath, NameValueCollection values)
        {
            try
            {
                // Clearing the field first means a failed call leaves "" behind rather than the
                // previous file's reply.
                responseFromUploadingAttachmentsAsync = "";
                Uri uri = new Uri(GetBaseURL() + "createAsyncAttachment");
                MultipartPost mpPost = new MultipartPost();
                //Upload the files
                byte[] fileContent = System.IO.File.ReadAllBytes(sUploadFilePath);
                // The whole file is read into memory and sent as the single "file" part with a
                // generic binary content type, under the file name taken from the path.
                Dictionary<string, object> dctFormData = new Dictionary<string, object>();

                dctFormData.Add("file", new MultipartPost.FileParameter(fileContent, Path.GetFileName(sUploadFilePath), "application/octet-stream"));

                // Metadata travels as request headers copied from values by key. A key absent from
                // the NameValueCollection gives a null entry here.
                Dictionary<string, string> optionalHeaders = new Dictionary<string, string>
                {
                    { "username",values["username"] },
                    { "password",values["password"] },
                    { "itemId",values["itemId"] },
                    { "itemCode",values["itemCode"] },
                    { "docTypeCode",values["docTypeCode"] },
                    { "projectId",values["projectId"] },
                    { "docTitle",values["docTitle"] },
                    { "fileName",values["fileName"] },
                    { "file_modified_date",values["file_modified_date"] },
                    { "uuid",values["uuid"] },
                    { "source",values["source"] }
                };

                // Posts synchronously through MultipartPost, passing values["fileName"] separately
                // as well as inside the header set. Any failure is logged and swallowed, so the
                // caller only learns of it from an empty responseFromUploadingAttachmentsAsync.
                string response = mpPost.MultipartFormDataPost(uri.ToString(), dctFormData, null, values["fileName"], optionalHeaders);

                responseFromUploadingAttachmentsAsync = response;
            }
            catch (Exception exc)
            {
                Log.WriteLog("DMRepoDAL", "UploadFiles", exc.Message + " --Stack Trace-- " + exc.StackTrace, LogType.EXCEPTION);
            }
        }

        /// <summary>
        /// Asks getObjectConfigDocType for the default document type of an object type within a
        /// project and returns ecmObjDfltDocType, or "" after an exception. The value is read
        /// before the status is checked, so a reply without that element ends in the catch even
        /// when it carries an error code, and result then holds the exception message.
        /// </summary>
        public string GetProjectDefaultFolder(string userName, string password, string projectId, string objectCode, out string result, out string errType, out string errmsg)
        {
            string DefaultFolder = "";
            errType = "";
            result = "";
            errmsg = "";
            try
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("username", userName);
                args.Add("password", password);
                args.Add("pObjectType", objectCode);
                args.Add("projectId", projectId);
                string methodName = "getObjectConfigDocType";
                string URL = GetURL(methodName, args);
                Log.WriteLog("DMRepoDAL", "GetProjectDefaultFolder", "Request_URL(GET) : " + URL.Split('?')[0], LogType.MESSAGE);
                XElement doc = FetchXmlFromServer(URL);

                if (doc != null)
                {
                    XNamespace NPSLOCAL = doc.GetDefaultNamespace();
                    string response = doc.Element(NPSLOCAL + "responseDescription").Value;
                    Log.WriteLog("DMRepoDAL", "getObjectConfigDocType", "Response : " + response, LogType.MESSAGE);
                    DefaultFolder = doc.Element(NPSLOCAL + "ecmObjDfltDocType").Value;
                    if (response == "success")
                        result = response;
                    else
                    {
                        errmsg = doc.Element(NPSLOCAL + "ecmErrorMsg").Value;
                        if (!string.IsNullOrEmpty(response))
                        {
                            result = ErrorCode.GetErrorCodeString(Convert.ToInt32(response), out errType);
                        }
                        else
                        {
                            result = "Cannot complete this operation.";
                        }
                        Log.WriteLog("DMRepoDAL", "GetProjectDefaultFolder", "Method Response: " + response + "Error MSG: " + errmsg, LogType.MESSAGE);
                    }
                }
                else
                    result = "Cannot complete this operation.";
            }
            catch (Exception ex)
            {
                errmsg = ex.Message + Environment.NewLine + ex.StackTrace;
                if (ex.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || ex.Message.Contains("Unable to connect to the remote server"))
                    result = "Not able to connect with SylaRo server. Please try later.";
                else
                    result = ex.Message;
                Log.WriteLog("DMRepoDAL", "GetProjectDefaultFolder", ex.Message, LogType.EXCEPTION);
            }
            return DefaultFolder;
        }


        /// <summary>
        /// GZip-compresses a file into the temp folder and returns the new path. The file name is
        /// sanitized and then URL-encoded before ".gz" is added; for example, "my plan?.pdf"
        /// becomes "my plan .pdf" and then "my+plan+.pdf.gz". The path is returned even when
        /// compression fails, and File.Create overwrites an earlier file with the same encoded
        /// name. The upload methods delete this file in their finally blocks.
        /// </summary>
        public String CompressFile(String path)
        {
            string file = System.Web.HttpUtility.UrlEncode(SanitizeFileName(Path.GetFileName(path)));
            string newFile = Path.GetDirectoryName(path) + "\\" + file + ".gz";
            newFile = Path.GetTempPath() + "\\" + file + ".gz";
            try
            {
                using (FileStream sourceStream = File.OpenRead(path))
                {
                    using (FileStream destinationStream = File.Create(newFile))
                    {
                        // The source is read into a single buffer of its full length, so memory
                        // use grows with the file size.
                        byte[] bytes = new byte[sourceStream.Length];
                        sourceStream.Read(bytes, 0, bytes.Length);

                        using (GZipStream gzipStream = new GZipStream(destinationStream, CompressionMode.Compress))
                        {
                            gzipStream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteLog("DMRepoDAL", "CompressFile", e.Message + " --Stack Trace-- " + e.StackTrace, LogType.EXCEPTION);
            }
            return newFile;
        }
        /// <summary>
        /// Replaces each character that is invalid in a file name or a path with a space and trims
        /// the ends. For example, "a:b|c.txt" becomes "a b c.txt" and " &lt;x&gt;" becomes "x".
        /// Regex.Escape stops characters such as a backslash from acting as escapes inside the
        /// character class. On any exception, including a null name, the input is returned
        /// unchanged.
        /// </summary>
        public static string SanitizeFileName(string fileName)
        {
            try
            {
                string invalidFileNameCharsAndPathChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(
                    string.Format("[{0}]", System.Text.RegularExpressions.Regex.Escape(invalidFileNameCharsAndPathChars))
                );
                fileName = reg.Replace(fileName, " ");
                fileName = fileName.Trim();
                return fileName;
            }
            catch (Exception ex)
            {
                Log.WriteLog("DMRepoDAL", "SanitizeFileName", ex.Message + "------Stack Trace : " + ex.StackTrace, LogType.EXCEPTION);
                return fileName;
            }
        }

        /* *
         *Tuple result has 3 items
         * 1. List<IssueStatus> : IssuestatusList
         * 2. List<IssueSeverity> : issueSeverityList
         * 3. List<IssueType> : issueTypeList
         * */
        public Tuple<List<IssueStatus>, List<IssueSeverity>, List<IssueType>> GetMandatoryFieldsforIssue(string userName, string password, out string result, out string errType, out string errmsg)
        {
            errType = "";
            result = "";
            errmsg = "";
            // The three lists are returned in a tuple on success and also after an exception, when
            // they may be partly filled. When the server reports a non-success status, null is
            // returned even though the lists were already filled.
            List<IssueSeverity> issueSeverityList = new List<IssueSeverity>();
            List<IssueStatus> IssuestatusList = new List<IssueStatus>();
            List<IssueType> issueTypeList = new List<IssueType>();

            try
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("username", userName);
                args.Add("password", password);
                string methodName = "getMandatoryFieldsforIssue";
                string URL = GetURL(methodName, args);
                Log.WriteLog("DMRepoDAL", "GetMandatoryFieldsforIssue", "Request_URL(GET) : " + URL.Split('?')[0], LogType.MESSAGE);
                // Loads straight from the URL, so network and parse errors land in the catch
                // below.
                XElement doc = XElement.Load(URL);

                if (doc != null)
                {
                    XNamespace NPSLOCAL = doc.GetDefaultNamespace();
                    string response = doc.Element(NPSLOCAL + "responseDescription").Value;
                    Log.WriteLog("DMRepoDAL", "GetMandatoryFieldsforIssue", "Response : " + response, LogType.MESSAGE);

                    foreach (XElement containerObject in doc.Elements(NPSLOCAL + "dmissueobjectStatuses"))
                    {
                        foreach (XElement statusdetail in containerObject.Elements(NPSLOCAL + "statusdetail"))
                        {
                            IssueStatus objstatus = null;
                            // Keeps only statuses whose flag is not exactly "N" and marks each
                            // kept one active; for example, flags Y, N and blank keep the first
                            // and third. A status entry without the flag element throws and ends
                            // the whole call in the catch.
                            if (statusdetail.Element(NPSLOCAL + "dmisActiveFlag").Value != "N")
                            {
                                objstatus = new IssueStatus();
                                objstatus.IssueStatusActiveFlag = true;
                                objstatus.IssueStatusCode = statusdetail.Element(NPSLOCAL + "dmisStatusCode").Value;
                                objstatus.IssueStatusDesc = statusdetail.Element(NPSLOCAL + "dmisDesc").Value;
                            }
                            if (objstatus != null)
                            {
                                IssuestatusList.Add(objstatus);
                            }
                        }
                    }

                    // Every priority entry becomes an IssueSeverity, and each of the four listed
                    // elements must be present or the whole call ends in the catch.
                    foreach (XElement containerObject in doc.Elements(NPSLOCAL + "dmissueobjectPriorities"))
                    {
                        foreach (XElement prioritydetail in containerObject.Elements(NPSLOCAL + "prioritydetail"))
                        {
                            IssueSeverity objSeverity = new IssueSeverity();
                            objSeverity.IssueSeverityCode = prioritydetail.Element(NPSLOCAL + "dmipPriorityCode").Value;
                            objSeverity.IssueSeverityDesc = prioritydetail.Element(NPSLOCAL + "dmipDesc").Value;
                            objSeverity.IssueSeverityLevel = prioritydetail.Element(NPSLOCAL + "dmipPrmPriorityLevel").Value;
                            objSeverity.IssueProiorityDesc = prioritydetail.Element(NPSLOCAL + "dmipPrmPriorityDesc").Value;
                            issueSeverityList.Add(objSeverity);
                        }
                    }

                    foreach (XElement containerObject in doc.Elements(NPSLOCAL + "dmissueobjectTypes"))
                    {
                        foreach (XElement typedetail in containerObject.Elements(NPSLOCAL + "typedetail"))
                        {
                            IssueType objtype = new IssueType();
                            objtype.IssueTypeCode = typedetail.Element(NPSLOCAL + "dmitTypeCode").Value;
                            objtype.IssueTypeDesc = typedetail.Element(NPSLOCAL + "dmitDesc").Value;
                            issueTypeList.Add(objtype);
                        }
                    }

                    if (response == "success")
                    {
                        result = response;
                    }
                    else
                    {
                        // The error text here is read from the lowercase errormsg element. If a
                        // non-success reply lacks it, the exception sends control to the catch,
                        // and result then holds the exception message instead of the mapped code.
                        errmsg = doc.Element(NPSLOCAL + "errormsg").Value;
                        if (!string.IsNullOrEmpty(response))
                        {
                            result = ErrorCode.GetErrorCodeString(Convert.ToInt32(response), out errType);
                        }
                        else
                        {
                            result = "Cannot complete this operation.";
                        }
                        Log.WriteLog("DMRepoDAL", "GetMandatoryFieldsforIssue", "Method Response: " + response + "Error MSG: " + errmsg, LogType.MESSAGE);
                        return null;
                    }

                }
                else
                {
                    result = "Cannot complete this operation.";
                }
            }
            catch (Exception ex)
            {
                errmsg = ex.Message + Environment.NewLine + ex.StackTrace;
                if (ex.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || ex.Message.Contains("Unable to connect to the remote server"))
                    result = "Not able to connect with SylaRo server. Please try later.";
                else
                    result = ex.Message;
                Log.WriteLog("DMRepoDAL", "GetMandatoryFieldsforIssue", ex.Message + "------Stack Trace : " + ex.StackTrace, LogType.EXCEPTION);
            }

            return Tuple.Create(IssuestatusList, issueSeverityList, issueTypeList);
        }

        /// <summary>
        /// Loads the responsibility list for a project and object type, one contact and partner per
        /// entry. Entries are collected before the status is checked. On a non-success status the
        /// method returns null and drops them, while an exception returns whatever had been
        /// collected. The error text of this reply comes from the errorMessage element.
        /// </summary>
        public List<IssueResponsibility> GetResponsibilityforIssue(string userName, string password, string projectId, string objectType, out string result, out string errType, out string errmsg)
        {
            List<IssueResponsibility> issueresponsibilityList = new List<IssueResponsibility>();
            errType = "";
            result = "";
            errmsg = "";
            try
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("username", userName);
                args.Add("password", password);
                args.Add("projectId", projectId);
                args.Add("pObjectType", objectType);
                string methodName = "getResponsibilityLovIssue";
                string URL = GetURL(methodName, args);
                Log.WriteLog("DMRepoDAL", "GetResponsibilityforIssue", "Request_URL(GET) : " + URL.Split('?')[0], LogType.MESSAGE);
                XElement doc = XElement.Load(URL);

                if (doc != null)
                {
                    XNamespace NPSLOCAL = doc.GetDefaultNamespace();
                    string response = doc.Element(NPSLOCAL + "responseDescription").Value;
                    Log.WriteLog("DMRepoDAL", "GetMandatoryFieldsforIssue", "Response : " + response, LogType.MESSAGE);

                    // Entries sit one level down: each responsibilityLovDetails container holds
                    // contactDetail children, and each of the four listed elements must be present
                    // in every entry.
                    foreach (XElement containerObject in doc.Elements(NPSLOCAL + "responsibilityLovDetails"))
                    {
                        foreach (XElement contactDetail in containerObject.Elements(NPSLOCAL + "contactDetail"))
                        {
                            IssueResponsibility objIssueResponsibility = new IssueResponsibility();
                            objIssueResponsibility.IssueRespAbbrevPartnCode = contactDetail.Element(NPSLOCAL + "pmpcAbbrevPartnCode").Value;
                            objIssueResponsibility.IssueRespContactCode = contactDetail.Element(NPSLOCAL + "pmpcContactCode").Value;
                            objIssueResponsibility.IssueRespContactName = contactDetail.Element(NPSLOCAL + "pmpcContactName").Value;
                            objIssueResponsibility.IssueRespPartnName = contactDetail.Element(NPSLOCAL + "pmpcPartnName").Value;
                            issueresponsibilityList.Add(objIssueResponsibility);
                        }
                    }

                    if (response == "success")
                    {
                        result = response;
                    }
                    else
                    {
                        errmsg = doc.Element(NPSLOCAL + "errorMessage").Value;
                        if (!string.IsNullOrEmpty(response))
                        {
                            result = ErrorCode.GetErrorCodeString(Convert.ToInt32(response), out errType);
                        }
                        else
                        {
                            result = "Cannot complete this operation.";
                        }
                        Log.WriteLog("DMRepoDAL", "GetMandatoryFieldsforIssue", "Method Response: " + response + "Error MSG: " + errmsg, LogType.MESSAGE);
                        return null;
                    }

                }
                else
                {
                    result = "Cannot complete this operation.";
                }
            }
            catch (Exception ex)
            {
                errmsg = ex.Message + Environment.NewLine + ex.StackTrace;
                if (ex.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || ex.Message.Contains("Unable to connect to the remote server"))
                    result = "Not able to connect with SylaRo server. Please try later.";
                else
                    result = ex.Message;
                Log.WriteLog("DMRepoDAL", "GetMandatoryFieldsforIssue", ex.Message + "------Stack Trace : " + ex.StackTrace, LogType.EXCEPTION);
            }
            return issueresponsibilityList;
        }

        /// <summary>
        /// Issue creation that also sends status, priority, type and responsibility fields. It
        /// shares wc_UploadStringCompletedForUploadIssue with createOnlyIssues, so its reply fills
        /// the same public fields and sets the same mreForUploadDoc. A second issue request started
        /// before the first reply arrives writes into those same fields.
        /// </summary>
        public void createOnlyIssuesV2(string userName, string password, long id, string docname, string description, string status, string priority, string type, string contactCode, string partnerName,
            string partnerCode, out string result, out string errType, out string errmsg)
        {
            errType = "";
            result = "";
            errmsg = "";

            try
            {
                BASE_URL = GetBaseURL();

                Uri uri = new Uri(BASE_URL + "createOnlyIssueV2");
                string userNametemp = ConfigurationHandler.EncryptStringUsingTripleDES(userName);
                string userNameBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(userNametemp));
                string passwordtemp = ConfigurationHandler.EncryptStringUsingTripleDES(password);
                string passwordBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(passwordtemp));

                StringBuilder sbParams = new StringBuilder();
                sbParams.Append("username=" + HttpUtility.UrlEncode(userNameBase64));
                sbParams.Append("&password=" + HttpUtility.UrlEncode(passwordBase64));
                sbParams.Append("&projectId=" + HttpUtility.UrlEncode(id.ToString()));
                sbParams.Append("&title=" + HttpUtility.UrlEncode(docname));
                sbParams.Append("&description=" + HttpUtility.UrlEncode(description));
                sbParams.Append("&status=" + HttpUtility.UrlEncode(status));
                sbParams.Append("&priority=" + HttpUtility.UrlEncode(priority));
                sbParams.Append("&type=" + HttpUtility.UrlEncode(type));
                sbParams.Append("&contactCode=" + HttpUtility.UrlEncode(contactCode));
                sbParams.Append("&partnerName=" + HttpUtility.UrlEncode(partnerName));
                sbParams.Append("&partnerCode=" + HttpUtility.UrlEncode(partnerCode));
                WebClient wc = new WebClient();
                wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                wc.UploadStringCompleted += (sender, e) => wc_UploadStringCompletedForUploadIssue(sender, e, id);
                wc.Encoding = System.Text.Encoding.UTF8;
                wc.UploadStringAsync(uri, "POST", sbParams.ToString());
            }
            catch (Exception e)
            {
                errmsg = e.Message + Environment.NewLine + e.StackTrace;
                if (e.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || e.Message.Contains("Unable to connect to the remote server"))
                {
                    result = "Not able to connect with SylaRo server. Please try later.";
                }
                else
                {
                    while (e.InnerException != null) e = e.InnerException;
                }
                Log.WriteLog("DMRepoDAL", "createOnlyIssues", e.Message, LogType.EXCEPTION);
                mreForUploadDoc.Set();
            }
        }

        /// <summary>
        /// Posts a list of issue UUIDs and returns the issues the server reports with a success
        /// status. Rows with any other status are skipped without ending the call. result is set
        /// only for an empty reply or an exception, so it stays "" on a normal return, and errType
        /// is never given a code here.
        /// </summary>
        public List<IssueListItems> getIssueInfoData(string userName, string password, string UUIDsdata, out string result, out string errType, out string errmsg)
        {
            errType = "";
            result = "";
            errmsg = "";
            List<IssueListItems> obj = new List<IssueListItems>();
            try
            {
                BASE_URL = GetBaseURL();

                Uri uri = new Uri(BASE_URL + "getEcmIssueInfo");

                // Uses HttpWebRequest with an infinite timeout (-1) and keep-alive. The form body
                // is encoded as UTF-8 and ContentLength is set from those bytes before the request
                // stream is opened and written.
                var request = WebRequest.Create(uri) as HttpWebRequest;
                request.Timeout = -1;
                request.KeepAlive = true;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                string userNametemp = ConfigurationHandler.EncryptStringUsingTripleDES(userName);
                string userNameBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(userNametemp));
                string passwordtemp = ConfigurationHandler.EncryptStringUsingTripleDES(password);
                string passwordBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(passwordtemp));

                StringBuilder sbParams = new StringBuilder();
                sbParams.Append("&username=" + HttpUtility.UrlEncode(userNameBase64));
                sbParams.Append("&password=" + HttpUtility.UrlEncode(passwordBase64));
                // The UUID list is URL-encoded as one field, so whatever separator the caller used
                // inside it reaches the server unchanged.
                sbParams.Append("&UUIDs=" + HttpUtility.UrlEncode(UUIDsdata));

                var bytes = Encoding.UTF8.GetBytes(sbParams.ToString());

                request.ContentLength = bytes.Length;

                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }

                // GetResponse throws a WebException for HTTP error statuses, and the catch turns
                // that exception into result.
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    StreamReader Strm = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    XElement doc = XElement.Load(Strm);
                    
                    if (doc != null)
                    {
                        string responseDescription = "";
                        // Each child of the root is one issue row, read without a namespace; a
                        // missing element gives null for that field instead of throwing.
                        var issueRows = doc.Elements().Select(
                              type => new
                              {

                                  IssueUniqueIdentifier = (string)type.Element("ecmIssueUuid"),
                                  TempPMObjId = (string)type.Element("ecmIssueOraseq"),
                                  Descid = (string)type.Element("ecmIssueId"),
                                  IssueTitle = (string)type.Element("ecmIssueTitle"),
                                  IssueStatusCode = (string)type.Element("ecmIssueStatusCode"),
                                  IssueStatusDesc = (string)type.Element("ecmIssueStatusDesc"),
                                  IssueTypeCode = (string)type.Element("ecmIssueTypeCode"),
                                  IssueTypeDesc = (string)type.Element("ecmIssueTypeDesc"),
                                  IssueSeverityCode = (string)type.Element("ecmIssuePriority"),
                                  IssueSeverityDesc = (string)type.Element("ecmIssuePriorityDesc"),
                                  IssueRespContactCode = (string)type.Element("ecmResponsibilityContactCode"),
                                  IssueRespAbbrevPartnCode = (string)type.Element("ecmResponsibilityPartnerCode"),
                                  IssueRespPartnName = (string)type.Element("ecmResponsibilityPartnerName"),
                                  IssueRespContactName = (string)type.Element("ecmResponsibilityContactName"),
                                  Response = (string)type.Element("ecmResponseDesc"),
                                  errorMsg = (string)type.Element("ecmErrorMsg")
                              });
                        if (issueRows.Count() == 0)
                        {
                            result = "Not able to get the Issue Data from server.";
                            return obj;
                        }
                        foreach (var v in issueRows)
                        {
                            responseDescription = v.Response;
                            if (responseDescription != "success")
                            {

                            }
                            else
                            {
                                IssueListItems IssueList = new IssueListItems();
                                IssueList.PmItem.IssueUniqueIdentifier = v.IssueUniqueIdentifier;
                                IssueList.PmItem.TempPMObjId = v.TempPMObjId;
                                IssueList.PmItem.Descid = v.Descid;
                                IssueList.PmItem.IssueTitle = v.IssueTitle;
                                IssueList.Status.IssueStatusCode = v.IssueStatusCode;
                                IssueList.Status.IssueStatusDesc = v.IssueStatusDesc;
                                IssueList.Type.IssueTypeCode = v.IssueTypeCode;
                                IssueList.Type.IssueTypeDesc = v.IssueTypeDesc;
                                IssueList.Severity.IssueSeverityCode = v.IssueSeverityCode;
                                IssueList.Severity.IssueSeverityDesc = v.IssueSeverityDesc;
                                IssueList.IssueResp.IssueRespContactCode = v.IssueRespContactCode;
                                IssueList.IssueResp.IssueRespAbbrevPartnCode = v.IssueRespAbbrevPartnCode;
                                IssueList.IssueResp.IssueRespPartnName = v.IssueRespPartnName;
                                IssueList.IssueResp.IssueRespContactName = v.IssueRespContactName;
                                obj.Add(IssueList);
                            }
                        }
                    }
                    else
                    {
                        result = "Cannot complete this operation.";
                    }
                }
            }
            catch (Exception e)
            {
                errmsg = e.Message + Environment.NewLine + e.StackTrace;
                Log.WriteLog("DMRepoDAL", "getIssueInfoData", e.Message, LogType.EXCEPTION);
                if (e.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || e.Message.Contains("Unable to connect to the remote server")) result = "Not able to connect with SylaRo server. Please try later.";
                else result = e.Message;
            }
            return obj;
        }

        /// <summary>
        /// Loads RFI statuses into IssueStatus objects, reusing the issue status type and also
        /// filling the status class code. Statuses whose pmrfisSystemFlag is not exactly "N" are
        /// kept and marked active. The method returns null on a non-success status, the possibly
        /// partial list after an exception, and the full list on success.
        /// </summary>
        public List<IssueStatus> GetMandatoryFieldsForRFI(string userName, string password, out string result, out string errType, out string errmsg)
        {
            errType = "";
            result = "";
            errmsg = "";
            List<IssueStatus> IssuestatusList = new List<IssueStatus>();

            try
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("username", userName);
                args.Add("password", password);
                string methodName = "rfiMandatoryFields";
                string URL = GetURL(methodName, args);
                Log.WriteLog("DMRepoDAL", "GetMandatoryFieldsForRFI", "Request_URL(GET) : " + URL.Split('?')[0], LogType.MESSAGE);
                XElement doc = XElement.Load(URL);

                if (doc != null)
                {
                    XNamespace NPSLOCAL = doc.GetDefaultNamespace();
                    string response = doc.Element(NPSLOCAL + "responseDescription").Value;
                    Log.WriteLog("DMRepoDAL", "GetMandatoryFieldsForRFI", "Response : " + response, LogType.MESSAGE);

                    foreach (XElement containerObject in doc.Elements(NPSLOCAL + "pmrfiobjectStatuses"))
                    {
                        foreach (XElement statusdetail in containerObject.Elements(NPSLOCAL + "rfiStatus"))
                        {
                            IssueStatus objstatus = null;
                            if (statusdetail.Element(NPSLOCAL + "pmrfisSystemFlag").Value != "N")
                            {
                                objstatus = new IssueStatus();
                                objstatus.IssueStatusActiveFlag = true;
                                objstatus.IssueStatusCode = statusdetail.Element(NPSLOCAL + "pmrfisStatusCode").Value;
                                objstatus.IssueStatusDesc = statusdetail.Element(NPSLOCAL + "pmrfisStatusName").Value;
                                objstatus.IssueStatusClassCode = statusdetail.Element(NPSLOCAL + "pmrfisStatusClassCode").Value;
                            }
                            if (objstatus != null)
                            {
                                IssuestatusList.Add(objstatus);
                            }
                        }
                    }

                    if (response == "success")
                    {
                        result = response;
                    }
                    else
                    {
                        errmsg = doc.Element(NPSLOCAL + "errormsg").Value;
                        if (!string.IsNullOrEmpty(response))
                        {
                            result = ErrorCode.GetErrorCodeString(Convert.ToInt32(response), out errType);
                        }
                        else
                        {
                            result = "Cannot complete this operation.";
                        }
                        Log.WriteLog("DMRepoDAL", "GetMandatoryFieldsforIssue", "Method Response: " + response + "Error MSG: " + errmsg, LogType.MESSAGE);
                        return null;
                    }

                }
                else
                {
                    result = "Cannot complete this operation.";
                }
            }
            catch (Exception ex)
            {
                errmsg = ex.Message + Environment.NewLine + ex.StackTrace;
                if (ex.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || ex.Message.Contains("Unable to connect to the remote server"))
                    result = "Not able to connect with SylaRo server. Please try later.";
                else
                    result = ex.Message;
                Log.WriteLog("DMRepoDAL", "GetMandatoryFieldsforIssue", ex.Message + "------Stack Trace : " + ex.StackTrace, LogType.EXCEPTION);
            }

            return IssuestatusList;
        }

        /// <summary>
        /// Posts viewpoint UUIDs and returns one ViewpointThumbnail for each successful row,
        /// decoding the row's Base64 fileStreamData into an Image. result is overwritten by every
        /// row's status, so it ends up as the last row's value, and errmsg keeps the message of the
        /// last failed row.
        /// </summary>
        public List<ViewpointThumbnail> getViewpointThumbnail(string userName, string password, string UUIDsdata, out string result, out string errType, out string errmsg)
        {
            errType = "";
            result = "";
            errmsg = "";
            List<ViewpointThumbnail> thumbnails = new List<ViewpointThumbnail>();
            try
            {
                BASE_URL = GetBaseURL();

                Uri uri = new Uri(BASE_URL + "getNavisDocThumbnailV2");

                var request = WebRequest.Create(uri) as HttpWebRequest;
                request.Timeout = -1;
                request.KeepAlive = true;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                string userNametemp = ConfigurationHandler.EncryptStringUsingTripleDES(userName);
                string userNameBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(userNametemp));
                string passwordtemp = ConfigurationHandler.EncryptStringUsingTripleDES(password);
                string passwordBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(passwordtemp));

                StringBuilder sbParams = new StringBuilder();
                sbParams.Append("&username=" + HttpUtility.UrlEncode(userNameBase64));
                sbParams.Append("&password=" + HttpUtility.UrlEncode(passwordBase64));
                sbParams.Append("&UUIDs=" + HttpUtility.UrlEncode(UUIDsdata));

                var bytes = Encoding.UTF8.GetBytes(sbParams.ToString());

                request.ContentLength = bytes.Length;

                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }

                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    StreamReader Strm = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    XElement doc = XElement.Load(Strm);
                    if (doc != null)
                    {
                        string responseDescription = "";
                        var thumbnailRows = doc.Elements().Select(
                              type => new
                              {
                                  filename = (string)type.Element("fileName"),
                                  UUId = (string)type.Element("uuid"),
                                  VPThumnail = (string)type.Element("fileStreamData"),
                                  errorMessage = (string)type.Element("errorMessage"),
                                  Response = (string)type.Element("responseDescription")
                              });
                        // Unlike the issue and RFI readers, an empty reply does not return early.
                        // The loop simply runs zero times and the fixed message stays in result.
                        if (thumbnailRows.Count() == 0)
                        {
                            result = "Not able to get the Viewpoint Thumbail from server.";
                        }
                        foreach (var v in thumbnailRows)
                        {
                            responseDescription = v.Response;
                            result = v.Response;
                            // The status comparison ignores case, so "Success" also counts. A row
                            // without responseDescription gives null, ToLower throws, and the
                            // whole call ends in the catch.
                            if (responseDescription.ToLower() != "success".ToLower())
                            {
                                errmsg = v.errorMessage;
                            }
                            else
                            {
                                ViewpointThumbnail thumbnail = new ViewpointThumbnail();
                                thumbnail.UUId = v.UUId;
                                thumbnail.filename = v.filename;
                                // A row without image data still yields a thumbnail with only UUId
                                // and filename. The MemoryStream is left open, because a GDI+
                                // Image created from a stream needs that stream for as long as the
                                // image exists.
                                if (!string.IsNullOrEmpty(v.VPThumnail))
                                {
                                    var imageBytes = Convert.FromBase64String(v.VPThumnail);
                                    var stream = new System.IO.MemoryStream(imageBytes);
                                    thumbnail.VPThumnail = Image.FromStream(stream, true);
                                }

                                thumbnails.Add(thumbnail);
                            }
                        }
                    }
                    else
                    {
                        result = "Cannot complete this operation.";
                    }
                }
            }
            catch (Exception e)
            {
                errmsg = e.Message + Environment.NewLine + e.StackTrace;
                Log.WriteLog("DMRepoDAL", "getViewpointThumbnail", e.Message, LogType.EXCEPTION);
                if (e.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || e.Message.Contains("Unable to connect to the remote server")) result = "Not able to connect with SylaRo server. Please try later.";
                else result = e.Message;
            }
            return thumbnails;
        }

        /// <summary>
        /// Posts RFI UUIDs and maps each success row into an RFIListItems, reusing the issue status
        /// and responsibility types for the RFI's status and addressee. Rows with any other status
        /// are skipped, and result is only set for an empty reply or an exception.
        /// </summary>
        public List<RFIListItems> getRFIInfoData(string userName, string password, string UUIDsdata, out string result, out string errType, out string errmsg)
        {
            errType = "";
            result = "";
            errmsg = "";
            List<RFIListItems> obj = new List<RFIListItems>();
            try
            {
                BASE_URL = GetBaseURL();

                Uri uri = new Uri(BASE_URL + "getEcmRfiInfo");

                var request = WebRequest.Create(uri) as HttpWebRequest;
                request.Timeout = -1;
                request.KeepAlive = true;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                string userNametemp = ConfigurationHandler.EncryptStringUsingTripleDES(userName);
                string userNameBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(userNametemp));
                string passwordtemp = ConfigurationHandler.EncryptStringUsingTripleDES(password);
                string passwordBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(passwordtemp));

                StringBuilder sbParams = new StringBuilder();
                sbParams.Append("&username=" + HttpUtility.UrlEncode(userNameBase64));
                sbParams.Append("&password=" + HttpUtility.UrlEncode(passwordBase64));
                sbParams.Append("&UUIDs=" + HttpUtility.UrlEncode(UUIDsdata));

                var bytes = Encoding.UTF8.GetBytes(sbParams.ToString());

                request.ContentLength = bytes.Length;

                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }

                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    StreamReader Strm = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    XElement doc = XElement.Load(Strm);


                    if (doc != null)
                    {
                        string responseDescription = "";
                        var rfiRows = doc.Elements().Select(
                              type => new
                              {
                                  RFIUUID = (string)type.Element("ecmRfiUuid"),
                                  TempPMObjId = (string)type.Element("ecmRfiOraseq"),
                                  Descid = (string)type.Element("ecmRfiId"),
                                  RFITitle = (string)type.Element("ecmRfiSubject"),
                                  RFIStatusCode = (string)type.Element("ecmRfiStatusCode"),
                                  RFIStatusDesc = (string)type.Element("ecmRfiStatusDesc"),
                                  RFIPartnerCode = (string)type.Element("ecmRfiToPartnerCode"),
                                  RFIPartnerName = (string)type.Element("ecmRfiToPartnerName"),
                                  RFIContactCode = (string)type.Element("ecmRfiToContactCode"),
                                  RFIContactName = (string)type.Element("ecmRfiToContactName"),
                                  RFIDueDate = (string)type.Element("ecmRfiDueDate"),
                                  RFIQuestion = (string)type.Element("ecmRfiQuestion"),
                                  RFIAnswer = (string)type.Element("ecmRfiAnswer"),
                                  Response = (string)type.Element("ecmResponseDesc"),
                                  errorMsg = (string)type.Element("ecmErrorMsg")
                              });
                        if (rfiRows.Count() == 0)
                        {
                            result = "Not able to get the RFI Data from server.";
                            return obj;
                        }
                        foreach (var v in rfiRows)
                        {
                            responseDescription = v.Response;
                            if (responseDescription != "success")
                            {

                            }
                            else
                            {
                                RFIListItems rfiitem = new RFIListItems();
                                rfiitem.pmItem.RFIUUID = v.RFIUUID;
                                rfiitem.pmItem.TempPMObjId = v.TempPMObjId;
                                rfiitem.pmItem.Descid = v.Descid;
                                rfiitem.pmItem.RFITitle = v.RFITitle;
                                rfiitem.RFIStatus.IssueStatusDesc = v.RFIStatusDesc;
                                rfiitem.RFIStatus.IssueStatusCode = v.RFIStatusCode;
                                rfiitem.RFIResp.IssueRespContactName = v.RFIContactName;
                                rfiitem.RFIResp.IssueRespContactCode = v.RFIContactCode;
                                rfiitem.RFIResp.IssueRespPartnName = v.RFIPartnerName;
                                rfiitem.RFIResp.IssueRespAbbrevPartnCode = v.RFIPartnerCode;
                                rfiitem.Question = v.RFIQuestion;
                                rfiitem.Answer = v.RFIAnswer;
                                DateTime dt;
                                // The due date is reformatted only when it matches "yyyy-MM-dd
                                // HH:mm:ss.f" exactly, with a single fractional digit; the output
                                // uses a two-digit day, a month abbreviation and a four-digit
                                // year. Any other text, such as a value with more fractional
                                // digits, is kept as received, and null stays null.
                                string udate = DateTime.TryParseExact(v.RFIDueDate, "yyyy-MM-dd HH:mm:ss.f", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt) ? dt.ToString("dd/MMM/yyyy") : "";
                                if (!String.IsNullOrEmpty(udate))
                                {
                                    rfiitem.dueDate = udate;//convert the date format here
                                }
                                else
                                {
                                    rfiitem.dueDate = v.RFIDueDate;
                                }

                                obj.Add(rfiitem);
                            }
                        }
                    }
                    else
                    {
                        result = "Cannot complete this operation.";
                    }
                }
            }
            catch (Exception e)
            {
                errmsg = e.Message + Environment.NewLine + e.StackTrace;
                Log.WriteLog("DMRepoDAL", "getrFIInfoData", e.Message, LogType.EXCEPTION);
                if (e.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || e.Message.Contains("Unable to connect to the remote server")) result = "Not able to connect with SylaRo server. Please try later.";
                else result = e.Message;
            }
            return obj;
        }


        /// <summary>
        /// Uploads a file as a new document to a separate REST endpoint using Basic authentication,
        /// sending a JSON fileDetails part and the file part. It returns a dictionary keyed by
        /// statusCode, result, resultMessage and, on success, the document identifiers found in the
        /// reply. Apart from id, title and project UUID, the document fields are fixed values, and
        /// both the received and revision dates are today's date in yyyy-MM-dd form.
        /// </summary>
        public async Task<Dictionary<String, String>> uploadNewFileToSylaRo(string userName, string password, string _filePath, string _pmdID, string _projUUID)
        {
            Dictionary<String, String> _dictResponse = new Dictionary<String, String>();
            try
            {
                // A new HttpClient is created and disposed for this call only, separate from the
                // shared client used by the other uploads.
                using (var client = new HttpClient())
                {
                    //ws url
                    var uploadUri = new Uri("http://docserver.example:9999/pm-doc-rest-api/jersey/v1/uploadDoc");

                    userName = "YOUR_USERNAME";
                    password = "YOUR_PASSWORD";
                    byte[] byteArray = Encoding.ASCII.GetBytes(userName + ":" + password);
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));


                    // The multipart boundary embeds the current time, so consecutive requests get
                    // different boundary strings.
                    using (var content = new MultipartFormDataContent("Upload----" + DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                    {
                        using (var fs = new FileStream(_filePath, FileMode.Open))
                        {
                            using (var streamContent = new StreamContent(fs))
                            {
                                string today = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                JavaScriptSerializer serializer = new JavaScriptSerializer();
                                // The JSON is assembled by hand. Only the id, title and project
                                // UUID go through JavaScriptSerializer, which quotes and escapes
                                // them, so a title containing a double quote still yields valid
                                // JSON.
                                StringContent fileDetailsContent = new StringContent("{   \"PmdId\":" + serializer.Serialize(_pmdID) + "  ,\"PmdTitle\":" + serializer.Serialize(System.IO.Path.GetFileNameWithoutExtension(_filePath)) + ",\"PmdDesc1\": \"STRUCTURAL\",\"PmdDesc2\": \"DESCRIPTION 2 FIELD\",\"PmdProjUuid\": " + serializer.Serialize(_projUUID) + ",\"PmdTypeCode\": \"BIM\",\"PmdrComment\": \"RevisionNumber 0 \",\"PmdrRcvdDate\": \"" + today + "\",\"PmdrRevDate\": \"" + today + "\"}");
                                content.Add(fileDetailsContent, "fileDetails");
                                content.Add(streamContent, "document-content-file", System.IO.Path.GetFileName(_filePath));
                                // ConfigureAwait(false) lets the rest of the method run on a pool
                                // thread, so nothing after this await may touch UI controls
                                // directly.
                                using (var message = await client.PostAsync(uploadUri.ToString(), content).ConfigureAwait(false))
                                {
                                    var _statusCode = message.StatusCode;
                                    var statusCodeString = _statusCode.ToString();
                                    // statusCode holds the enum name, such as "OK" or
                                    // "BadRequest", not the numeric code.
                                    _dictResponse.Add("statusCode", statusCodeString);
                                    var input = await message.Content.ReadAsStringAsync().ConfigureAwait(false);

                                    if (_statusCode != System.Net.HttpStatusCode.OK)
                                    {
                                        string _errMsg = "Unknown error";
                                        // On a non-OK status the body is read as JSON and its
                                        // longDescription becomes the message. A body that is not
                                        // JSON or lacks that key throws into the outer catch,
                                        // which then returns only statusCode, because the
                                        // dictionary is no longer empty.
                                        var JSONObj = new JavaScriptSerializer().Deserialize<Dictionary<object, object>>(input);
                                        if (!string.IsNullOrEmpty(JSONObj["longDescription"].ToString()))
                                        {
                                            _errMsg = JSONObj["longDescription"].ToString();
                                        }
                                        else
                                        {
                                            _errMsg = "Unknown error";
                                        }

                                        _dictResponse.Add("result", "Failed");
                                        _dictResponse.Add("resultMessage", _errMsg);
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Every key read below must exist in the reply. The
                                            // first missing one throws, and the catch returns
                                            // whatever had already been added, for example
                                            // statusCode together with result and resultMessage.
                                            var JSONObj = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(input);

                                            string result = "";
                                            string pmdRevOraseq = "";
                                            string pmdTitle = "";
                                            string pmdUuid = "";
                                            string pmdRevNum = "";
                                            string pmdRevUuid = "";
                                            string pmdId = "";
                                            string resultMessage = "";

                                            if (!string.IsNullOrEmpty(JSONObj["result"].ToString()))
                                            {
                                                result = JSONObj["result"].ToString();
                                                // Only this exact server text maps to "Success",
                                                // with the raw JSON as the message. Any other result
                                                // value is kept as the result, with "Upload Failed"
                                                // as the message.
                                                if (result == "Document Uploaded Successfully")
                                                {
                                                    resultMessage = Convert.ToString(input);
                                                    result = "Success";
                                                }
                                                else
                                                {
                                                    resultMessage = "Upload Failed";
                                                }
                                                _dictResponse.Add("result", result);
                                                _dictResponse.Add("resultMessage", resultMessage);
                                            }
                                            if (!string.IsNullOrEmpty(JSONObj["pmdRevOraseq"].ToString()))
                                            {
                                                pmdRevOraseq = JSONObj["pmdRevOraseq"].ToString();
                                                _dictResponse.Add("pmdRevOraseq", pmdRevOraseq);
                                            }
                                            if (!string.IsNullOrEmpty(JSONObj["pmdTitle"].ToString()))
                                            {
                                                pmdTitle = JSONObj["pmdTitle"].ToString();
                                                _dictResponse.Add("pmdTitle", pmdTitle);
                                            }
                                            if (!string.IsNullOrEmpty(JSONObj["pmdUuid"].ToString()))
                                            {
                                                pmdUuid = JSONObj["pmdUuid"].ToString();
                                                _dictResponse.Add("pmdUuid", pmdUuid);
                                            }
                                            if (!string.IsNullOrEmpty(JSONObj["pmdRevNum"].ToString()))
                                            {
                                                pmdRevNum = JSONObj["pmdRevNum"].ToString();
                                                _dictResponse.Add("pmdRevNum", pmdRevNum);
                                            }
                                            if (!string.IsNullOrEmpty(JSONObj["pmdRevUuid"].ToString()))
                                            {
                                                pmdRevUuid = JSONObj["pmdRevUuid"].ToString();
                                                _dictResponse.Add("pmdRevUuid", pmdRevUuid);
                                            }
                                            if (!string.IsNullOrEmpty(JSONObj["pmdId"].ToString()))
                                            {
                                                pmdId = JSONObj["pmdId"].ToString();
                                                _dictResponse.Add("pmdId", pmdId);
                                            }

                                            if (_dictResponse.Count == 0)
                                            {
                                                _dictResponse.Add("result", "Failed");
                                                _dictResponse.Add("resultMessage", "Upload Failed");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.WriteLog("DMRepoDAL", "uploadNewFileToSylaRo( Process response)", "Response = " + Environment.NewLine + input + Environment.NewLine + "Exception: " + ex.Message + " --Stack Trace-- " + ex.StackTrace, LogType.EXCEPTION);
                                            return _dictResponse;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (_dictResponse.Count == 0)
                    {
                        _dictResponse.Add("result", "Failed");
                        _dictResponse.Add("resultMessage", "An error occured while uploading the file to SylaRo");
                    }
                    return _dictResponse;
                }
            }
            catch (Exception exc)
            {
                // A failure before any reply, such as a missing file or a connection error,
                // returns result Failed with a generic message.
                Log.WriteLog("DMRepoDAL", "uploadFileToSylaRo", exc.Message, LogType.EXCEPTION);
                if (_dictResponse.Count == 0)
                {
                    _dictResponse.Add("result", "Failed");
                    _dictResponse.Add("resultMessage", "An error occured while uploading the file to SylaRo");
                }
                return _dictResponse;
            }
        }

        //Fetch Doc id drawings
        public Dictionary<string, Tuple<bool, string, string, string>> getDocIdStatusV2(string username, string password, string projectId, XElement docDataXml, out string result, out string errMsg, string _docType)
        {
            // Declared outside the try so that the catch can log whatever reply had already been
            // parsed.
            XElement doc = null;
            result = "";
            errMsg = "";
            try
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("username", username);
                args.Add("password", password);
                args.Add("projectId", projectId);
                args.Add("docTypeCode", _docType);
                // The XML describing the documents is serialized and carried inside the encrypted
                // param of a GET URL, so its size adds directly to the URL length.
                args.Add("docInfoXML", Convert.ToString(docDataXml));
                var URL = GetURL("getDocIdStatusV2", args);
                Log.WriteLog("DMRepoDAL", "getDocIdStatus", "Request_URL(GET) : " + URL.Split('?')[0], LogType.MESSAGE);
                doc = XElement.Load(URL);
                if (doc != null)
                {
                    // Maps each ecmdId to a tuple of uploaded flag, sequence, revision number and
                    // sheet name. For example, status "true" with sequence 55 gives (true, "55",
                    // rev, sheet), and any other status gives (false, "-1", "", ""). When an id
                    // appears more than once, the first entry is kept and later ones are ignored.
                    Dictionary<string, Tuple<bool, string, string, string>> returnList = new Dictionary<string, Tuple<bool, string, string, string>>();
                    XNamespace NPSLOCAL = doc.GetDefaultNamespace();
                    foreach (XElement dbObject in doc.Elements(NPSLOCAL + "EcmDocumentInfoUser"))
                    {
                        result = dbObject.Element(NPSLOCAL + "ecmResponseDescription").Value;

                        // The first row that is not success stops the scan: errMsg gets its error
                        // text, result keeps its status, and null is returned with no partial
                        // dictionary.
                        if (result != "success")
                        {
                            errMsg = dbObject.Element(NPSLOCAL + "ecmErrorMsg").Value;
                            Log.WriteLog("DMRepoDAL", "FetchDrawingIds", doc.ToString(), LogType.MESSAGE);
                            return null;
                        }

                        string ecmdocid = "";
                        string isuploaded = "";
                        string oraseqValue = "";
                        string revNoValue = "";
                        string sheetNameValue = "";
                        // Each element is read in its own try, so a missing one only blanks that
                        // field. A missing ecmdId gives the key "", so all such rows collapse into
                        // one entry.
                        try
                        {
                            ecmdocid = dbObject.Element(NPSLOCAL + "ecmdId").Value;
                        }
                        catch { ecmdocid = ""; }
                        try
                        {
                            isuploaded = dbObject.Element(NPSLOCAL + "ecmdStatus").Value;
                        }
                        catch { isuploaded = ""; }
                        try
                        {
                            oraseqValue = dbObject.Element(NPSLOCAL + "ecmdOraseq").Value;
                        }
                        catch { oraseqValue = ""; }
                        try
                        {
                            revNoValue = dbObject.Element(NPSLOCAL + "ecmdRevNum").Value;
                        }
                        catch { revNoValue = ""; }
                        try
                        {
                            sheetNameValue = dbObject.Element(NPSLOCAL + "ecmdSheetName").Value;
                        }
                        catch { sheetNameValue = ""; }

                        if (string.IsNullOrEmpty(revNoValue))
                            revNoValue = "";
                        // Only the exact lowercase text "true" counts as uploaded.
                        if (isuploaded == "true")
                        {
                            if (!returnList.ContainsKey(ecmdocid))
                            {
                                returnList.Add(ecmdocid, new Tuple<bool, string, string, string>(true, oraseqValue, revNoValue, sheetNameValue));
                            }
                        }
                        else
                        {
                            if (!returnList.ContainsKey(ecmdocid))
                            {
                                returnList.Add(ecmdocid, new Tuple<bool, string, string, string>(false, "-1", "", ""));
                            }
                        }
                    }
                    return returnList;
                }
                result = "Cannot complete this operation.";
                return null;
            }
            catch (Exception e)
            {
                string innerExceptionMessage = e.InnerException != null ? e.InnerException.Message : "NULL";
                Log.WriteLog("DMRepoDAL", "getDocIdStatusV2", "Respose Xml -- " + Convert.ToString(doc) + Environment.NewLine + e.Message + " --Inner Exeption : " + innerExceptionMessage, LogType.EXCEPTION);
                result = "Some problem occurred while fetching data";
                errMsg = e.Message;
                return null;
            }
        }

        /// <summary>
        /// Compresses a file, posts it to uploadfileNew through the shared HttpClient with its
        /// metadata as content headers, and returns a result dictionary: "Success" with the raw
        /// reply XML, or "Failed" with a message. With showError set, an exception is also shown in
        /// an ErrorBox. The compressed temp file is deleted in finally on every path.
        /// </summary>
        public async Task<Dictionary<String, String>> uploadECMCDocumentNew(string filePath, string projectId, string docTypeCode, string fileID, bool showError)
        {
            Dictionary<String, String> _dictResponse = new Dictionary<String, String>();
            string compressedFilePath = "";
            try
            {
                //Create upload URI
                var uploadUri = new Uri(GetBaseURL() + "uploadfileNew");
                string resultForECMCompressedUpload = "";
                string errMsgForECMCompressedUpload = "";
                //response parameters
                string pmDocTypeCount = "";
                // The timestamp (UTC) and size come from the original file rather than the
                // compressed copy, so the server receives the real values.
                DateTime lastmodified = File.GetLastWriteTimeUtc(filePath);

                FileInfo fInfo = new System.IO.FileInfo(filePath);
                string size = fInfo.Length.ToString();
                //Compress the file
                compressedFilePath = CompressFile(filePath);
                // CompressFile returns "<encoded name>.gz", so the first
                // GetFileNameWithoutExtension removes ".gz" and the second removes the original
                // extension. For example, "plan A.pdf" becomes "plan+A.pdf.gz", then "plan+A.pdf",
                // and finally the title "plan+A".
                String _strCompressedFileNameWithoutAdtnlFileExtnsn = Path.GetFileNameWithoutExtension(compressedFilePath);
                String _strFileNameWOExtension = Path.GetFileNameWithoutExtension(_strCompressedFileNameWithoutAdtnlFileExtnsn);

                // Credentials come from the stored CC.userName and CC.password, each Triple-DES
                // encrypted and Base64-encoded. fileName carries the original, unencoded name,
                // while docTitle carries the URL-encoded title.
                Dictionary<String, String> headers = new Dictionary<String, String>()
                {
                    { "username",Convert.ToBase64String(Encoding.ASCII.GetBytes(CC.EncryptStringUsingTripleDES(CC.userName)))},
                    { "password",Convert.ToBase64String(Encoding.ASCII.GetBytes(CC.EncryptStringUsingTripleDES(CC.password)))},
                    { "projectId",projectId},
                    { "docTypeCode",docTypeCode},
                    { "docTitle",_strFileNameWOExtension},
                    { "fileName",Path.GetFileName(filePath)},
                    { "file-last-modified" ,lastmodified.ToString()},
                    { "documentId" ,fileID}
                };

                var client = GetHttpClient();

                using (var content = new MultipartFormDataContent("Upload----" + DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                {
                    // The headers go with this request, not with the client that every upload shares.
                    foreach (var header in headers)
                    {
                        content.Headers.Add(header.Key, header.Value);
                    }
                    using (var fs = new FileStream(compressedFilePath, FileMode.Open))
                    {
                        using (var streamContent = new StreamContent(fs))
                        {
                            // The part is named after the compressed file without ".gz" and
                            // carries the compressed file name; for example, the name is
                            // "plan+A.pdf" and the file name is "plan+A.pdf.gz".
                            content.Add(streamContent, Path.GetFileNameWithoutExtension(compressedFilePath), Path.GetFileName(compressedFilePath));
                            using (var message = await client.PostAsync(uploadUri.ToString(), content).ConfigureAwait(false))
                            {
                                var _statusCode = message.StatusCode;
                                var input = await message.Content.ReadAsStringAsync().ConfigureAwait(false);

                                // Any non-OK status returns Failed with a generic message, and the
                                // body read above is not examined in that case.
                                if (_statusCode != System.Net.HttpStatusCode.OK)
                                {
                                    string _errMsg = "Unknown error";
                                    _dictResponse.Add("result", "Failed");
                                    _dictResponse.Add("resultMessage", _errMsg);
                                }
                                else
                                {
                                    try
                                    {
                                        //Fetch response from response xml
                                        XElement resultXml = XElement.Parse(input);
                                        // An OK reply must be XML containing SynchStatuscode and
                                        // SynchResponseDesc. If either is missing or the text is
                                        // not XML, the exception is logged together with the raw
                                        // reply and rethrown, and the outer catch returns Failed.
                                        resultForECMCompressedUpload = resultXml.Element("SynchStatuscode").Value;
                                        errMsgForECMCompressedUpload = resultXml.Element("SynchResponseDesc").Value;
                                        if (resultXml.Element("SynchStatuscode").Value != "success")
                                        {
                                            Log.WriteLog("DMRepoDAL", "uploadECMCDocument", resultForECMCompressedUpload + " " + errMsgForECMCompressedUpload, LogType.MESSAGE);
                                            _dictResponse.Add("result", "Failed");
                                            _dictResponse.Add("resultMessage", resultForECMCompressedUpload + " " + errMsgForECMCompressedUpload);
                                        }
                                        else
                                        {
                                            ECMDocument uploadedECMDoc = new ECMDocument();
                                            resultForECMCompressedUpload = resultXml.Element("SynchStatuscode").Value;
                                            uploadedECMDoc.isRevision = true;
                                            uploadedECMDoc.id = Convert.ToInt64(resultXml.Element("SynchUploadDocOraseq").Value);
                                            uploadedECMDoc.revID = resultXml.Element("SynchUploadDocRevOraseq").Value;
                                            uploadedECMDoc.Name = uploadedECMDoc.Title = System.IO.Path.GetFileNameWithoutExtension(filePath);
                                            uploadedECMDoc.fullName = System.IO.Path.GetFileName(filePath);
                                            // The creator name drops everything up to and
                                            // including the first "||" and is upper-cased; for
                                            // example, "t1||user1" becomes "USER1". A name without
                                            // "||" is only upper-cased.
                                            uploadedECMDoc.CreatedBy = (CC.userName.Contains("||") ? CC.userName.Substring(CC.userName.IndexOf("||") + 2, CC.userName.Length - CC.userName.IndexOf("||") - 2) : CC.userName);
                                            if (!String.IsNullOrEmpty(uploadedECMDoc.CreatedBy))
                                            {
                                                uploadedECMDoc.CreatedBy = uploadedECMDoc.CreatedBy.ToUpper();
                                            }
                                            uploadedECMDoc.CreatedOn = DateTime.Now;
                                            uploadedECMDoc.Size = size;
                                            uploadedECMDoc.projectType = "PM";
                                            uploadedECMDoc.docTypeCode = docTypeCode;
                                            uploadedECMDoc.projectID = Convert.ToInt64(projectId);
                                            uploadedECMDoc.revNo = "0";
                                            pmDocTypeCount = resultXml.Element("SynchUploadDocTypeCount").Value;
                                            _dictResponse.Add("result", "Success");
                                            _dictResponse.Add("resultMessage", input);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Log.WriteLog("DMRepoDAL", "uploadECMCDocument( Process response)", "Response = " + Environment.NewLine + input + Environment.NewLine + "Exception: " + e.Message + " --Stack Trace-- " + e.StackTrace, LogType.EXCEPTION);
                                        throw;
                                    }
                                }
                            }
                        }
                    }
                }

                return _dictResponse;
            }
            catch (Exception ex)
            {
                Log.WriteLog("DMRepoDAL", "uploadECMCDocument", ex.Message + " --Stack Trace-- " + ex.StackTrace, LogType.EXCEPTION);
                if (showError)
                {
                    ErrorBox.Show("SylaRo ECM", ex.Message, ex.StackTrace, SystemIcons.Error);
                }
                if (_dictResponse.Count == 0)
                {
                    _dictResponse.Add("result", "Failed");
                    _dictResponse.Add("resultMessage", "An error occured while uploading the file to SylaRo");
                }
                return _dictResponse;
            }
            finally
            {
                // Runs after either return, so the temp .gz file does not outlive the call. When
                // the failure happened before compression the path is "", and File.Exists("") is
                // false.
                if (File.Exists(compressedFilePath))
                {
                    File.Delete(compressedFilePath);
                }
            }
        }

        /// <summary>
        /// Uploads a new revision of an existing document, identified by _strDocOraseq, to
        /// uploadSynchRev. It uses the same compression, shared client, content headers and
        /// temp-file cleanup as uploadECMCDocumentNew, but compresses before reading the original
        /// file's timestamp and size. isAutoRename is "Y" only when the RevisionRename setting is
        /// exactly "Yes".
        /// </summary>
        public async Task<Dictionary<string, string>> UploadECMDocumentRevision(string filePath, string _strProjectID, string _strDocOraseq, string _strDocTypeCode, bool showError)
        {
            Dictionary<string, string> _dictResponse = new Dictionary<string, string>();
            string compressedFilePath = "";
            try
            {
                compressedFilePath = CompressFile(filePath);
                DateTime lastmodified = File.GetLastWriteTimeUtc(filePath);

                FileInfo fInfo = new System.IO.FileInfo(filePath);
                long _persistedFileLength = fInfo.Length;
                string size = _persistedFileLength.ToString();

                string uploadRevisionResult = "";
                string uploadRevErrorMessage = "";

                //Create upload URI
                var uploadUri = new Uri(GetBaseURL() + "uploadSynchRev");

                String _strCompressedFileNameWithoutAdtnlFileExtnsn = Path.GetFileNameWithoutExtension(compressedFilePath);
                String _strFileNameWOExtension = Path.GetFileNameWithoutExtension(_strCompressedFileNameWithoutAdtnlFileExtnsn);
                // _strFileName is the URL-encoded original name, such as "plan+A.pdf", whereas the
                // new-document upload sends the unencoded name.
                String _strFileName = Path.GetFileName(_strCompressedFileNameWithoutAdtnlFileExtnsn);

                Dictionary<String, String> headersRevUpload = new Dictionary<String, String>();
                headersRevUpload.Add("username", Convert.ToBase64String(Encoding.ASCII.GetBytes(ConfigurationHandler.EncryptStringUsingTripleDES(ConfigurationHandler.userName))));
                headersRevUpload.Add("password", Convert.ToBase64String(Encoding.ASCII.GetBytes(ConfigurationHandler.EncryptStringUsingTripleDES(ConfigurationHandler.password))));
                headersRevUpload.Add("projectId", _strProjectID);
                headersRevUpload.Add("ecmdocOraseq", _strDocOraseq);
                headersRevUpload.Add("revTitle", _strFileNameWOExtension);
                headersRevUpload.Add("docTypeCode", _strDocTypeCode);
                headersRevUpload.Add("docTitle", _strFileNameWOExtension);
                headersRevUpload.Add("fileName", _strFileName);
                headersRevUpload.Add("file-last-modified", lastmodified.ToString());
                headersRevUpload.Add("isAutoRename", ConfigurationHandler.GetValueFromConfigFile("RevisionRename") == "Yes" ? "Y" : "N");
                // Obtains the shared client, so the request-specific headers are attached to the
                // content below rather than to the client.
                var client = GetHttpClient();
                using (var content = new MultipartFormDataContent("Upload----" + DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                {
                    // The headers go with this request, not with the client that every upload shares.
                    foreach (var header in headersRevUpload)
                    {
                        content.Headers.Add(header.Key, header.Value);
                    }
                    using (var fs = new FileStream(compressedFilePath, FileMode.Open))
                    {
                        using (var streamContent = new StreamContent(fs))
                        {
                            //Replace file path with the file name (done to rename the metadata by server
                            content.Add(streamContent, Path.GetFileNameWithoutExtension(compressedFilePath), Path.GetFileName(compressedFilePath));
                            using (var message = await client.PostAsync(uploadUri.ToString(), content).ConfigureAwait(false))
                            {
                                var _statusCode = message.StatusCode;
                                var statusCodeString = _statusCode.ToString();
                                var input = await message.Content.ReadAsStringAsync().ConfigureAwait(false);

                                if (_statusCode != System.Net.HttpStatusCode.OK)
                                {
                                    string _errMsg = "Unknown error";
                                    _dictResponse.Add("result", "Failed");
                                    _dictResponse.Add("resultMessage", _errMsg);
                                }
                                else
                                {
                                    try
                                    {
                                        //Fetch response from response xml
                                        XElement resultXml = XElement.Parse(input);
                                        uploadRevisionResult = resultXml.Element("SynchStatuscode").Value;
                                        uploadRevErrorMessage = resultXml.Element("SynchResponseDesc").Value;
                                        // A non-success status is logged as an exception and
                                        // returned as Failed, with the status and description
                                        // joined by a space.
                                        if (resultXml.Element("SynchStatuscode").Value != "success")
                                        {
                                            Log.WriteLog("DMRepoDAL", "UploadECMDocumentRevision", uploadRevisionResult + " " + uploadRevErrorMessage, LogType.EXCEPTION);
                                            _dictResponse.Add("result", "Failed");
                                            _dictResponse.Add("resultMessage", uploadRevisionResult + " " + uploadRevErrorMessage);
                                        }
                                        else
                                        {
                                            // A success reply must contain SynchUploadDocRevcount;
                                            // if it is missing, the exception propagates to the
                                            // outer catch and the call returns Failed.
                                            string revCount = resultXml.Element("SynchUploadDocRevcount").Value;

                                            long revNo;
                                            bool result = Int64.TryParse(revCount, out revNo);
                                            if (result)
                                            {
                                                _persistedFileLength = revNo;
                                                revNo = _persistedFileLength - 1;
                                            }

                                            _dictResponse.Add("result", "Success");
                                            _dictResponse.Add("resultMessage", input);

                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Log.WriteLog("DMRepoDAL", "UploadECMDocumentRevision( Process response)", "Response = " + Environment.NewLine + input + Environment.NewLine + "Exception: " + e.Message + " --Stack Trace-- " + e.StackTrace, LogType.EXCEPTION);
                                        throw;
                                    }
                                }
                            }
                        }
                    }
                }

                return _dictResponse;
            }
            catch (Exception ex)
            {
                Log.WriteLog("DMRepoDAL", "UploadECMDocumentRevision", ex.Message + " --Stack Trace-- " + ex.StackTrace, LogType.EXCEPTION);
                if (showError)
                {
                    ErrorBox.Show("SylaRo ECM", ex.Message, ex.StackTrace, SystemIcons.Error);
                }
                if (_dictResponse.Count == 0)
                {
                    _dictResponse.Add("result", "Failed");
                    _dictResponse.Add("resultMessage", "An error occured while uploading the file to SylaRo");
                }
                return _dictResponse;
            }
            finally
            {
                if (File.Exists(compressedFilePath))
                {
                    File.Delete(compressedFilePath);
                }

            }
        }

        //Get the ECM Documents List from server
        public List<ECMDocument> getECMDocsMetadata(string userName, string password, string docTypeCode,
            string projectId, out string result, out string errType, out string errmsg)
        {
            // Returns the document list for a project and document type, or null in three cases:
            // no EcmDocmetaInfoUser rows, a row with a non-success status (result and errmsg then
            // hold its values), or an exception (errmsg holds its message). Callers tell these
            // apart through result and errmsg.
            result = "";
            errmsg = "";
            errType = "";
            try
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("username", userName);
                args.Add("password", password);
                args.Add("docTypeCode", docTypeCode);
                args.Add("projectId", projectId);
                string methodName = "getecmdocsmetadata";
                string URL = GetURL(methodName, args);
                XElement doc = null;
                // The WebClient decodes the reply with UTF-8, as set on client.Encoding, so
                // non-ASCII titles and file names are read correctly.
                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    client.Encoding = System.Text.Encoding.UTF8;
                    string content = client.DownloadString(URL);
                    doc = XElement.Parse(content);
                }

                if (doc != null)
                {
                    XNamespace NPSLOCAL = doc.GetDefaultNamespace();

                    if (doc.Elements(NPSLOCAL + "EcmDocmetaInfoUser").Count() > 0)
                    {
                        List<ECMDocument> toReturn = new List<ECMDocument>();
                        foreach (XElement docMetaInfo in doc.Elements(NPSLOCAL + "EcmDocmetaInfoUser"))
                        {
                            string responseDescription = docMetaInfo.Element(NPSLOCAL + "ecmResponseDescription").Value;
                            if (responseDescription != "success")
                            {
                                Log.WriteLog("DMRepoDAL", "getECMDocDetails", "response description: " + responseDescription + " error: " + docMetaInfo.Element(NPSLOCAL + "ecmErrorMsg").Value, LogType.MESSAGE);
                                result = responseDescription;
                                errmsg = docMetaInfo.Element(NPSLOCAL + "ecmErrorMsg").Value;
                                return null;
                            }

                            //otherwise all the ok
                            ECMDocument ecmDocObj = new ECMDocument();

                            ecmDocObj.CreatedBy = docMetaInfo.Element(NPSLOCAL + "ecmdCreateUser").Value;
                            // The create date and the sequence are converted only when non-empty.
                            // Convert.ToDateTime uses the current culture, so the date text must
                            // be in a form that culture accepts.
                            if (!string.IsNullOrEmpty(docMetaInfo.Element(NPSLOCAL + "ecmdCreateDate").Value))
                            {
                                ecmDocObj.CreatedOn = Convert.ToDateTime(docMetaInfo.Element(NPSLOCAL + "ecmdCreateDate").Value);
                            }

                            ecmDocObj.docSysId = docMetaInfo.Element(NPSLOCAL + "ecmdId").Value;
                            ecmDocObj.docTypeCode = docTypeCode;
                            ecmDocObj.fullName = docMetaInfo.Element(NPSLOCAL + "ecmdFilename").Value;
                            if (!string.IsNullOrEmpty(docMetaInfo.Element(NPSLOCAL + "ecmdOraseq").Value))
                            {
                                ecmDocObj.id = Convert.ToInt64(docMetaInfo.Element(NPSLOCAL + "ecmdOraseq").Value);
                            }
                            ecmDocObj.objectOraseq = docMetaInfo.Element(NPSLOCAL + "ecmdOraseq").Value;
                            ecmDocObj.isRevision = true;
                            ecmDocObj.projectType = "PM";
                            ecmDocObj.Title = docMetaInfo.Element(NPSLOCAL + "ecmdTitle").Value;
                            ecmDocObj.Name = ecmDocObj.Title;
                            ecmDocObj.projectID = Convert.ToInt64(projectId);
                            ecmDocObj.revCount = docMetaInfo.Element(NPSLOCAL + "ecmdRevCount").Value;
                            ecmDocObj.revID = docMetaInfo.Element(NPSLOCAL + "ecmdRevOraseq").Value;
                            ecmDocObj.Size = docMetaInfo.Element(NPSLOCAL + "ecmdSize").Value;
                            ecmDocObj.revNo = docMetaInfo.Element(NPSLOCAL + "ecmdRevNum").Value;
                            //CheckedOut flag
                            string currentCheckedOutFlag = docMetaInfo.Element(NPSLOCAL + "ecmdCheckOutFlag").Value;
                            string currentCheckedOutUser = docMetaInfo.Element(NPSLOCAL + "ecmdCheckOutUser").Value;
                            // A document counts as locked when the flag is "1" or "L" in either
                            // case. The lock owner is lower-cased and compared with the current
                            // user name after the tenant id has been removed, so an owner of
                            // "USER1" matches "user1".
                            if (!string.IsNullOrEmpty(currentCheckedOutFlag) && (currentCheckedOutFlag == "1" || currentCheckedOutFlag.ToUpper() == "L"))
                            {
                                ecmDocObj.isLocked = true;
                                ecmDocObj.lockedBy = currentCheckedOutUser;
                                if (!string.IsNullOrEmpty(ecmDocObj.lockedBy))
                                {
                                    ecmDocObj.lockedBy = ecmDocObj.lockedBy.ToLower();
                                    string currentUser = UtilityFunctions.RemoveTennantIdFromUserName(CC.userName);
                                    if (ecmDocObj.lockedBy == currentUser.ToLower())
                                        ecmDocObj.isLockedBySameUser = true;
                                    else
                                        ecmDocObj.isLockedBySameUser = false;
                                }
                            }
                            ecmDocObj.ecmMetaDataDetails = new List<ECMDocumentMetaData>();
                            string metaDataStr = docMetaInfo.Element(NPSLOCAL + "ecmdMetadata").Value;
                            // The metadata fragment is wrapped in a single root element and passed
                            // through EscapeXmlTagValues for the TITLE, TYPE, VALUE and COLUMN
                            // tags before extractMetaData fills the document's list.
                            metaDataStr = "<metadata>" + metaDataStr + "</metadata>";
                            metaDataStr = UtilityFunctions.EscapeXmlTagValues(metaDataStr, new string[] { "TITLE", "TYPE", "VALUE", "COLUMN" });
                            ECMDocument.extractMetaData(ecmDocObj.ecmMetaDataDetails, metaDataStr);

                            toReturn.Add(ecmDocObj);
                            // result is set for each document, so a normal return leaves it as
                            // "success".
                            result = "success";
                        }
                        return toReturn;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                errmsg = e.Message;
                string innerExceptionMessage = e.InnerException != null ? e.InnerException.Message : "NULL";
                Log.WriteLog("DMRepoDAL", "getECMDocsMetadata", e.Message + " --Inner Exeption : " + innerExceptionMessage, LogType.EXCEPTION);
                return null;
            }
        }

        //Gets Revision for ECM Doc
        public List<ECMDocument> GetECMRevisionList(string userName, string password, ECMDocument doc, out string result, out string errType, out string errmsg)
        {
            errType = "";
            result = "";
            errmsg = "";
            // This list is returned on every path: empty for an empty reply, partial up to the
            // first failing row, and complete on success.
            List<ECMDocument> ecmDocRevs = new List<ECMDocument>();
            try
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("username", userName);
                args.Add("password", password);
                args.Add("projectId", doc.projectID.ToString());
                args.Add("docTypeCode", doc.docTypeCode);
                args.Add("ecmdocOraseq", doc.id.ToString());
                string methodName = "getEcmRevisions";
                string URL = GetURL(methodName, args);
                Log.WriteLog("DMRepoDAL", "GetECMRevisionList", "Request_URL(GET) : " + URL.Split('?')[0], LogType.MESSAGE);
                XElement revisionsXml = XElement.Load(URL);
                if (revisionsXml != null)
                {
                    XNamespace NPSLOCAL = revisionsXml.GetDefaultNamespace();
                    string response = "";
                    var responseXml = revisionsXml.Elements().Select(
                              type => new
                              {
                                  ID = (string)type.Element(NPSLOCAL + "ecmdOraseq"),
                                  Name = (string)type.Element(NPSLOCAL + "ecmdTitle"),
                                  FullName = (string)type.Element(NPSLOCAL + "ecmdFilename"),
                                  RevID = (string)type.Element(NPSLOCAL + "ecmdRevOraseq"),
                                  RevNo = (string)type.Element(NPSLOCAL + "ecmdRevNum"),
                                  CreatedOn = (string)type.Element(NPSLOCAL + "ecmdCreateDate"),
                                  CreatedBy = (string)type.Element(NPSLOCAL + "ecmdCreateUser"),
                                  Response = (string)type.Element(NPSLOCAL + "ecmResponseDescription"),
                                  ecmdSize = (string)type.Element(NPSLOCAL + "ecmdSize"),
                                  errorMsg = (string)type.Element(NPSLOCAL + "ecmErrorMsg")
                              });



                    if (responseXml.Count() == 0)
                    {
                        result = "Cannot complete this operation.";
                        return ecmDocRevs;
                    }
                    foreach (var v in responseXml)
                    {
                        response = v.Response;
                        if (response != "success")
                        {
                            //ex: error code = 4, response = error
                            errmsg = v.errorMsg;
                            // An empty or non-numeric status makes Convert.ToInt32 throw, and the
                            // catch then sets result to the exception message.
                            result = ErrorCode.GetErrorCodeString(Convert.ToInt32(response), out errType);
                            Log.WriteLog("DMRepoDAL", "getEcmRevisions", "Method Response: " + response, LogType.MESSAGE);
                            return ecmDocRevs;
                        }

                        ECMDocument revObj;
                        // A revision without a size uses the shorter ECMDocument constructor;
                        // otherwise the revision number and size are passed as well.
                        if (string.IsNullOrEmpty(v.ecmdSize))
                            revObj = new ECMDocument(doc.projectID, Convert.ToInt64(v.ID), doc.docTypeCode, v.Name, false);
                        else
                        {
                            revObj = new ECMDocument(doc.projectID, Convert.ToInt64(v.ID), doc.docTypeCode, v.Name, v.RevNo, v.ecmdSize, false);
                        }
                        revObj.fullName = v.FullName;
                        revObj.revID = v.RevID;
                        revObj.revNo = v.RevNo;
                        revObj.objectOraseq = doc.objectOraseq;

                        revObj.CreatedBy = v.CreatedBy ?? "";
                        // A missing create date gives null, which is not "", so it reaches
                        // Convert.ToDateTime, which maps a null string to DateTime.MinValue.
                        if (v.CreatedOn != "")
                        {
                            revObj.CreatedOn = Convert.ToDateTime(v.CreatedOn);
                        }
                        
                        revObj.projectType = "PM";
                        // Name is replaced by the file name. Every revision shares the parent
                        // document's metadata list object, so changing one revision's metadata
                        // changes it for all of them.
                        revObj.Name = v.FullName;
                        revObj.ecmMetaDataDetails = doc.ecmMetaDataDetails;
                        ecmDocRevs.Add(revObj);
                    }
                    Log.WriteLog("DMRepoDAL", "GetECMRevisionList", "Method Response: " + response, LogType.MESSAGE);
                    if (response == "success")
                    {
                        result = response;
                    }
                }
                else
                    result = "Cannot complete this operation.";
            }
            catch (Exception e)
            {
                errmsg = e.Message + Environment.NewLine + e.StackTrace;
                if (e.Message.Contains("The remote server returned an error: (503) Server Unavailable.") || e.Message.Contains("Unable to connect to the remote server"))
                {
                    result = "Not able to connect with SylaRo server. Please try later.";
                }
                else
                {
                    result = e.Message;
                }

                Log.WriteLog("DMRepoDAL", "GetECMRevisionList", e.Message, LogType.EXCEPTION);
            }
            return ecmDocRevs;
        }

        /// <summary>
        /// Downloads one revision as a gzip file into the temp folder, then decompresses it to
        /// downloadPath on a background thread and returns before that work finishes. The returned
        /// string is the error text from HttpGetRequest, a long-path message containing the request
        /// URL, or an exception message. mreForECMDocDownload is set on every path, and on success
        /// only after decompression, so a caller can wait on it to know the file is complete.
        /// </summary>
        public string downloadFile(ECMDocument ecmdoc, string downloadPath, Action<int, long> updateProgress, bool showError)
        {
            string result = string.Empty;
            try
            {
                string serviceUrl = string.Empty;
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("username", ConfigurationHandler.userName);
                args.Add("password", ConfigurationHandler.password);
                args.Add("ecmdocOraseq", ecmdoc.id.ToString());
                args.Add("revisionNumber", ecmdoc.revNo);
                args.Add("ecmRevisionOraseq", ecmdoc.revID);
                serviceUrl = GetURL("getfile", args);

                String fileName = downloadPath;
                String pathForDirectoryCreation = String.Empty;
                // A local path of 260 characters or more, or a folder path of 248 or more, is
                // beyond the classic Windows path limits, so the download is skipped.
                // pathDoesNotExists is true when the folder does exist, so a missing target folder
                // also takes this skip branch with the same message.
                if (fileName.Length < 260)
                    pathForDirectoryCreation = Path.GetDirectoryName(fileName);
                var pathDoesNotExists = Directory.Exists(pathForDirectoryCreation);
                if (!pathDoesNotExists || string.IsNullOrEmpty(fileName) || fileName.Length >= 260 || string.IsNullOrEmpty(pathForDirectoryCreation) || pathForDirectoryCreation.Length >= 248)
                {
                    Log.WriteLog("DMRepoDAL", "downloadFile", "LOCAL DOWNLOAD FILE-PATH TOO LONG! SKIPPING DOWNLOAD FOR -- " +
                                                               "\nDocument Name: " + ecmdoc.Title + ", Folder: " + ecmdoc.docTypeCode +
                                                               ", Local Download File Path: " + fileName,
                                                               LogType.MESSAGE);

                    // The message includes the full request URL with its param, since pasting it
                    // into a browser repeats the same request.
                    result = "The full file-path, for local copy, is too long to be saved. You may download it by pasting the following URL in a web browser:\n\n" + serviceUrl;

                    mreForECMDocDownload.Set();

                    return result;
                }

                Log.WriteLog("DMRepoDAL", "downloadFile", "Service URL(getFile): " + serviceUrl.Split('?')[0], LogType.MESSAGE);
                HttpGetRequest request = new HttpGetRequest(serviceUrl);
                // Progress reports are forwarded through Download_onProgressChanged to
                // updateProgress as (progress, fileSize).
                request.onProgressChanged += (object Sender, int e, long fileSize) => Download_onProgressChanged(Sender, e, updateProgress, fileSize);
                string errMsg = "";
                bool downloadSuccess = false;
                string fileTempPath = String.Empty;
                // The temp name is the document's file name with its extension replaced by ".gz";
                // for example, "plan.pdf" becomes "plan.gz". Two documents with the same base name
                // therefore share this temp path.
                fileTempPath = Path.Combine(Path.GetTempPath(), Path.ChangeExtension(Path.GetFileName(ecmdoc.fullName), ".gz"));
                request.DownloadFile(fileTempPath, out errMsg, out downloadSuccess);
                result = errMsg;

                if (downloadSuccess)
                {
                    Thread t1 = new Thread(new ThreadStart(() =>
                    {
                        try
                        {
                            FileInfo fileToDecompress = new FileInfo(fileTempPath);
                            using (FileStream fileInputStream = fileToDecompress.OpenRead())
                            {
                                using (FileStream fileOutputStream = File.Create(downloadPath))
                                {
                                    using (GZipStream decompressionStream = new GZipStream(fileInputStream, CompressionMode.Decompress))
                                    {
                                        // Copies the decompressed data in 64 MiB blocks (64 × 1024
                                        // × 1024 bytes). The loop ends when Read returns 0 at the
                                        // end of the gzip stream.
                                        byte[] buffer = new byte[67108864];
                                        int nRead = 0;
                                        while ((nRead = decompressionStream.Read(buffer, 0, buffer.Length)) > 0)
                                        {
                                            fileOutputStream.Write(buffer, 0, nRead);
                                        }
                                    }
                                }
                            }
                            // The temp .gz file is deleted only after a successful decompression.
                            // If decompression throws, the file stays in the temp folder and the
                            // error is only logged, not returned to the caller.
                            if (File.Exists(fileTempPath))
                            {
                                File.Delete(fileTempPath);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.WriteLog("DMRepoDAL", "downloadFile", ex.Message + "------Stack Trace : " + ex.StackTrace, LogType.EXCEPTION);
                        }
                        finally
                        {
                            mreForECMDocDownload.Set();
                        }
                    }));
                    // As a background thread, the decompression does not keep the process alive;
                    // if the application exits first, the thread is stopped before the file is
                    // complete.
                    t1.IsBackground = true;
                    t1.Start();
                }
                else
                {
                    // After a failed download the partial temp file is removed and, when showError
                    // is set, the user sees the error text.
                    if (File.Exists(fileTempPath))
                    {
                        File.Delete(fileTempPath);
                    }
                    if (showError)
                    {
                        ErrorBox.Show("SylaRo ECM", "Download Failed : " + ecmdoc.Name, errMsg, SystemIcons.Error);
                    }
                    mreForECMDocDownload.Set();
                }
                return result;
            }
            catch (Exception ex)
            {
                Log.WriteLog("DMRepoDAL", "downloadFile", ex.Message + "------Stack Trace : " + ex.StackTrace, LogType.EXCEPTION);
                if (showError)
                {
                    ErrorBox.Show("SylaRo ECM", "Download Failed : " + ecmdoc.Name, ex.Message, SystemIcons.Error);
                }
                mreForECMDocDownload.Set();
                result = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// Passes progress and file size on to the optional callback. A null callback is ignored,
        /// and any exception thrown by the callback is logged so that it cannot interrupt the
        /// download.
        /// </summary>
        private void Download_onProgressChanged(object sender, int progress, Action<int, long> updateProgress, long fileSize)
        {
            try
            {
                if (updateProgress != null)
                {
                    updateProgress(progress, fileSize);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("Box", "multipartPost_onProgressChanged", ex.Message + Environment.NewLine + "StackTrace:" + ex.StackTrace, LogType.EXCEPTION);
            }
        }
    }
}
