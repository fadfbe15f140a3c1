using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using UtilityClass;
using Xunit;

namespace UtilityClass.Tests
{
    // Each job of the add-in's server client, through DMRepoDAL against the web service stand-in.
    [Collection("profile")]
    public class ServerJobTests
    {
        const string User = "acme||alice", Password = "secret";
        readonly DMRepoDAL dal;
        string result, errType, errmsg;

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

            ConfigurationHandler.UpdateConfigFile("ProxyServerPort", "", false);
            Assert.Equal("", ConfigurationHandler.GetValueFromConfigFile("ProxyServerPort"));
        }

        [Fact]
        public void LogsInWithGoodCredentialsAndIsRefusedWithBadOnes()
        {
            dal.GetWebServiceFlags(User, Password, out result, out errType, out errmsg);
            Assert.Equal("success", result);

            dal.GetWebServiceFlags(User, "wrong", out result, out errType, out errmsg);
            Assert.NotEqual("success", result);
            Assert.Contains("Invalid", result + errmsg, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void ListsTheProjects()
        {
            var projects = dal.GetProjectList(User, Password, out result, out errType, out errmsg);

            Assert.Equal("success", result);
            Assert.Equal(new[] { "TWR - Tower", "BRG - Bridge" }, projects.Select(p => p.Text));
            Assert.Equal(101, projects[0].ID);
        }

        [Fact]
        public void ReadsTheIssueLookUpsAndResponsibilities()
        {
            var fields = dal.GetMandatoryFieldsforIssue(User, Password, out result, out errType, out errmsg);
            var responsible = dal.GetResponsibilityforIssue(User, Password, "101", ConfigurationHandler.ISSUE_OBJECT_CODE, out result, out errType, out errmsg);

            Assert.Equal(new[] { "OPEN", "CLOSED" }, fields.Item1.Select(s => s.IssueStatusCode));
            Assert.Equal(new[] { "H", "L" }, fields.Item2.Select(s => s.IssueSeverityCode));
            Assert.Equal(new[] { "DEF", "CLASH" }, fields.Item3.Select(s => s.IssueTypeCode));
            Assert.Equal(new[] { "Carol Jones", "Dan Lee" }, responsible.Select(r => r.IssueRespContactName));
            Assert.Null(dal.GetResponsibilityforIssue(User, Password, "999", ConfigurationHandler.ISSUE_OBJECT_CODE, out result, out errType, out errmsg));
        }

        [Fact]
        public void ReadsTheRfiStatuses()
        {
            var statuses = dal.GetMandatoryFieldsForRFI(User, Password, out result, out errType, out errmsg);

            Assert.Equal("success", result);
            Assert.Equal(new[] { "DRAFT", "ANSWERED" }, statuses.Select(s => s.IssueStatusCode));
        }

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

            var issues = dal.getIssueInfoData(User, Password, new Guid(created.IssueUniqueIdentifier).ToString("N").ToUpper(), out result, out errType, out errmsg);

            var issue = Assert.Single(issues);
            Assert.Equal(created.Descid, issue.PmItem.Descid);
            Assert.Equal("Clash at grid B4", issue.PmItem.IssueTitle);
            Assert.Equal("Open", issue.Status.IssueStatusDesc);
            Assert.Equal("Dan Lee", issue.IssueResp.IssueRespContactName);
        }

        [Fact]
        public void ARefusedIssueReleasesTheWaitWithItsMessage()
        {
            dal.mreForUploadDoc.Reset();
            dal.createOnlyIssuesV2(User, Password, 101, "No status", "", "", "H", "DEF", "C101", "Design Studio", "DSGN", out result, out errType, out errmsg);

            Assert.True(dal.mreForUploadDoc.WaitOne(20000));
            Assert.NotEqual("success", dal.resultForUploadDoc);
            Assert.Contains("not whole", dal.errMsgUploadDoc);
        }

        [Fact]
        public void CreatesAnRfiAndReadsItBack()
        {
            dal.mreForUploadDoc.Reset();
            dal.creatOnlyRfiV2(User, Password, 102, "Bolt grade", "Which grade?", "DRAFT", new DateTime(2025, 3, 14), "", "C200", "GC", "P10", out result, out errType, out errmsg);
            Assert.True(dal.mreForUploadDoc.WaitOne(20000));
            Assert.Equal("success", dal.resultForUploadDoc);

            var rfi = Assert.Single(dal.getRFIInfoData(User, Password, new Guid(dal.RFIUUID).ToString("N").ToUpper(), out result, out errType, out errmsg));

            Assert.Equal(dal.descid, rfi.pmItem.Descid);
            Assert.Equal("Bolt grade", rfi.pmItem.RFITitle);
            Assert.Equal("Which grade?", rfi.Question);
            Assert.Equal("14/Mar/2025", rfi.dueDate);
            Assert.Equal("Erin Park", rfi.RFIResp.IssueRespContactName);
        }

        [Fact]
        public void AnAttachedSnapshotComesBackAsTheThumbnail()
        {
            PMItem issue = CreateIssue("With snapshot");
            string png = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            using (var bitmap = new Bitmap(40, 30))
            {
                bitmap.SetPixel(3, 4, Color.Red);
                bitmap.Save(png, ImageFormat.Png);
            }
            var values = new NameValueCollection
            {
                { "username", Convert.ToBase64String(Encoding.ASCII.GetBytes(ConfigurationHandler.EncryptStringUsingTripleDES(User))) },
                { "password", Convert.ToBase64String(Encoding.ASCII.GetBytes(ConfigurationHandler.EncryptStringUsingTripleDES(Password))) },
                { "itemId", issue.TempPMObjId }, { "itemCode", ConfigurationHandler.ISSUE_OBJECT_CODE }, { "docTypeCode", "ISSUEDOCS" },
                { "projectId", "101" }, { "docTitle", "snapshot" }, { "fileName", "snapshot.png" }, { "file_modified_date", DateTime.UtcNow.ToString() },
                { "uuid", issue.IssueUniqueIdentifier }, { "source", ConfigurationHandler.SOURCE }
            };

            dal.UploadFiles(dal.CompressFile(png), values);
            var thumbnail = Assert.Single(dal.getViewpointThumbnail(User, Password, new Guid(issue.IssueUniqueIdentifier).ToString("N").ToUpper(), out result, out errType, out errmsg));

            Assert.Equal("success", XElement.Parse(dal.responseFromUploadingAttachmentsAsync).Element("SynchStatuscode").Value);
            Assert.Equal(new Size(40, 30), thumbnail.VPThumnail.Size);
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)thumbnail.VPThumnail).GetPixel(3, 4).ToArgb());
        }

        [Fact]
        public void GivesTheWebPageOfAnItemAndRefusesAnUnknownOne()
        {
            PMItem issue = CreateIssue("Browse me");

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
            string model = Path.Combine(folder, "Hall.nwd");
            File.WriteAllBytes(model, Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray());
            var ask = XElement.Parse("<DOC_DATA><DOC_INFO><DOC_ID>Hall</DOC_ID></DOC_INFO></DOC_DATA>");

            Assert.False(dal.getDocIdStatusV2(User, Password, "101", ask, out result, out errmsg, ConfigurationHandler.DOCTYPE_BIM)["Hall"].Item1);
            Assert.Equal("Success", (await dal.uploadECMCDocumentNew(model, "101", ConfigurationHandler.DOCTYPE_BIM, "Hall", false))["result"]);
            var status = dal.getDocIdStatusV2(User, Password, "101", ask, out result, out errmsg, ConfigurationHandler.DOCTYPE_BIM)["Hall"];
            Assert.True(status.Item1);

            byte[] second = Enumerable.Range(0, 7000).Select(i => (byte)(i * 13)).ToArray();
            File.WriteAllBytes(model, second);
            Assert.Equal("Success", (await dal.UploadECMDocumentRevision(model, "101", status.Item2, ConfigurationHandler.DOCTYPE_BIM, false))["result"]);

            var document = Assert.Single(dal.getECMDocsMetadata(User, Password, ConfigurationHandler.DOCTYPE_BIM, "101", out result, out errType, out errmsg));
            Assert.Equal(status.Item2, document.objectOraseq);
            Assert.Equal("2", document.revCount);
            var revisions = dal.GetECMRevisionList(User, Password, document, out result, out errType, out errmsg);
            Assert.Equal(new[] { "0", "1" }, revisions.Select(r => r.revNo));

            string downloaded = Path.Combine(folder, "download.nwd");
            dal.mreForECMDocDownload.Reset();
            Assert.Equal("", dal.downloadFile(revisions[1], downloaded, null, false));
            Assert.True(dal.mreForECMDocDownload.WaitOne(20000));
            Assert.Equal(second, File.ReadAllBytes(downloaded));
        }
    }
}
