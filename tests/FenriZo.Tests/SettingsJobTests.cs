using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using UtilityClass;
using UtilityClass.Tests;
using Xunit;

namespace FenriZo.Tests
{
    // The Settings command's WinForms window, filled and saved as a user does.
    public class SettingsJobTests
    {
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        [Fact]
        public void SavedServerAndCredentialsShowAgainInTheNextWindow()
        {
            string unused = TestProfile.Home;
            const string url = "http://127.0.0.1:8081/MSPluginWebService/resources/MSPluginWS/";
            using (var window = new ServerConfiguration())
            {
                window.Show();
                // Without a saved choice the older TLS option starts checked: TLS 1.0 is allowed
                // beside the newer versions, SSL 3 never.
                Assert.Equal(SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12, ServicePointManager.SecurityProtocol);
                Field<TextBox>(window, "txtServiceURL1").Text = url;
                Field<TextBox>(window, "txtTenantId").Text = "acme";
                Field<TextBox>(window, "txtUsername").Text = "alice";
                // The box shows its hint in clear; the password typed over it is masked.
                TextBox password = Field<TextBox>(window, "txtPassword");
                Assert.False(password.UseSystemPasswordChar);
                password.Text = "secret";
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(password, new object[] { new KeyEventArgs(Keys.T) });
                Assert.True(password.UseSystemPasswordChar);
                // Closes the "saved" message box that the save shows.
                using (var closer = new Timer { Interval = 200 })
                {
                    closer.Tick += (s, e) => { foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != window).ToList()) open.Close(); };
                    closer.Start();
                    Field<Button>(window, "btnSave").PerformClick();
                }
            }

            Assert.Equal(url, ConfigurationHandler.GetValueFromConfigFile(ConfigurationHandler.WEBSERVICE_URL));
            Assert.Equal("acme||alice", ConfigurationHandler.GetCredentialsFromWindowsVault(ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER1).Username);
            using (var again = new ServerConfiguration())
            {
                Assert.Equal(url, Field<TextBox>(again, "txtServiceURL1").Text);
                Assert.Equal("acme", Field<TextBox>(again, "txtTenantId").Text);
                Assert.Equal("alice", Field<TextBox>(again, "txtUsername").Text);
                Assert.Equal("secret", Field<TextBox>(again, "txtPassword").Text);
            }
        }
    }
}
