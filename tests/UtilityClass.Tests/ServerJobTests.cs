/*
 * Drives each DMRepoDAL job against the server started by ServerFixture and checks the answers
 * against data.xml, which is loaded once for the class. xUnit makes a fresh instance for each
 * test, so the constructor signs in again and builds a new DMRepoDAL every time. Synchronous calls
 * report through the result, errType and errmsg out fields, where "success" marks a good answer.
 * Create, upload and download jobs finish in the background and set mreForUploadDoc or
 * mreForECMDocDownload. A test resets that event before the call, waits at most 20 seconds, then
 * reads the fields the DAL left behind.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using org.apache.pdfbox.pdmodel;
using org.apache.pdfbox.pdmodel.common;
using org.apache.pdfbox.pdmodel.graphics.image;
using UtilityClass;
using Xunit;

namespace UtilityClass.Tests
{
    // Each job of the add-in's server client, through DMRepoDAL against the web service stand-in.
    [Collection("profile")]
    public class ServerJobTests
    {
        /// <summary>
        /// The server accepts this pair; the login test swaps in a wrong password to see it
        /// refused.
        /// </summary>
        const string User = "acme||alice", Password = "secret";
        // What the stand-in knows before anything is created.
        static readonly XElement Data = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"));
        readonly DMRepoDAL dal;
        /// <summary>
        /// Shared out-parameter sinks that each DAL call overwrites, so an assertion reads them
        /// right after the call it checks.
        /// </summary>
        string result, errType, errmsg;

        /// <summary>
        /// Casting the attribute to string yields null when it is absent, so a missing attribute
        /// compares unequal instead of throwing.
        /// </summary>
        static string A(XElement element, string name)
        {
            return (string)element.Attribute(name);
        }

        /// <summary>
        /// Single throws unless data.xml holds exactly one project with that id and one contact
        /// with that code. The result joins first and last name with one space, the form the
        /// server's contact names are compared against.
        /// </summary>
        static string ContactName(string projectId, string contactCode)
        {
            XElement contact = Data.Elements("project").Single(p => A(p, "id") == projectId).Elements("contact").Single(c => A(c, "code") == contactCode);
            return A(contact, "first") + " " + A(contact, "last");
        }

        /// <summary>
        /// xUnit passes the collection's ServerFixture here because the class belongs to the
        /// profile collection.
        /// </summary>
        public ServerJobTests(ServerFixture server)
        {
            // The base URL is saved without its closing "/": every call must add it.
            TestProfile.SignIn(server.Url.TrimEnd('/'), User, Password);
            dal = new DMRepoDAL();
        }

        [Fact]
        public void SettingsAreWrittenAndReadBack()
        {
            ConfigurationHandler.UpdateConfigFile("ProxyServerPort", "8080", true);
            Assert.Equal("8080", ConfigurationHandler.GetValueFromConfigFile("ProxyServerPort"));

            // Writing an empty value over 8080 must read back as an empty string, not null.
            ConfigurationHandler.UpdateConfigFile("ProxyServerPort", "", false);
            Assert.Equal("", ConfigurationHandler.GetValueFromConfigFile("ProxyServerPort"));
        }

        [Fact]
        public void LogsInWithGoodCredentialsAndIsRefusedWithBadOnes()
        {
            dal.GetWebServiceFlags(User, Password, out result, out errType, out errmsg);
            Assert.Equal("success", result);
            // The request's query holds the encrypted credentials; the log keeps its address only.
            Assert.DoesNotContain("param=", File.ReadAllText(Log.GetLogFilePath(LogType.MESSAGE)));

            dal.GetWebServiceFlags(User, "wrong", out result, out errType, out errmsg);
            Assert.NotEqual("success", result);
            // The refusal wording may land in either result or errmsg, so both are joined before
            // the case-insensitive search.
            Assert.Contains("Invalid", result + errmsg, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void ListsTheProjects()
        {
            var projects = dal.GetProjectList(User, Password, out result, out errType, out errmsg);

            Assert.Equal("success", result);
            // Project text and id must match data.xml in file order; a project with code C and
            // name N shows as "C - N".
            Assert.Equal(Data.Elements("project").Select(p => A(p, "code") + " - " + A(p, "name")), projects.Select(p => p.Text));
            Assert.Equal(Data.Elements("project").Select(p => long.Parse(A(p, "id"))), projects.Select(p => p.ID));
        }

        [Fact]
        public void ReadsTheIssueLookUpsAndResponsibilities()
        {
            var fields = dal.GetMandatoryFieldsforIssue(User, Password, out result, out errType, out errmsg);
            var responsible = dal.GetResponsibilityforIssue(User, Password, "101", ConfigurationHandler.ISSUE_OBJECT_CODE, out result, out errType, out errmsg);

            // Only statuses marked active="Y" come back, while priorities and types come back in
            // full, each in file order.
            Assert.Equal(Data.Elements("issueStatus").Where(s => A(s, "active") == "Y").Select(s => A(s, "code")), fields.Item1.Select(s => s.IssueStatusCode));
            Assert.Equal(Data.Elements("issuePriority").Select(p => A(p, "code")), fields.Item2.Select(s => s.IssueSeverityCode));
            Assert.Equal(Data.Elements("issueType").Select(t => A(t, "code")), fields.Item3.Select(s => s.IssueTypeCode));
            Assert.Equal(new[] { ContactName("101", "C100"), ContactName("101", "C101") }, responsible.Select(r => r.IssueRespContactName));
            // An unknown project gives null, not an empty list.
            Assert.Null(dal.GetResponsibilityforIssue(User, Password, "999", ConfigurationHandler.ISSUE_OBJECT_CODE, out result, out errType, out errmsg));
        }

        [Fact]
        public void ReadsTheRfiStatuses()
        {
            var statuses = dal.GetMandatoryFieldsForRFI(User, Password, out result, out errType, out errmsg);

            Assert.Equal("success", result);
            Assert.Equal(Data.Elements("rfiStatus").Select(s => A(s, "code")), statuses.Select(s => s.IssueStatusCode));
        }

        /// <summary>
        /// Resetting first means a set left by an earlier job cannot satisfy the wait. WaitOne
        /// returns false after 20 seconds, which fails the test instead of blocking it. The PMItem
        /// returned carries the uuid, temporary object id and descid that the DAL stored when the
        /// job ended.
        /// </summary>
        PMItem CreateIssue(string title)
        {
            dal.mreForUploadDoc.Reset();
            dal.createOnlyIssuesV2(User, Password, 101, title, "found on site", "OPEN", "H", "DEF", "C101", "Design Studio", "DSGN", out result, out errType, out errmsg);
            Assert.True(dal.mreForUploadDoc.WaitOne(20000));
            Assert.Equal("success", dal.resultForUploadDoc);
            return new PMItem(PMItem.SylaRoPmItemType.Issue) { IssueUniqueIdentifier = dal.issueUUID, TempPMObjId = dal.tempPMObjId, Descid = dal.descid };
        }

        [Fact]
        public void CreatesAnIssueAndReadsItBack()
        {
            PMItem created = CreateIssue("Clash at grid B4");

            // The lookup takes the uuid as 32 uppercase hex digits without hyphens. For example,
            // 0f8fad5b-d9cb-469f-a165-70867728950e becomes 0F8FAD5BD9CB469FA16570867728950E.
            var issues = dal.getIssueInfoData(User, Password, new Guid(created.IssueUniqueIdentifier).ToString("N").ToUpper(), out result, out errType, out errmsg);

            var issue = Assert.Single(issues);
            Assert.Equal(created.Descid, issue.PmItem.Descid);
            Assert.Equal("Clash at grid B4", issue.PmItem.IssueTitle);
            // The status description is looked up in data.xml by code, so the test follows
            // whatever text that file gives OPEN.
            Assert.Equal(A(Data.Elements("issueStatus").Single(s => A(s, "code") == "OPEN"), "desc"), issue.Status.IssueStatusDesc);
            Assert.Equal(ContactName("101", "C101"), issue.IssueResp.IssueRespContactName);
        }

        [Fact]
        public void AnIssueRequestThatCannotBeMadeReleasesTheWait()
        {
            // Without a service URL the request's address can't be formed.
            TestProfile.SignIn("", User, Password);
            // The failed request must still set the event; otherwise this wait would run out its
            // 20 seconds.
            dal.mreForUploadDoc.Reset();
            dal.createOnlyIssuesV2(User, Password, 101, "Unsent", "", "OPEN", "H", "DEF", "C101", "Design Studio", "DSGN", out result, out errType, out errmsg);

            Assert.True(dal.mreForUploadDoc.WaitOne(20000));
            Assert.NotEqual("success", dal.resultForUploadDoc);
            // errmsg is filled through the out parameter by the time the call returns.
            Assert.NotEmpty(errmsg);
        }

        [Fact]
        public void CreatesAnRfiAndReadsItBack()
        {
            dal.mreForUploadDoc.Reset();
            var due = new DateTime(2025, 3, 14);
            // The due date goes to the server in English whatever the user's language.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            // The finally block restores the thread's culture even when the call throws, so later
            // code on this thread formats as before.
            try
            {
                dal.creatOnlyRfiV2(User, Password, 102, "Bolt grade", "Which grade?", "DRAFT", due, "", "C200", "GC", "P10", out result, out errType, out errmsg);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.True(dal.mreForUploadDoc.WaitOne(20000));
            Assert.Equal("success", dal.resultForUploadDoc);

            // The RFI's uuid comes from dal.RFIUUID, set when the background job ended, and is
            // looked up in the same hyphenless uppercase form as issues.
            var rfi = Assert.Single(dal.getRFIInfoData(User, Password, new Guid(dal.RFIUUID).ToString("N").ToUpper(), out result, out errType, out errmsg));

            Assert.Equal(dal.descid, rfi.pmItem.Descid);
            Assert.Equal("Bolt grade", rfi.pmItem.RFITitle);
            Assert.Equal("Which grade?", rfi.Question);
            // The expected text is formatted under the restored culture with a two-digit day,
            // abbreviated month and four-digit year.
            Assert.Equal(due.ToString("dd/MMM/yyyy"), rfi.dueDate);
            Assert.Equal(ContactName("102", "C200"), rfi.RFIResp.IssueRespContactName);
        }

        [Fact]
        public void TheImageOfAnAttachedSnapshotPdfComesBackAsTheThumbnail()
        {
            PMItem issue = CreateIssue("With snapshot");
            // A fresh GUID name keeps runs from colliding in the temp folder; the PDF reuses it
            // with a .pdf extension.
            string png = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            using (var bitmap = new Bitmap(40, 30))
            {
                // One red pixel at (3, 4) on an otherwise untouched 40 by 30 bitmap lets the test
                // tell that the thumbnail is this very image, not just one of the same size.
                bitmap.SetPixel(3, 4, Color.Red);
                bitmap.Save(png, ImageFormat.Png);
            }
            // The snapshot as the add-in attaches it: a one-page PDF holding the PNG.
            string pdf = Path.ChangeExtension(png, ".pdf");
            var document = new PDDocument();
            // The page is 40 by 30 units to match the bitmap, and the image is drawn at the
            // origin.
            var page = new PDPage(new PDRectangle(40, 30));
            document.addPage(page);
            var content = new PDPageContentStream(document, page);
            content.drawImage(PDImageXObject.createFromFile(png, document), 0, 0);
            // The content stream is closed before the document is saved.
            content.close();
            document.save(pdf);
            document.close();
            // These form fields go with the upload. The credentials are TripleDES-encrypted by
            // ConfigurationHandler, then the ASCII bytes of that text are base64-encoded. itemId
            // is the temporary object id of the issue just created, and uuid ties the attachment
            // to it.
            var values = new NameValueCollection
            {
                { "username", Convert.ToBase64String(Encoding.ASCII.GetBytes(ConfigurationHandler.EncryptStringUsingTripleDES(User))) },
                { "password", Convert.ToBase64String(Encoding.ASCII.GetBytes(ConfigurationHandler.EncryptStringUsingTripleDES(Password))) },
                { "itemId", issue.TempPMObjId }, { "itemCode", ConfigurationHandler.ISSUE_OBJECT_CODE }, { "docTypeCode", "ISSUEDOCS" },
                { "projectId", "101" }, { "docTitle", "snapshot" }, { "fileName", "snapshot.pdf" }, { "file_modified_date", DateTime.UtcNow.ToString() },
                { "uuid", issue.IssueUniqueIdentifier }, { "source", ConfigurationHandler.SOURCE }
            };

            // The DAL compresses the PDF before uploading it, and keeps the server's XML reply in
            // responseFromUploadingAttachmentsAsync for the check below.
            dal.UploadFiles(dal.CompressFile(pdf), values);
            var thumbnail = Assert.Single(dal.getViewpointThumbnail(User, Password, new Guid(issue.IssueUniqueIdentifier).ToString("N").ToUpper(), out result, out errType, out errmsg));

            Assert.Equal("success", XElement.Parse(dal.responseFromUploadingAttachmentsAsync).Element("SynchStatuscode").Value);
            // The thumbnail must come back at 40 by 30 with the red pixel in place.
            Assert.Equal(new Size(40, 30), thumbnail.VPThumnail.Size);
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)thumbnail.VPThumnail).GetPixel(3, 4).ToArgb());
        }

        [Fact]
        public void GivesTheWebPageOfAnItemAndRefusesAnUnknownOne()
        {
            PMItem issue = CreateIssue("Browse me");

            // The returned address is fetched and must show the issue title. Object id "1" is
            // unknown to the server, which gives an empty string and a result other than success.
            string url = dal.GetPMItemJSPURL(User, Password, ConfigurationHandler.ISSUE_OBJECT_CODE, issue.TempPMObjId, out result, out errType, out errmsg);
            Assert.Equal("success", result);
            using (var client = new System.Net.WebClient())
                Assert.Contains("Browse me", client.DownloadString(url));

            Assert.Equal("", dal.GetPMItemJSPURL(User, Password, ConfigurationHandler.ISSUE_OBJECT_CODE, "1", out result, out errType, out errmsg));
            Assert.NotEqual("success", result);
        }

        [Fact]
        public async System.Threading.Tasks.Task UploadsAModelThenARevisionAndDownloadsIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string model = Path.Combine(folder, "Depot Hall.nwd");
            // Each byte is i * 7 truncated to 8 bits, so the content varies; for example, i = 40
            // gives 280, which is stored as 24.
            File.WriteAllBytes(model, Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray());
            // The request names the document id Hall. The answer is a dictionary keyed by that id,
            // whose tuple holds whether the document exists and its object id.
            var ask = XElement.Parse("<DOC_DATA><DOC_INFO><DOC_ID>Hall</DOC_ID></DOC_INFO></DOC_DATA>");

            Assert.False(dal.getDocIdStatusV2(User, Password, "101", ask, out result, out errmsg, ConfigurationHandler.DOCTYPE_BIM)["Hall"].Item1);
            // Upload jobs answer "Success" with a capital S, unlike the "success" of the other
            // calls.
            Assert.Equal("Success", (await dal.uploadECMCDocumentNew(model, "101", ConfigurationHandler.DOCTYPE_BIM, "Hall", false))["result"]);
            var status = dal.getDocIdStatusV2(User, Password, "101", ask, out result, out errmsg, ConfigurationHandler.DOCTYPE_BIM)["Hall"];
            Assert.True(status.Item1);

            // A second content of another length and pattern lets the later download tell the two
            // revisions apart.
            byte[] second = Enumerable.Range(0, 7000).Select(i => (byte)(i * 13)).ToArray();
            File.WriteAllBytes(model, second);
            // The revision goes under the object id learned from the status check after the first
            // upload.
            Assert.Equal("Success", (await dal.UploadECMDocumentRevision(model, "101", status.Item2, ConfigurationHandler.DOCTYPE_BIM, false))["result"]);

            var document = Assert.Single(dal.getECMDocsMetadata(User, Password, ConfigurationHandler.DOCTYPE_BIM, "101", out result, out errType, out errmsg));
            Assert.Equal(status.Item2, document.objectOraseq);
            Assert.Equal(Path.GetFileNameWithoutExtension(model), document.Title);
            // Two uploads give revCount "2" and revision numbers "0" and "1", so revisions[1]
            // holds the second content.
            Assert.Equal("2", document.revCount);
            var revisions = dal.GetECMRevisionList(User, Password, document, out result, out errType, out errmsg);
            Assert.Equal(new[] { "0", "1" }, revisions.Select(r => r.revNo));
            // fullName keeps the extension while Title drops it.
            Assert.All(revisions, r => Assert.Equal(Path.GetFileName(model), r.fullName));
            Assert.All(revisions, r => Assert.Equal(document.objectOraseq, r.objectOraseq));
            string page = dal.GetPMItemJSPURL(User, Password, ConfigurationHandler.DOCTYPE_BIM, revisions[1].objectOraseq, out result, out errType, out errmsg);
            Assert.Equal("success", result);
            using (var client = new System.Net.WebClient())
                Assert.Contains(Path.GetFileNameWithoutExtension(model), client.DownloadString(page));

            string downloaded = Path.Combine(folder, "download.nwd");
            dal.mreForECMDocDownload.Reset();
            // An empty return means the download started; the file is complete only once the event
            // is set.
            Assert.Equal("", dal.downloadFile(revisions[1], downloaded, null, false));
            Assert.True(dal.mreForECMDocDownload.WaitOne(20000));
            Assert.Equal(second, File.ReadAllBytes(downloaded));

            // A folder stands where the model would be saved: the download ends and says so.
            string taken = Directory.CreateDirectory(Path.Combine(folder, "taken.nwd")).FullName;
            dal.mreForECMDocDownload.Reset();
            // Its return value is not asserted; the test only requires that the event is still set
            // when the file cannot be written.
            dal.downloadFile(revisions[1], taken, null, false);
            Assert.True(dal.mreForECMDocDownload.WaitOne(20000));

            // No service listens on port 1.
            TestProfile.SignIn("http://127.0.0.1:1/MSPluginWebService/resources/MSPluginWS/", User, Password);
            // Against a closed port, the revision upload reports "Failed" in its result instead of
            // throwing.
            Assert.Equal("Failed", (await dal.UploadECMDocumentRevision(model, "101", status.Item2, ConfigurationHandler.DOCTYPE_BIM, false))["result"]);
        }
    }
}
