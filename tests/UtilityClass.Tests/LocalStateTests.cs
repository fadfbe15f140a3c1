/*
 * Checks state the add-in keeps on the local machine. Issue and RFI drafts are written through
 * LocalDataXml and read back field by field. Credentials are saved to and read from the Windows
 * vault through ConfigurationHandler. The busy Animation must end once it is stopped.
 */
using System.Drawing;
using System.Threading.Tasks;
using UtilityClass;
using Xunit;

namespace UtilityClass.Tests
{
    /// <summary>
    /// Sharing the profile collection keeps these tests from running at the same time as
    /// ServerJobTests, which signs in to the same profile with other URLs.
    /// </summary>
    [Collection("profile")]
    public class LocalStateTests
    {
        [Fact]
        public void AnIssueDraftComesBackAsSaved()
        {
            // The address points at port 1 on loopback, where nothing answers; the draft calls
            // that follow are checked only through the values they return.
            TestProfile.SignIn("http://127.0.0.1:1/MSPluginWebService/resources/MSPluginWS/", "acme||alice", "secret");
            var local = new LocalDataXml();
            var status = new IssueStatus { IssueStatusCode = "OPEN", IssueStatusDesc = "Open" };
            var resp = new IssueResponsibility { IssueRespContactCode = "C1", IssueRespAbbrevPartnCode = "P1", IssueRespContactName = "Bob", IssueRespPartnName = "Builders" };

            // addUserDetails returns true once the draft is stored. GetUserDetails then rebuilds
            // it, including the status, type, severity and responsibility objects passed in.
            Assert.True(local.addUserDetails(new Project(7, "Tower", "TWR"), "cracked beam", "Beam", "FLOW_FAILURE",
                new IssueType { IssueTypeCode = "T1", IssueTypeDesc = "Defect" }, status, new IssueSeverity { IssueSeverityCode = "H", IssueSeverityDesc = "High" }, resp));
            var draft = local.GetUserDetails();

            // The project text is built as code, space, dash, space, name, so Project(7, "Tower",
            // "TWR") comes back as "TWR - Tower".
            Assert.Equal("TWR - Tower", draft.project.Text);
            Assert.Equal(7, draft.project.ID);
            Assert.Equal("Beam", draft.Title);
            Assert.Equal("cracked beam", draft.Description);
            Assert.Equal("OPEN", draft.IssueStatus.IssueStatusCode);
            Assert.Equal("Defect", draft.IssueType.IssueTypeDesc);
            Assert.Equal("C1", draft.IssueResp.IssueRespContactCode);
            Assert.Equal("Builders", draft.IssueResp.IssueRespPartnName);
        }

        [Fact]
        public void AnRfiDraftComesBackAsSaved()
        {
            TestProfile.SignIn("http://127.0.0.1:1/MSPluginWebService/resources/MSPluginWS/", "acme||alice", "secret");
            var local = new LocalDataXml();
            var status = new IssueStatus { IssueStatusCode = "DRAFT", IssueStatusDesc = "Draft" };
            var resp = new IssueResponsibility { IssueRespContactCode = "C2", IssueRespAbbrevPartnCode = "P2", IssueRespContactName = "Eve", IssueRespPartnName = "Designers" };

            // The RFI draft also takes a due-date string and an answer; the answer "M20" must come
            // back in draft.Answer.
            Assert.True(local.addUserDetailsForRFI(new Project(8, "Bridge", "BRG"), "Which bolt?", "Bolts", status, resp, "2025-01-31", "M20", "FLOW_FAILURE"));
            var draft = local.GetUserDetailsRFI();

            Assert.Equal("BRG - Bridge", draft.project.Text);
            Assert.Equal("Bolts", draft.Title);
            Assert.Equal("Which bolt?", draft.Description);
            Assert.Equal("M20", draft.Answer);
            Assert.Equal("DRAFT", draft.RFIStatus.IssueStatusCode);
            Assert.Equal("Eve", draft.RFIResp.IssueRespContactName);
        }

        [Fact]
        public void TheVaultGivesBackWhatWasSavedAndNothingForAnUnknownTarget()
        {
            // The value is discarded; the property is read only for its getter, before the vault
            // is touched.
            string unused = TestProfile.Home;
            ConfigurationHandler.SaveCredentialsinWindowsVault("vault-test", "acme||alice", "s3cret");

            // The target name given to the save is the key for reading; an unknown target yields
            // null rather than an empty credential.
            var credential = ConfigurationHandler.GetCredentialsFromWindowsVault("vault-test");

            Assert.Equal("acme||alice", credential.Username);
            Assert.Equal("s3cret", credential.Password);
            Assert.Null(ConfigurationHandler.GetCredentialsFromWindowsVault("no-such-target"));

            // Saving again under the same target replaces both username and password, and
            // non-ASCII characters must survive the round trip.
            ConfigurationHandler.SaveCredentialsinWindowsVault("vault-test", "acme||zoë", "pässwört");
            Assert.Equal("acme||zoë", ConfigurationHandler.GetCredentialsFromWindowsVault("vault-test").Username);
            Assert.Equal("pässwört", ConfigurationHandler.GetCredentialsFromWindowsVault("vault-test").Password);
        }

        [Fact]
        public async Task TheBusyAnimationStopsAfterItStarts()
        {
            var animation = new Animation();
            animation.StartAnimation(new Point(10, 10));

            // StopAnimation runs on a pool thread and races a 10-second delay, so a stop that
            // never returns fails the assertion instead of hanging the run.
            var stop = Task.Run(() => animation.StopAnimation());

            Assert.Same(stop, await Task.WhenAny(stop, Task.Delay(10000)));
            Assert.False(animation.animationStarted);
        }
    }
}
