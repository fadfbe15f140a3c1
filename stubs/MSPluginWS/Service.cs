// Stand-in for the plug-in web service (MSPluginWebService/resources/MSPluginWS): the calls
// DMRepoDAL makes, decoded and answered from the in-memory state that Program.cs serves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using UglyToad.PdfPig;

namespace MSPluginWS
{
    /// <summary>
    /// Decodes a request, runs the call it names against the in-memory state and writes the XML
    /// reply. Codes in replies are "success" or the service's numeric error codes.
    /// </summary>
    class Service
    {
        const string Success = "success", InvalidCredentials = "906", GenericError = "999";
        const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        class Item
        {
            public long Oraseq, ProjectId;
            public string Uuid, Id, Title, Description, Status, StatusDesc, Question, Answer;
            public string TypeCode, TypeDesc, Priority, PriorityDesc;
            public XElement Contact;
            public DateTime DueDate;
        }

        class Revision
        {
            public long Oraseq;
            public int Number;
            public string FileName, User;
            public DateTime Created;
            public byte[] Data;
        }

        class Document
        {
            public long Oraseq, ProjectId;
            public string DocTypeCode, Id, Title;
            public List<Revision> Revisions = new List<Revision>();
            public Revision Latest { get { return Revisions.Last(); } }
        }

        class Attachment
        {
            public string FileName;
            public byte[] Data;
        }

        class Request
        {
            public HttpListenerContext Context;
            public Dictionary<string, string> Args = new Dictionary<string, string>();
            public byte[] File;
            public string this[string key] { get { string v; return Args.TryGetValue(key, out v) ? v : ""; } }
        }

        readonly XElement data;
        readonly object gate = new object();
        readonly List<Item> issues = new List<Item>(), rfis = new List<Item>();
        readonly List<Document> documents = new List<Document>();
        readonly Dictionary<Guid, Attachment> attachments = new Dictionary<Guid, Attachment>();
        long nextOraseq = 1000;

        public Service(XElement data)
        {
            this.data = data;
        }

        static XElement E(string name, object value)
        {
            return new XElement(name, value ?? "");
        }

        static string A(XElement element, string name)
        {
            return (string)element.Attribute(name) ?? "";
        }

        public void Handle(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (path.StartsWith(Program.WebPath))
                {
                    ServePage(context, path.Substring(Program.WebPath.Length).Split('/'));
                    return;
                }
                Request request = Read(context);
                string method = path.Substring(path.LastIndexOf('/') + 1);
                if (method == "getfile")
                {
                    SendFile(request);
                    return;
                }
                XElement reply;
                lock (gate)
                    reply = Call(method, request);
                if (reply == null)
                    Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("unknown method " + method));
                else
                    Send(context, 200, "application/xml; charset=utf-8", Encoding.UTF8.GetBytes(reply.ToString(SaveOptions.DisableFormatting)));
            }
            catch (Exception ex)
            {
                try { Send(context, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message)); } catch { }
            }
        }

        static void Send(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        // GET arguments arrive as param=Base64(Base64(TripleDES("k1=v1&k2=v2..."))); form fields and
        // upload headers carry only the user name and password encrypted the same way.
        Request Read(HttpListenerContext context)
        {
            var request = new Request { Context = context };
            HttpListenerRequest http = context.Request;
            if (http.HttpMethod == "GET")
            {
                string raw = http.RawUrl;
                int at = raw.IndexOf("param=");
                if (at >= 0)
                {
                    foreach (string pair in Regex.Split(Decrypt(raw.Substring(at + 6)), "&(?=[A-Za-z]+=)"))
                    {
                        int eq = pair.IndexOf('=');
                        if (eq > 0)
                            request.Args[pair.Substring(0, eq)] = pair.Substring(eq + 1);
                    }
                }
                return request;
            }
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                http.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            if ((http.ContentType ?? "").StartsWith("multipart/form-data"))
            {
                foreach (string key in http.Headers.AllKeys)
                    request.Args[key] = http.Headers[key];
                // DMRepoDAL URL-encodes the names of uploaded files.
                foreach (string key in new[] { "docTitle", "revTitle", "fileName" }.Where(request.Args.ContainsKey).ToList())
                    request.Args[key] = HttpUtility.UrlDecode(request.Args[key]);
                byte[] part = FirstFilePart(body, http.ContentType);
                if (part != null)
                    request.File = Gunzip(part);
            }
            else
            {
                var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                foreach (string key in form.AllKeys.Where(k => k != null))
                    request.Args[key] = form[key];
            }
            foreach (string key in new[] { "username", "password" })
            {
                if (request.Args.ContainsKey(key))
                    request.Args[key] = Decrypt(request.Args[key]);
            }
            return request;
        }

        string Decrypt(string value)
        {
            try
            {
                byte[] cipher = Convert.FromBase64String(Encoding.ASCII.GetString(Convert.FromBase64String(value)));
                using (var des = new TripleDESCryptoServiceProvider())
                using (var decryptor = des.CreateDecryptor(Encoding.ASCII.GetBytes(A(data, "key")), Encoding.ASCII.GetBytes(A(data, "vector"))))
                    return Encoding.ASCII.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
            catch (Exception)
            {
                return "";
            }
        }

        static byte[] Gunzip(byte[] gzip)
        {
            using (var input = new GZipStream(new MemoryStream(gzip), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }

        static byte[] Gzip(byte[] plain)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                    gzip.Write(plain, 0, plain.Length);
                return output.ToArray();
            }
        }

        // The body of the first part that carries a file name.
        static byte[] FirstFilePart(byte[] body, string contentType)
        {
            string boundary = contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
            Encoding latin1 = Encoding.GetEncoding(28591);
            string text = latin1.GetString(body);
            foreach (string part in text.Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                int headerEnd = part.IndexOf("\r\n\r\n");
                if (headerEnd < 0 || !part.Substring(0, headerEnd).Contains("filename"))
                    continue;
                string content = part.Substring(headerEnd + 4);
                return latin1.GetBytes(content.EndsWith("\r\n") ? content.Substring(0, content.Length - 2) : content);
            }
            return null;
        }

        bool SignedIn(Request request)
        {
            return data.Elements("user").Any(u => A(u, "name") == request["username"] && A(u, "password") == request["password"]);
        }

        XElement Project(string id)
        {
            return data.Elements("project").FirstOrDefault(p => A(p, "id") == id);
        }

        static IEnumerable<Guid> Uuids(string list)
        {
            foreach (string text in list.Split(','))
            {
                Guid uuid;
                if (Guid.TryParse(text.Trim(), out uuid))
                    yield return uuid;
            }
        }

        XElement Call(string method, Request r)
        {
            bool ok = SignedIn(r);
            string code = ok ? Success : InvalidCredentials;
            string message = ok ? "" : "Invalid user name or password";
            switch (method)
            {
                case "getWebServiceFlags":
                    return new XElement("webServiceFlags", E("responseDescription", code), E("errormsg", message));
                case "getProjects":
                    if (!ok)
                        return new XElement("projects", new XElement("project", E("ecmpResponseDescription", code), E("ecmErrorMsg", message)));
                    return new XElement("projects", data.Elements("project").Select(p => new XElement("project",
                        E("ecmpProjOraseq", A(p, "id")), E("ecmpProjName", A(p, "name")), E("ecmpProjCode", A(p, "code")),
                        E("ecmpResponseDescription", code), E("ecmErrorMsg", ""))));
                case "getPmContacts":
                    return GetContacts(r, ok, message);
                case "createURL":
                    return CreateUrl(r, code, message);
                case "getObjectConfigDocType":
                    {
                        XElement docType = data.Elements("docType").FirstOrDefault(d => A(d, "object") == r["pObjectType"]);
                        if (ok && (docType == null || Project(r["projectId"]) == null))
                        {
                            code = "908";
                            message = "No document type for " + r["pObjectType"];
                        }
                        return new XElement("objectConfig", E("responseDescription", code), E("ecmObjDfltDocType", ok && docType != null ? A(docType, "code") : ""), E("ecmErrorMsg", message));
                    }
                case "getMandatoryFieldsforIssue":
                    return new XElement("mandatoryFields", E("responseDescription", code), E("errormsg", message), !ok ? null : new object[] {
                        new XElement("dmissueobjectStatuses", data.Elements("issueStatus").Select(s => new XElement("statusdetail",
                            E("dmisActiveFlag", A(s, "active")), E("dmisStatusCode", A(s, "code")), E("dmisDesc", A(s, "desc"))))),
                        new XElement("dmissueobjectPriorities", data.Elements("issuePriority").Select(p => new XElement("prioritydetail",
                            E("dmipPriorityCode", A(p, "code")), E("dmipDesc", A(p, "desc")), E("dmipPrmPriorityLevel", A(p, "level")), E("dmipPrmPriorityDesc", A(p, "levelDesc"))))),
                        new XElement("dmissueobjectTypes", data.Elements("issueType").Select(t => new XElement("typedetail",
                            E("dmitTypeCode", A(t, "code")), E("dmitDesc", A(t, "desc")))))});
                case "getResponsibilityLovIssue":
                    {
                        XElement project = Project(r["projectId"]);
                        if (ok && project == null)
                        {
                            code = "950";
                            message = "No such project";
                        }
                        return new XElement("responsibilityLov", E("responseDescription", code), E("errorMessage", message),
                            new XElement("responsibilityLovDetails", code != Success ? null : project.Elements("contact").Select(c => new XElement("contactDetail",
                                E("pmpcAbbrevPartnCode", A(c, "abbrevPartnerCode")), E("pmpcContactCode", A(c, "code")), E("pmpcContactName", ContactName(c)), E("pmpcPartnName", A(c, "partnerName"))))));
                    }
                case "rfiMandatoryFields":
                    return new XElement("rfiMandatoryFields", E("responseDescription", code), E("errormsg", message),
                        new XElement("pmrfiobjectStatuses", !ok ? null : data.Elements("rfiStatus").Select(s => new XElement("rfiStatus",
                            E("pmrfisSystemFlag", A(s, "system")), E("pmrfisStatusCode", A(s, "code")), E("pmrfisStatusName", A(s, "name")), E("pmrfisStatusClassCode", A(s, "class"))))));
                case "createOnlyIssue":
                case "createOnlyIssueV2":
                    return CreateIssue(r, code, message);
                case "createOnlyRfiV2":
                    return CreateRfi(r, code, message);
                case "getEcmIssueInfo":
                    return ItemRows("issues", issues, r, ok, message, IssueRow);
                case "getEcmRfiInfo":
                    return ItemRows("rfis", rfis, r, ok, message, RfiRow);
                case "getNavisDocThumbnailV2":
                    return Thumbnails(r, ok, message);
                case "createAsyncAttachment":
                    return Attach(r, code, message);
                case "getDocIdStatusV2":
                    return DocumentStatus(r, code, message);
                case "uploadfileNew":
                    return UploadNew(r, code, message);
                case "uploadSynchRev":
                    return UploadRevision(r, code, message);
                case "getecmdocsmetadata":
                    return DocumentList(r, code, message);
                case "getEcmRevisions":
                    return RevisionList(r, code, message);
            }
            return null;
        }

        static string ContactName(XElement contact)
        {
            return (A(contact, "first") + " " + A(contact, "last")).Trim();
        }

        XElement GetContacts(Request r, bool ok, string message)
        {
            XElement project = Project(r["projectId"]);
            if (!ok || project == null)
                return new XElement("contacts", new XElement("EcmProjectcontactUser", E("ecmResponseDescription", ok ? "928" : InvalidCredentials), E("ecmErrorMsg", ok ? "No such project" : message)));
            return new XElement("contacts", project.Elements("contact").Select(c => new XElement("EcmProjectcontactUser",
                E("ecmResponseDescription", Success), E("ecmErrorMsg", ""), E("pmpcContactCode", A(c, "code")), E("pmpcPrefixName", A(c, "prefix")),
                E("pmpcPmRoleCode", A(c, "role")), E("pmpcEmail", A(c, "email")), E("pmpcMiddleName", A(c, "middle")), E("pmpcLastName", A(c, "last")),
                E("pmpcPartnCode", A(c, "partnerCode")), E("pmpcAbbrevPartnCode", A(c, "abbrevPartnerCode")), E("pmpcContactName", ContactName(c)),
                E("pmpcFirstName", A(c, "first")), E("pmpcPartnTypeCode", A(c, "partnerTypeCode")), E("pmpcPartnName", A(c, "partnerName")))));
        }

        // The web page of an issue, RFI or model document: /MSPluginWebService/web/<type>/<oraseq>.
        string PageTitle(string type, string id)
        {
            long oraseq;
            long.TryParse(id, out oraseq);
            Item item = type == "DMISSUE" ? issues.FirstOrDefault(i => i.Oraseq == oraseq) : type == "PMRFI" ? rfis.FirstOrDefault(i => i.Oraseq == oraseq) : null;
            if (item != null)
                return item.Id + " " + item.Title;
            Document document = type == "MODELS" ? documents.FirstOrDefault(d => d.Oraseq == oraseq) : null;
            return document == null ? null : document.Title + " (Rev " + document.Latest.Number + ")";
        }

        XElement CreateUrl(Request r, string code, string message)
        {
            string url = "";
            if (code == Success)
            {
                if (PageTitle(r["pObjectType"], r["pObjectId"]) == null)
                {
                    code = r["pObjectType"] == "DMISSUE" ? "921" : r["pObjectType"] == "PMRFI" ? "918" : "916";
                    message = "No " + r["pObjectType"] + " " + r["pObjectId"];
                }
                else
                    url = r.Context.Request.Url.GetLeftPart(UriPartial.Authority) + Program.WebPath + r["pObjectType"] + "/" + r["pObjectId"];
            }
            return new XElement("objectUrl", E("responseDescription", code), E("ecmObjectUrl", url), E("ecmErrorMsg", message));
        }

        void ServePage(HttpListenerContext context, string[] parts)
        {
            string title;
            lock (gate)
                title = parts.Length == 2 ? PageTitle(parts[0], parts[1]) : null;
            if (title == null)
                Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
            else
                Send(context, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><body><h1>" + HttpUtility.HtmlEncode(title) + "</h1></body></html>"));
        }

        // Checks what a new issue or RFI names; returns the error code, or null when it is whole.
        string CheckNew(XElement project, string contactCode, string status, IEnumerable<string> statuses, out XElement contact)
        {
            contact = project == null ? null : project.Elements("contact").FirstOrDefault(c => A(c, "code") == contactCode);
            if (project == null)
                return "928";
            if (!statuses.Contains(status))
                return GenericError;
            if (contact == null)
                return "950";
            return null;
        }

        XElement CreateIssue(Request r, string code, string message)
        {
            Item issue = null;
            if (code == Success)
            {
                XElement project = Project(r["projectId"]), contact;
                XElement status = data.Elements("issueStatus").FirstOrDefault(s => A(s, "code") == r["status"]);
                XElement priority = data.Elements("issuePriority").FirstOrDefault(p => A(p, "code") == r["priority"]);
                XElement type = data.Elements("issueType").FirstOrDefault(t => A(t, "code") == r["type"]);
                string error = CheckNew(project, r["contactCode"], r["status"], data.Elements("issueStatus").Where(s => A(s, "active") != "N").Select(s => A(s, "code")), out contact);
                if (error == null && string.IsNullOrEmpty(r["title"]))
                    error = GenericError;
                if (error != null)
                {
                    code = error;
                    message = "The issue is not whole: project, title, status and responsibility are needed";
                }
                else
                {
                    issue = new Item
                    {
                        Oraseq = ++nextOraseq, ProjectId = long.Parse(r["projectId"]), Uuid = Guid.NewGuid().ToString(),
                        Title = r["title"], Description = r["description"], Status = r["status"], StatusDesc = A(status, "desc"),
                        Priority = r["priority"], PriorityDesc = priority == null ? "" : A(priority, "desc"),
                        TypeCode = r["type"], TypeDesc = type == null ? "" : A(type, "desc"), Contact = contact
                    };
                    issue.Id = "ISS-" + (issues.Count(i => i.ProjectId == issue.ProjectId) + 1).ToString("D4");
                    issues.Add(issue);
                }
            }
            return new XElement("createIssue", E("responseDescription", code), E("ecmIssueOraseq", issue?.Oraseq),
                E("ecmIssueCount", issue == null ? null : (object)issues.Count(i => i.ProjectId == issue.ProjectId)), E("ecmIssueId", issue?.Id),
                E("ecmIssueUniqueIdentifier", issue?.Uuid), E("ecmErrorMsg", message));
        }

        XElement CreateRfi(Request r, string code, string message)
        {
            Item rfi = null;
            if (code == Success)
            {
                XElement project = Project(r["projectId"]), contact;
                XElement status = data.Elements("rfiStatus").FirstOrDefault(s => A(s, "code") == r["status"]);
                DateTime due;
                string error = CheckNew(project, r["responsibility"], r["status"], data.Elements("rfiStatus").Select(s => A(s, "code")), out contact);
                if (error == null && (string.IsNullOrEmpty(r["subject"]) || !DateTime.TryParseExact(r["dueDate"], "dd-MMM-yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out due)))
                    error = "914";
                if (error != null)
                {
                    code = error;
                    message = "The RFI is not whole: project, subject, due date, status and responsibility are needed";
                }
                else
                {
                    rfi = new Item
                    {
                        Oraseq = ++nextOraseq, ProjectId = long.Parse(r["projectId"]), Uuid = Guid.NewGuid().ToString(),
                        Title = r["subject"], Question = r["question"], Answer = r["answer"], Status = r["status"], StatusDesc = A(status, "name"),
                        DueDate = DateTime.ParseExact(r["dueDate"], "dd-MMM-yy", CultureInfo.InvariantCulture), Contact = contact
                    };
                    rfi.Id = "RFI-" + (rfis.Count(i => i.ProjectId == rfi.ProjectId) + 1).ToString("D4");
                    rfis.Add(rfi);
                }
            }
            return new XElement("createRfi", E("responseDescription", code), E("ecmRfiOraseq", rfi?.Oraseq), E("ecmrfiRfiId", rfi?.Id),
                E("ecmRfiCount", rfi == null ? null : (object)rfis.Count(i => i.ProjectId == rfi.ProjectId)),
                E("ecmRfiUniqueIdentifier", rfi?.Uuid), E("ecmErrorMsg", message));
        }

        // One row per UUID asked for; a UUID that names nothing gets a row with an error code.
        XElement ItemRows(string root, List<Item> items, Request r, bool ok, string message, Func<Item, XElement> row)
        {
            string responseName = root == "issues" ? "ecmIssueInfo" : "ecmRfiInfo";
            if (!ok)
                return new XElement(root, new XElement(responseName, E("ecmResponseDesc", InvalidCredentials), E("ecmErrorMsg", message)));
            return new XElement(root, Uuids(r["UUIDs"]).Select(uuid =>
            {
                Item item = items.FirstOrDefault(i => new Guid(i.Uuid) == uuid);
                return item != null ? row(item) : new XElement(responseName, E("ecmResponseDesc", root == "issues" ? "921" : "918"), E("ecmErrorMsg", "No item " + uuid.ToString("N")));
            }));
        }

        static XElement IssueRow(Item i)
        {
            return new XElement("ecmIssueInfo", E("ecmIssueUuid", i.Uuid), E("ecmIssueOraseq", i.Oraseq), E("ecmIssueId", i.Id), E("ecmIssueTitle", i.Title),
                E("ecmIssueStatusCode", i.Status), E("ecmIssueStatusDesc", i.StatusDesc), E("ecmIssueTypeCode", i.TypeCode), E("ecmIssueTypeDesc", i.TypeDesc),
                E("ecmIssuePriority", i.Priority), E("ecmIssuePriorityDesc", i.PriorityDesc), E("ecmResponsibilityContactCode", A(i.Contact, "code")),
                E("ecmResponsibilityPartnerCode", A(i.Contact, "abbrevPartnerCode")), E("ecmResponsibilityPartnerName", A(i.Contact, "partnerName")),
                E("ecmResponsibilityContactName", ContactName(i.Contact)), E("ecmResponseDesc", Success), E("ecmErrorMsg", ""));
        }

        static XElement RfiRow(Item i)
        {
            return new XElement("ecmRfiInfo", E("ecmRfiUuid", i.Uuid), E("ecmRfiOraseq", i.Oraseq), E("ecmRfiId", i.Id), E("ecmRfiSubject", i.Title),
                E("ecmRfiStatusCode", i.Status), E("ecmRfiStatusDesc", i.StatusDesc), E("ecmRfiToPartnerCode", A(i.Contact, "abbrevPartnerCode")),
                E("ecmRfiToPartnerName", A(i.Contact, "partnerName")), E("ecmRfiToContactCode", A(i.Contact, "code")), E("ecmRfiToContactName", ContactName(i.Contact)),
                E("ecmRfiDueDate", i.DueDate.ToString("yyyy-MM-dd HH:mm:ss.f", CultureInfo.InvariantCulture)), E("ecmRfiQuestion", i.Question),
                E("ecmRfiAnswer", i.Answer), E("ecmResponseDesc", Success), E("ecmErrorMsg", ""));
        }

        XElement Attach(Request r, string code, string message)
        {
            Guid uuid;
            if (code == Success)
            {
                if (r.File == null || !Guid.TryParse(r["uuid"], out uuid) || !issues.Concat(rfis).Any(i => new Guid(i.Uuid) == uuid))
                {
                    code = "915";
                    message = "The attachment names no issue or RFI, or holds no file";
                }
                else
                    attachments[uuid] = new Attachment { FileName = r["fileName"], Data = r.File };
            }
            return new XElement("attachment", E("SynchStatuscode", code), E("SynchResponseDesc", message));
        }

        // The attached snapshot of each issue or RFI, or the image on the first page of an attached
        // PDF; an attachment that holds no image has no thumbnail.
        XElement Thumbnails(Request r, bool ok, string message)
        {
            if (!ok)
                return new XElement("thumbnails", new XElement("thumbnail", E("responseDescription", InvalidCredentials), E("errorMessage", message)));
            return new XElement("thumbnails", Uuids(r["UUIDs"]).Select(uuid =>
            {
                Attachment attachment;
                byte[] image = attachments.TryGetValue(uuid, out attachment) ? Image(attachment.Data) : null;
                return new XElement("thumbnail", E("fileName", image != null ? attachment.FileName : ""), E("uuid", uuid.ToString()),
                    E("fileStreamData", image != null ? Convert.ToBase64String(image) : ""), E("errorMessage", image != null ? "" : "No image attached"),
                    E("responseDescription", image != null ? Success : "924"));
            }));
        }

        static byte[] Image(byte[] data)
        {
            if (data.Length > 4 && ((data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') || (data[0] == 0xFF && data[1] == 0xD8)))
                return data;
            if (data.Length <= 4 || Encoding.ASCII.GetString(data, 0, 4) != "%PDF")
                return null;
            byte[] png;
            using (var pdf = PdfDocument.Open(data))
            {
                var first = pdf.GetPage(1).GetImages().FirstOrDefault();
                return first != null && first.TryGetPng(out png) ? png : null;
            }
        }

        Document FindDocument(string projectId, string docTypeCode, string id)
        {
            return documents.FirstOrDefault(d => d.ProjectId.ToString() == projectId && d.DocTypeCode == docTypeCode && d.Id == id);
        }

        XElement DocumentStatus(Request r, string code, string message)
        {
            var root = new XElement("documents");
            if (code != Success)
                return new XElement(root.Name, new XElement("EcmDocumentInfoUser", E("ecmResponseDescription", code), E("ecmErrorMsg", message)));
            foreach (XElement id in XElement.Parse(r["docInfoXML"]).Descendants("DOC_ID"))
            {
                Document document = FindDocument(r["projectId"], r["docTypeCode"], id.Value);
                root.Add(new XElement("EcmDocumentInfoUser", E("ecmResponseDescription", Success), E("ecmErrorMsg", ""), E("ecmdId", id.Value),
                    E("ecmdStatus", document != null ? "true" : "false"), E("ecmdOraseq", document?.Oraseq), E("ecmdRevNum", document?.Latest.Number), E("ecmdSheetName", "")));
            }
            return root;
        }

        Revision NewRevision(Request r, int number)
        {
            return new Revision { Oraseq = ++nextOraseq, Number = number, FileName = r["fileName"], User = r["username"], Created = DateTime.Now, Data = r.File };
        }

        XElement UploadNew(Request r, string code, string message)
        {
            Document document = null;
            if (code == Success)
            {
                string id = string.IsNullOrEmpty(r["documentId"]) ? r["docTitle"] : r["documentId"];
                if (Project(r["projectId"]) == null || r.File == null)
                {
                    code = "901";
                    message = "No project or no file";
                }
                else if (FindDocument(r["projectId"], r["docTypeCode"], id) != null)
                {
                    code = "926";
                    message = "The document already exists: upload a revision";
                }
                else
                {
                    document = new Document { Oraseq = ++nextOraseq, ProjectId = long.Parse(r["projectId"]), DocTypeCode = r["docTypeCode"], Id = id, Title = r["docTitle"] };
                    document.Revisions.Add(NewRevision(r, 0));
                    documents.Add(document);
                }
            }
            return new XElement("upload", E("SynchStatuscode", code), E("SynchResponseDesc", message), E("SynchUploadDocOraseq", document?.Oraseq),
                E("SynchUploadDocRevOraseq", document?.Latest.Oraseq), E("SynchUploadDocTypeCount", document == null ? null : (object)documents.Count(d => d.ProjectId == document.ProjectId && d.DocTypeCode == document.DocTypeCode)));
        }

        XElement UploadRevision(Request r, string code, string message)
        {
            Document document = documents.FirstOrDefault(d => d.Oraseq.ToString() == r["ecmdocOraseq"] && d.ProjectId.ToString() == r["projectId"]);
            if (code == Success && (document == null || r.File == null))
            {
                code = "909";
                message = "No such document, or no file";
            }
            else if (code == Success)
                document.Revisions.Add(NewRevision(r, document.Latest.Number + 1));
            return new XElement("upload", E("SynchStatuscode", code), E("SynchResponseDesc", message), E("SynchUploadDocRevcount", code == Success ? (object)document.Revisions.Count : null));
        }

        XElement DocumentList(Request r, string code, string message)
        {
            var found = documents.Where(d => d.ProjectId.ToString() == r["projectId"] && d.DocTypeCode == r["docTypeCode"]).ToList();
            if (code == Success && found.Count == 0)
            {
                code = "916";
                message = "No documents";
            }
            if (code != Success)
                return new XElement("documents", new XElement("EcmDocmetaInfoUser", E("ecmResponseDescription", code), E("ecmErrorMsg", message)));
            return new XElement("documents", found.Select(d => new XElement("EcmDocmetaInfoUser", E("ecmResponseDescription", Success), E("ecmErrorMsg", ""),
                E("ecmdCreateUser", d.Revisions[0].User), E("ecmdCreateDate", d.Revisions[0].Created.ToString(DateFormat)), E("ecmdId", d.Id),
                E("ecmdFilename", d.Latest.FileName), E("ecmdOraseq", d.Oraseq), E("ecmdTitle", d.Title), E("ecmdRevCount", d.Revisions.Count),
                E("ecmdRevOraseq", d.Latest.Oraseq), E("ecmdSize", d.Latest.Data.Length), E("ecmdRevNum", d.Latest.Number),
                E("ecmdCheckOutFlag", "N"), E("ecmdCheckOutUser", ""), E("ecmdMetadata", ""))));
        }

        XElement RevisionList(Request r, string code, string message)
        {
            Document document = documents.FirstOrDefault(d => d.Oraseq.ToString() == r["ecmdocOraseq"]);
            if (code == Success && document == null)
            {
                code = "909";
                message = "No such document";
            }
            if (code != Success)
                return new XElement("revisions", new XElement("revision", E("ecmResponseDescription", code), E("ecmErrorMsg", message)));
            return new XElement("revisions", document.Revisions.Select(v => new XElement("revision", E("ecmdOraseq", document.Oraseq), E("ecmdTitle", document.Title),
                E("ecmdFilename", v.FileName), E("ecmdRevOraseq", v.Oraseq), E("ecmdRevNum", v.Number), E("ecmdCreateDate", v.Created.ToString(DateFormat)),
                E("ecmdCreateUser", v.User), E("ecmResponseDescription", Success), E("ecmdSize", v.Data.Length), E("ecmErrorMsg", ""))));
        }

        // The gzip of one stored revision.
        void SendFile(Request r)
        {
            Revision revision;
            lock (gate)
            {
                Document document = SignedIn(r) ? documents.FirstOrDefault(d => d.Oraseq.ToString() == r["ecmdocOraseq"]) : null;
                revision = document?.Revisions.FirstOrDefault(v => v.Oraseq.ToString() == r["ecmRevisionOraseq"] || (string.IsNullOrEmpty(r["ecmRevisionOraseq"]) && v.Number.ToString() == r["revisionNumber"]));
            }
            if (revision == null)
                Send(r.Context, 404, "text/plain", Encoding.UTF8.GetBytes("911"));
            else
                Send(r.Context, 200, "application/octet-stream", Gzip(revision.Data));
        }
    }
}
