/*
 * Shows a borderless settings window with two views, server login and proxy, and writes what the
 * user enters to the application's configuration store and to the Windows credential vault. The
 * constructor reads stored values into the controls. The check box handlers are attached before
 * those values are set, so loading a stored choice can already run handlers that write
 * configuration, change the process TLS protocols or enable proxy fields. Saving the login view
 * validates the filled server URLs, joins tenant and user into one vault user name with "||", and
 * adds the active URL to a "|"-separated history. Saving the proxy view checks IP and port through
 * the validator and installs a process-wide default web proxy. Moving and corner resizing come
 * from Win32 messages, since the form has no standard frame.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using UtilityClass;
using CredentialManagement;
namespace FenriZo
{
    /// <summary>
    /// Form holding the login and proxy group boxes; one is shown at a time through
    /// setAsCurrentView, and the left menu buttons pick which.
    /// </summary>
    public class ServerConfiguration : System.Windows.Forms.Form
    {
        /// <summary>
        /// Checks the proxy IP and port text in ValidateProxy; created once per form.
        /// </summary>
        private Validator objValidator = new Validator();
        
        #region UI Actions

        /// <summary>
        /// Menu buttons that setButtonAsHighlighted recolors; it stays empty until the constructor
        /// adds btnServer and btnProxy, so highlighting before that changes nothing.
        /// </summary>
        private List<Button> menuButtonList = new List<Button>();
        /// <summary>
        /// Win32 imports used together in ServerConfiguration_MouseDown: ReleaseCapture drops the
        /// mouse capture, then SendMessage sends a caption press so the borderless form can be
        /// dragged from its body.
        /// </summary>
        [DllImport("user32.DLL", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.DLL", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();
        /// <summary>
        /// WndProc uses these two sizes in pixels: the square at the bottom-right client corner and
        /// the strip at the top of the client area that both get special hit-test answers.
        /// </summary>
        const int cGrip = 16;      // Grip size
        const int cCaption = 32;   // Caption bar height;
        /// <summary>
        /// Values passed to SendMessage: a non-client left press on the caption, which makes
        /// Windows handle the click as a title-bar drag. WndProc returns the same value 2 for the
        /// top strip.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;
        /// <summary>
        /// Check boxes built in code rather than in InitializeComponent; the constructor sizes them
        /// from their text, and gbLoginDetails_Layout and gbProxySetting_Layout place them beside
        /// the text boxes they belong to.
        /// </summary>
        UtilityClass.ResizableCheckBox chkBoxSameUsernamePwd = new UtilityClass.ResizableCheckBox();
        /// <summary>
        /// The three server boxes act as one choice: chkServiceUrl_CheckedChanged unchecks the
        /// other two when one becomes checked. They hold no text and get a fixed 15 by 14 size.
        /// </summary>
        UtilityClass.ResizableCheckBox chkServiceUrl1 = new UtilityClass.ResizableCheckBox();
        UtilityClass.ResizableCheckBox chkServiceUrl2 = new UtilityClass.ResizableCheckBox();
        UtilityClass.ResizableCheckBox chkServiceUrl3 = new UtilityClass.ResizableCheckBox();
        UtilityClass.ResizableCheckBox chkTLSVersion = new UtilityClass.ResizableCheckBox();
        /// <summary>
        /// Known server URLs gathered across saves while the form is open; btnSave_Click merges the
        /// stored history into it and the set is never cleared, so a URL once added stays in every
        /// history this form writes afterwards.
        /// </summary>
        HashSet<string> urlSet = new HashSet<string>();
        /// <summary>
        /// Proxy on/off box; toggling it only enables or disables the fields, and its state is
        /// stored as "Yes" or "No" when the proxy view is saved.
        /// </summary>
        UtilityClass.ResizableCheckBox chkProxy = new UtilityClass.ResizableCheckBox();
        /// <summary>
        /// Builds the extra controls, then loads stored settings into them. Any failure inside is
        /// logged and swallowed, so the form can open with only the part that was set before the
        /// exception.
        /// </summary>
        public ServerConfiguration()
        {
            InitializeComponent();
            // Multiplier for the server box size on high DPI; it stays 1, so those boxes keep 15
            // by 14 at every DPI.
            int factor = 1;
            try
            {
                // The Graphics serves both to measure the check box text and to read the vertical
                // DPI; the using block disposes it once loading is done.
                using (System.Drawing.Graphics graphics = this.CreateGraphics())
                {
                    #region Add resizable checkboxes
                    chkTLSVersion.Text = "Use Older TLS Version";
                    chkTLSVersion.ForeColor = Color.Black;
                    chkTLSVersion.RightToLeft = RightToLeft.No;
                    chkBoxSameUsernamePwd.Text = "Use Same Username/Password for all servers";
                    // Handlers are attached before any Checked value is loaded below. Loading a
                    // stored state that differs from the default false therefore runs the handler
                    // at once, which rewrites configuration and, for chkTLSVersion, changes
                    // ServicePointManager.SecurityProtocol.
                    chkTLSVersion.CheckedChanged += new EventHandler(chkTLSVersion_CheckedChanged);
                    chkBoxSameUsernamePwd.CheckedChanged += new EventHandler(chkBoxSameUsernamePwd_CheckedChanged);
                    chkServiceUrl1.CheckedChanged += new EventHandler(chkServiceUrl_CheckedChanged);
                    chkServiceUrl2.CheckedChanged += new EventHandler(chkServiceUrl_CheckedChanged);
                    chkServiceUrl3.CheckedChanged += new EventHandler(chkServiceUrl_CheckedChanged);
                    chkProxy.CheckedChanged += new EventHandler(chkProxy_CheckedChanged);
                    // The server and TLS boxes live in gbLoginDetails, so they hide with it when
                    // the proxy view is shown; chkProxy lives in gbProxySetting.
                    gbLoginDetails.Controls.AddRange(new Control[] { chkBoxSameUsernamePwd, chkServiceUrl1, chkServiceUrl2, chkServiceUrl3, chkTLSVersion });
                    gbProxySetting.Controls.Add(chkProxy);
                    // The text is set before its size is measured below, since the width comes
                    // from the text.
                    chkProxy.Text = "Enable Proxy";
                    chkProxy.ForeColor = Color.Black;
                    
                    // Width is the measured text plus 1.1 times its height to leave room for the
                    // box glyph. For text measuring 250 by 15 pixels: 250 + (int)16.5 = 266 wide,
                    // 15 high.
                    Size size = System.Windows.Forms.TextRenderer.MeasureText(graphics, chkBoxSameUsernamePwd.Text,chkBoxSameUsernamePwd.Font);
                    chkBoxSameUsernamePwd.Size = new Size(size.Width + ((int)(1.1 * size.Height)),size.Height);
                    size = System.Windows.Forms.TextRenderer.MeasureText(graphics, chkTLSVersion.Text, chkTLSVersion.Font);
                    chkTLSVersion.Size = new Size(size.Width + ((int)(1.1 * size.Height)), size.Height);
                    // The URL boxes have no text to measure, so they get a fixed glyph-only size.
                    chkServiceUrl1.Size = chkServiceUrl2.Size = chkServiceUrl3.Size = new Size(15, 14);
                    size = System.Windows.Forms.TextRenderer.MeasureText(graphics, chkProxy.Text, chkProxy.Font);
                    chkProxy.Size = new Size(size.Width + ((int)(1.1 * size.Height)), size.Height);
                    // The peek button becomes a child of the password box, so the Location set at
                    // the end of the constructor is relative to the text box, not to the group.
                    txtPassword.Controls.Add(btnPwdPeek);
                    
                    #endregion
                    #region Update the DevicePixel of resizable checkboxes
                    // Above 96 DPI the server boxes are resized, with factor 1, to the size they
                    // already have. At 96 or below the form gets a fixed 764 by 361 before layout
                    // runs.
                    float dpi = graphics.DpiY;
                    UtilityClass.Log.WriteLog("ServerConfiguration1", "DPI Setting", "DPI value:" + dpi, LogType.Desktop);
                    if (dpi > 96f)
                    {
                        chkServiceUrl1.Size = new Size(15 * factor, 14 * factor);
                        chkServiceUrl2.Size = new Size(15 * factor, 14 * factor);
                        chkServiceUrl3.Size = new Size(15 * factor, 14 * factor);
                    }
                    else 
                    {
                        this.Size = new Size(764,361);
                    }
                    #endregion
                    #region Web Service Options Settings

                    // A missing TLS setting is stored as True and the box is checked. Because
                    // checking changes the box from false, chkTLSVersion_CheckedChanged runs,
                    // writes the value again and sets the protocols. A stored False leaves the box
                    // unchanged, so the handler does not run and the process protocols are not
                    // touched here.
                    string webServiceOptionTag = UtilityClass.ConfigurationHandler.GetValueFromConfigFile(UtilityClass.ConfigurationHandler.USE_OLD_TLS_VER);
                    if (!string.IsNullOrEmpty(webServiceOptionTag))
                    {
                        // Convert.ToBoolean accepts only "true" or "false" in any letter case;
                        // other text throws, lands in the catch below and skips the rest of the
                        // loading.
                        chkTLSVersion.Checked = Convert.ToBoolean(webServiceOptionTag);
                    }
                    else
                    {
                        UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.USE_OLD_TLS_VER, true.ToString(),true);
                        chkTLSVersion.Checked = true;
                    }
                    // Same default-and-store pattern for the shared-credentials flag. A missing
                    // value is written as false. A stored true checks the box, and
                    // chkBoxSameUsernamePwd_CheckedChanged writes "true" back.
                    string useSameUserPwdForAllEnv = UtilityClass.ConfigurationHandler.GetValueFromConfigFile(UtilityClass.ConfigurationHandler.SAVE_LOGIN_DETAILS_FOR_ALL_ENV_TAG);
                    if (!string.IsNullOrEmpty(useSameUserPwdForAllEnv))
                    {
                        chkBoxSameUsernamePwd.Checked = Convert.ToBoolean(useSameUserPwdForAllEnv);
                    }
                    else
                    {
                        UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.SAVE_LOGIN_DETAILS_FOR_ALL_ENV_TAG, "false", true);
                        chkBoxSameUsernamePwd.Checked = false;
                    }

                    #endregion
                    #region Proxy Settings Settings
                    // The proxy view is filled before the server part; an exception inside is
                    // logged there and does not stop the server fields from loading.
                    InitializeProxyFields();
                    #endregion
                    #region Server Details(Tenant ID,User Name & Password) window
                    // All three URLs are shown whatever is selected; the selected number decides
                    // which box is checked and which vault entry fills the tenant, user and
                    // password boxes.
                    txtServiceURL1.Text= UtilityClass.ConfigurationHandler.GetValueFromConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL_1_TAG);
                    txtServiceURL2.Text = UtilityClass.ConfigurationHandler.GetValueFromConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL_2_TAG);
                    txtServiceURL3.Text = UtilityClass.ConfigurationHandler.GetValueFromConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL_3_TAG);
                    // The stored selection is the text "1", "2" or "3"; anything else, including
                    // empty, falls to the last branch, which selects server 1 and stores "1".
                    string selectedServiceUrl = UtilityClass.ConfigurationHandler.GetValueFromConfigFile(UtilityClass.ConfigurationHandler.SELECTED_WEBSERVICE_URL_TAG);
                    if (selectedServiceUrl == "1")
                    {
                        #region Service Server 1
                        // Setting Checked here already runs chkServiceUrl_CheckedChanged, which
                        // loads the same vault entry and sets ConfigurationHandler.userName and
                        // password. The lines below then fill the fields again with the same
                        // result.
                        chkServiceUrl1.Checked = true;
                        // The vault entry holds tenant and user in one user name joined by "||".
                        // With no entry the tenant box gets its hint text and the other two are
                        // emptied; the checks after the branches turn those into hints.
                        Credential credentialSelectedServer = ConfigurationHandler.GetCredentialsFromWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER1);
                        if (credentialSelectedServer == null)
                        {
                            txtTenantId.Text = "Enter SylaRo Tenant ID";
                            txtUsername.Text = string.Empty;
                            txtPassword.Text = string.Empty;
                        }
                        else 
                        {
                            string username = credentialSelectedServer.Username;
                            // Split at the first "||". For "acme||jdoe", IndexOf is 4, the tenant
                            // is the first 4 characters "acme", and the user starts at 6 with
                            // length 10 - 6 = 4, "jdoe". A name without "||" is the user alone,
                            // and the tenant shows its hint.
                            if (username.Contains("||"))
                            {
                                txtTenantId.Text = username.Substring(0,username.IndexOf("||"));
                                txtUsername.Text = username.Substring(username.IndexOf("||") + 2, username.Length - (username.IndexOf("||") + 2));
                            }
                            else
                            {
                                txtUsername.Text = credentialSelectedServer.Username;
                                txtTenantId.Text = "Enter SylaRo Tenant ID";
                            }
                            txtPassword.Text = credentialSelectedServer.Password;
                        }
                        #endregion
                    }
                    else if(selectedServiceUrl == "2")
                    {
                        #region Service Server 2
                        // Same loading as server 1, using the vault entry for server 2.
                        chkServiceUrl2.Checked = true;
                        Credential credentialSelectedServer = ConfigurationHandler.GetCredentialsFromWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER2);
                        if (credentialSelectedServer == null)
                        {
                            txtTenantId.Text = "Enter SylaRo Tenant ID";
                            txtUsername.Text = string.Empty;
                            txtPassword.Text = string.Empty;
                        }
                        else 
                        {
                            string username = credentialSelectedServer.Username;
                            if (username.Contains("||"))
                            {
                                txtTenantId.Text = username.Substring(0, username.IndexOf("||"));
                                txtUsername.Text = username.Substring(username.IndexOf("||") + 2, username.Length - (username.IndexOf("||") + 2));
                            }
                            else
                            {
                                txtUsername.Text = credentialSelectedServer.Username;
                                txtTenantId.Text = "Enter SylaRo Tenant ID";
                            }
                            txtPassword.Text = credentialSelectedServer.Password;
                        }
                        #endregion
                    }
                    else if(selectedServiceUrl == "3")
                    {
                        #region Service Server 3
                        // Same loading as server 1, using the vault entry for server 3.
                        chkServiceUrl3.Checked = true;
                        Credential credentialSelectedServer = ConfigurationHandler.GetCredentialsFromWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER3);
                        if (credentialSelectedServer == null)
                        {
                            txtTenantId.Text = "Enter SylaRo Tenant ID";
                            txtUsername.Text = string.Empty;
                            txtPassword.Text = string.Empty;
                        }
                        else 
                        {
                            string username = credentialSelectedServer.Username;
                            if (username.Contains("||"))
                            {
                                txtTenantId.Text = username.Substring(0, username.IndexOf("||"));
                                txtUsername.Text = username.Substring(username.IndexOf("||") + 2, username.Length - (username.IndexOf("||") + 2));
                            }
                            else
                            {
                                txtUsername.Text = credentialSelectedServer.Username;
                                txtTenantId.Text = "Enter SylaRo Tenant ID";
                            }
                            txtPassword.Text = credentialSelectedServer.Password;
                        }
                        #endregion
                    }
                    else
                    {
                        #region Service Server by default is Server 1
                        // The server 1 URL is read again and written back trimmed. When none was
                        // stored, that writes an empty value.
                        chkServiceUrl1.Checked = true;
                        txtServiceURL1.Text = UtilityClass.ConfigurationHandler.GetValueFromConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL_1_TAG);
                        ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL_1_TAG, txtServiceURL1.Text.Trim(),true);
                        Credential credentialSelectedServer = ConfigurationHandler.GetCredentialsFromWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER1);
                        if (credentialSelectedServer == null)
                        {
                            // Selection "1" is stored even when server 1 has no vault entry, so
                            // the next opening takes the server 1 branch.
                            ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.SELECTED_WEBSERVICE_URL_TAG, "1", true);
                            txtTenantId.Text = "Enter SylaRo Tenant ID";
                            txtUsername.Text = string.Empty;
                            txtPassword.Text = string.Empty;
                        }
                        else
                        {
                            string userName = credentialSelectedServer.Username;
                            string password = credentialSelectedServer.Password;
                            ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.SELECTED_WEBSERVICE_URL_TAG, "1", true);
                            if (userName.Contains("||"))
                            {
                                txtTenantId.Text = userName.Substring(0, userName.IndexOf("||"));
                                txtUsername.Text = userName.Substring(userName.IndexOf("||") + 2, userName.Length - (userName.IndexOf("||") + 2));
                            }
                            else
                            {
                                txtUsername.Text = userName;
                                // This branch sets an empty tenant instead of the hint; the check
                                // just below turns it into the same hint text.
                                txtTenantId.Text = "";
                            }
                            txtPassword.Text = password;
                        }

                        #endregion
                    }

                    // Empty fields get hint text. A hint in the password box is shown unmasked so
                    // it can be read, while a real stored password is masked.
                    if (String.IsNullOrEmpty(txtTenantId.Text))
                    {
                        txtTenantId.Text = "Enter SylaRo Tenant ID";
                    }
                    if (String.IsNullOrEmpty(txtUsername.Text))
                    {
                        txtUsername.Text = "Enter SylaRo User ID";
                    }
                    if (String.IsNullOrEmpty(txtPassword.Text))
                    {
                        txtPassword.Text = "Enter SylaRo password";
                        txtPassword.UseSystemPasswordChar = false;
                    }
                    else
                        txtPassword.UseSystemPasswordChar = true;
                    #endregion
                    // The list must be filled before setButtonAsHighlighted, which colors the
                    // buttons in this list and no others.
                    menuButtonList.AddRange(new List<Button>() { btnServer, btnProxy});
                    setAsCurrentView(SettingsView.Login);
                    setButtonAsHighlighted(btnServer);
                    // A square peek button two pixels smaller than the password box height, placed
                    // 1 pixel inside its right edge. With a 205 by 21 box it is 19 by 19 at x =
                    // 205 - 19 - 1 = 185, y = 1.
                    btnPwdPeek.Size = new Size(txtPassword.Height - 2, txtPassword.Height - 2);
                    btnPwdPeek.Location = new Point(txtPassword.Width - btnPwdPeek.Width - 1, 1);
                }
            }
            catch (Exception ex)
            {
                // Loading failures are logged and not rethrown, so the constructor still returns
                // and the form can be shown.
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "ServerConfigration", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// Switches to the login view and marks the Server menu button as the current one.
        /// </summary>
        private void btnServer_Click(object sender, EventArgs e)
        {
            try
            {
                setAsCurrentView(SettingsView.Login);
                setButtonAsHighlighted(btnServer);
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "btnServer_Click", ex.Message, LogType.Mobile);
            }
        }

        private void txtUsername_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        /// <summary>
        /// The peek button starts hidden in the designer. Entering the password box shows it, and
        /// none of the password handlers here hide it again.
        /// </summary>
        private void txtPassword_Enter(object sender, EventArgs e)
        {
            try
            {
                if (txtPassword.Text.Trim().Length > 0)
                {                    
                    btnPwdPeek.Visible = true;
                }
                else
                    btnPwdPeek.Visible = true;
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "txtPassword_Enter", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// After a key release the peek button is shown. Unless the text is exactly the password
        /// hint, the box is then masked.
        /// </summary>
        private void txtPassword_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (!((e.KeyCode == Keys.Left)
                     && (e.KeyCode == Keys.Right)
                     && ((e.KeyCode == Keys.Up)
                     && (e.KeyCode == Keys.Down))))
                {
                    if (txtPassword.Text.Trim().Length > 0)
                    {                       
                        btnPwdPeek.Visible = true;
                    }
                    else
                        btnPwdPeek.Visible = true;
                    // A typed password is masked, also when the box first showed its hint.
                    if (txtPassword.Text != "Enter SylaRo password")
                    {
                        txtPassword.UseSystemPasswordChar = true;
                    }
                }
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "txtPassword_KeyUp", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// Leaving the box keeps the peek button visible.
        /// </summary>
        private void txtPassword_Leave(object sender, EventArgs e)
        {
            btnPwdPeek.Visible = true;
        }

        private void txtServiceURL1_MouseHover(object sender, EventArgs e)
        {

        }

        private void txtServiceURL1_TextChanged(object sender, EventArgs e)
        {

        }

        private void txtServiceURL2_MouseHover(object sender, EventArgs e)
        {

        }

        private void txtServiceURL2_TextChanged(object sender, EventArgs e)
        {

        }

        private void txtServiceURL3_MouseHover(object sender, EventArgs e)
        {

        }

        private void txtServiceURL3_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Saves the login view in a fixed order: the URL boxes are validated and stored, then the
        /// credentials go to the vault for the selected server, then the active URL and history go
        /// to configuration. The selection and the shared-credentials flag come from configuration,
        /// which the check box handlers keep current, not from the boxes themselves.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Read before validation; the chkServiceUrl handlers write this tag whenever a
                // server box becomes checked.
                string selectedServiceUrl = UtilityClass.ConfigurationHandler.GetValueFromConfigFile(UtilityClass.ConfigurationHandler.SELECTED_WEBSERVICE_URL_TAG);
                string webserviceUrl = "";
                string userName = string.Empty;
                string password = string.Empty;
                // URLs are stored in the order 2, 3, 1, and && stops at the first failure. Boxes
                // earlier in that order may already be written when a later one fails and the
                // method returns. Empty boxes pass without validation.
                if (!(storeServiceUrl(txtServiceURL2) && storeServiceUrl(txtServiceURL3) && storeServiceUrl(txtServiceURL1)))
                {
                    return;
                }                
                bool useSameUsernameAndPassword = false;
                // A missing flag is stored as false; text other than true or false makes
                // Convert.ToBoolean throw and ends the save in the catch.
                string useSameUserPwdForAllEnv = UtilityClass.ConfigurationHandler.GetValueFromConfigFile(UtilityClass.ConfigurationHandler.SAVE_LOGIN_DETAILS_FOR_ALL_ENV_TAG);
                if (!string.IsNullOrEmpty(useSameUserPwdForAllEnv))
                {
                    useSameUsernameAndPassword = Convert.ToBoolean(useSameUserPwdForAllEnv);
                }
                else
                {
                    UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.SAVE_LOGIN_DETAILS_FOR_ALL_ENV_TAG, "false", true);
                    useSameUsernameAndPassword = false;
                }
                #region Enter Connection details against different servers
                // Each branch builds the vault user name the same way and writes it for the
                // selected server. With the shared flag set, it also writes the same values to the
                // other two server entries.
                if (selectedServiceUrl == "1")
                {
                    webserviceUrl = txtServiceURL1.Text;
                    webserviceUrl = webserviceUrl.Trim();
                    // Tenant and user are joined with "||" unless the tenant is empty or still the
                    // hint. Tenant "acme" and user "jdoe" give "acme||jdoe"; a hint tenant gives
                    // "jdoe". Trim removes outer spaces from all three values.
                    userName = (txtTenantId.Text.Trim() == "Enter SylaRo Tenant ID" || String.IsNullOrEmpty(txtTenantId.Text.Trim()) ? "" : txtTenantId.Text.Trim()+"||") + txtUsername.Text.Trim();
                    password = txtPassword.Text.Trim();
                    UtilityClass.ConfigurationHandler.SaveCredentialsinWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER1, userName, password);
                    if (useSameUsernameAndPassword == true)
                    {
                        UtilityClass.ConfigurationHandler.SaveCredentialsinWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER2, userName, password);
                        UtilityClass.ConfigurationHandler.SaveCredentialsinWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER3, userName, password);
                    }
                }
                else if (selectedServiceUrl == "2")
                {
                    webserviceUrl = txtServiceURL2.Text;
                    webserviceUrl = webserviceUrl.Trim();
                    userName = (txtTenantId.Text.Trim() == "Enter SylaRo Tenant ID" || String.IsNullOrEmpty(txtTenantId.Text.Trim()) ? "" : txtTenantId.Text.Trim() + "||") + txtUsername.Text.Trim();
                    password = txtPassword.Text.Trim();
                    UtilityClass.ConfigurationHandler.SaveCredentialsinWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER2, userName, password);
                    if (useSameUsernameAndPassword == true)
                    {
                        UtilityClass.ConfigurationHandler.SaveCredentialsinWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER1, userName, password);
                        UtilityClass.ConfigurationHandler.SaveCredentialsinWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER3, userName, password);
                    }
                }
                else if (selectedServiceUrl == "3")
                {
                    webserviceUrl = txtServiceURL3.Text;
                    webserviceUrl = webserviceUrl.Trim();
                    userName = (txtTenantId.Text.Trim() == "Enter SylaRo Tenant ID" || String.IsNullOrEmpty(txtTenantId.Text.Trim()) ? "" : txtTenantId.Text.Trim() + "||") + txtUsername.Text.Trim();
                    password = txtPassword.Text.Trim();
                    UtilityClass.ConfigurationHandler.SaveCredentialsinWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER3, userName, password);
                    if (useSameUsernameAndPassword == true)
                    {
                        UtilityClass.ConfigurationHandler.SaveCredentialsinWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER1, userName, password);
                        UtilityClass.ConfigurationHandler.SaveCredentialsinWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER2, userName, password);
                    }
                }
                else
                {
                    // A selection that is not "1", "2" or "3" is saved as server 1.
                    webserviceUrl = txtServiceURL1.Text;
                    webserviceUrl = webserviceUrl.Trim();
                    userName = (txtTenantId.Text.Trim() == "Enter SylaRo Tenant ID" || String.IsNullOrEmpty(txtTenantId.Text.Trim()) ? "" : txtTenantId.Text.Trim() + "||") + txtUsername.Text.Trim();
                    password = txtPassword.Text.Trim();
                    UtilityClass.ConfigurationHandler.SaveCredentialsinWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER1, userName, password);
                    if (useSameUsernameAndPassword == true)
                    {
                        UtilityClass.ConfigurationHandler.SaveCredentialsinWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER2, userName, password);
                        UtilityClass.ConfigurationHandler.SaveCredentialsinWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER3, userName, password);
                    }
                }
                #endregion
                // The vault has already been written at this point, so an empty URL for the
                // selected server still leaves the credentials saved when the message is shown.
                if (!string.IsNullOrEmpty(webserviceUrl))
                {

                    #region Save Server URL, username and password
                    // WEBSERVICE_URL holds the active server. The shared userName and password on
                    // ConfigurationHandler get the same joined values that went into the vault.
                    UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL, webserviceUrl.Trim(), true);
                    // Built again from the fields, giving the same values as in the branch above.
                    userName = (txtTenantId.Text.Trim() == "Enter SylaRo Tenant ID" || String.IsNullOrEmpty(txtTenantId.Text.Trim()) ? "" : txtTenantId.Text.Trim() + "||") + txtUsername.Text.Trim();
                    password = txtPassword.Text.Trim();
                    UtilityClass.ConfigurationHandler.userName = userName;
                    UtilityClass.ConfigurationHandler.password = password;
                    // The saved server joins the stored history.
                    urlSet.UnionWith(UtilityClass.ConfigurationHandler.GetValueFromConfigFile("URLHistory").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                    urlSet.Add(webserviceUrl.Trim());
                    // History is stored as entries, each followed by "|". With stored "a|b|" and a
                    // saved "c", the set holds a, b and c, and the text written is those joined
                    // with a trailing "|" in the set's enumeration order. Saving "a" again adds
                    // nothing new.
                    string URLJoinedString = "";
                    foreach (var s in urlSet)
                    {
                        URLJoinedString += s + "|";
                    }
                    UtilityClass.ConfigurationHandler.UpdateConfigFile("URLHistory", URLJoinedString, true);
                    #endregion
                    UtilityClass.ErrorBox.ShowError("SylaRo ECM", "Connection Settings successfully saved", SystemIcons.Error);
                }
                else
                {
                    // The number in the message is the raw stored selection, which is empty when
                    // none was stored.
                    MessageBox.Show("Server URL is empty for the Server " + selectedServiceUrl, "SylaRo ECM", MessageBoxButtons.OK);
                }
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfiguration", "btnSave_Click", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// While the peek button is held the mask is removed. The caret index is saved and restored
        /// so that toggling the mask leaves the caret where it was. The hint text is skipped
        /// because it is already unmasked.
        /// </summary>
        private void btnPwdPeek_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (txtPassword.Text != "Enter SylaRo password")
                {
                    int index = txtPassword.SelectionStart;
                    txtPassword.UseSystemPasswordChar = false;
                    txtPassword.SelectionStart = index;
                    txtPassword.SelectionLength = 0;
                    txtPassword.Select(index, 0);
                }
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "btnPwdPeek_MouseDown", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// Releasing the button masks the password again, with the same caret handling.
        /// </summary>
        private void btnPwdPeek_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (txtPassword.Text != "Enter SylaRo password")
                {
                    int index = txtPassword.SelectionStart;
                    txtPassword.UseSystemPasswordChar = true;
                    txtPassword.SelectionStart = index;
                    txtPassword.SelectionLength = 0;
                    txtPassword.Select(index, 0);
                }
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "btnPwdPeek_MouseUp", ex.Message, LogType.Mobile);
            }
        }
        #endregion

        #region SetUps

        /// <summary>
        /// setAsCurrentView handles Login and Proxy; any other value leaves both group boxes as
        /// they are.
        /// </summary>
        private enum SettingsView { Login, Proxy, Notification, Sync, RFI, Sharing, Email, FolderOrder }
       
        /// <summary>
        /// ServerConfiguration_Layout makes the two group boxes overlap, so the chosen one is
        /// brought to the front and shown and the other is hidden.
        /// </summary>
        private void setAsCurrentView(SettingsView view)
        {
            try
            {
                if (view == SettingsView.Login)
                {   
                    gbLoginDetails.BringToFront();
                    gbProxySetting.Hide();
                    gbLoginDetails.Show(); 
                }
                else if (view == SettingsView.Proxy)
                {
                    gbProxySetting.BringToFront();
                    gbLoginDetails.Hide();
                    gbProxySetting.Show();                    
                }
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "setAsCurrentView", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// Buttons are matched by Name, not by reference. The match gets a white background with
        /// blue text and every other listed button the reverse, so the current view stands out on
        /// the blue menu panel.
        /// </summary>
        private void setButtonAsHighlighted(Button button)
        {
            try
            {
                foreach (Button menuButton in menuButtonList)
                {
                    if (menuButton.Name == button.Name)
                    {
                        menuButton.BackColor = Color.White;
                        menuButton.ForeColor = Color.FromArgb(86, 157, 215);
                    }
                    else
                    {
                        menuButton.BackColor = Color.FromArgb(86, 157, 215);
                        menuButton.ForeColor = Color.White;
                    }
                }
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "setButtonAsHighlighted", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// Returns true for an empty or spaces-only box without storing it, so a blank server does
        /// not block a save. A filled box must pass ValidateConnectionSettings, which also requires
        /// the login user and password. It is then stored trimmed under the tag for that box. A box
        /// that is none of the three passes but is not stored.
        /// </summary>
        public bool storeServiceUrl(TextBox txtBox)
        {
            try
            {
                // The null-or-empty test and the trimmed length together treat text made only of
                // spaces as empty.
                if (!string.IsNullOrEmpty(txtBox.Text) && txtBox.Text.Trim().Length > 0)
                {
                    if (ValidateConnectionSettings(txtBox.Text, txtUsername.Text, txtPassword.Text))
                    {
                        string webserviceUrl = txtBox.Text;
                        webserviceUrl = webserviceUrl.Trim();
                        if (txtBox == txtServiceURL1)
                        {
                            UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL_1_TAG, txtBox.Text.Trim(),true);
                        }
                        else if (txtBox == txtServiceURL2)
                        {
                            UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL_2_TAG, txtBox.Text.Trim(),true);
                        }
                        else if (txtBox == txtServiceURL3)
                        {
                            UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL_3_TAG, txtBox.Text.Trim(),true);
                        }
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }

            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfiguration", "storeServiceUrl", ex.Message, LogType.Mobile);
                return false;
            }

        }

        /// <summary>
        /// Returns false after a warning when the user, password or URL is blank or still holds
        /// hint text, or when the URL fails IsValidURL. Missing details are checked before the URL
        /// format, so the first message asks for the details.
        /// </summary>
        private bool ValidateConnectionSettings(string webServiceUrl,string userName,string password)
        {
            bool bReturn = false;
            try
            {
                if (userName.Trim() == "" || password.Trim() == "" || webServiceUrl.Trim() == "" || userName == "Enter SylaRo User ID" || password == "Enter SylaRo password")
                {
                    MessageBox.Show("Please enter the connection details.", "SylaRo ECM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return bReturn;
                }

                if (!IsValidURL(webServiceUrl.Trim()))
                {
                    MessageBox.Show("\"" + webServiceUrl + "\" is not a valid webservice URL", "SylaRo ECM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return bReturn;
                }             
                bReturn = true;

            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfiguration", "ValidateConnectionSettings", ex.Message, LogType.Mobile);
            }

            return bReturn;

        }

        /// <summary>
        /// The pattern expects an http, https, ftp or ftps scheme, a host that starts and ends with
        /// a letter or digit, and an optional path of the listed characters. An exception while
        /// matching is logged and returns false.
        /// </summary>
        private bool IsValidURL(string url)
        {
            try
            {
                string pattern = @"^^(ht|f)tp(s?)\:\/\/[0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*(:(0-9)*)*(\/?)([a-zA-Z0-9\-\.\?\,\'\/\\\+&%\$#_=]*)?$";
                return MatchString(url, pattern);
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfiguration", "IsValidURL", ex.Message, LogType.Mobile);
                return false;
            }
        }

        /// <summary>
        /// Trims before matching so that outer spaces do not fail the anchored pattern; a new Regex
        /// is built on each call.
        /// </summary>
        private static bool MatchString(string str, string regexstr)
        {
            str = str.Trim();
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(regexstr);
            return regex.IsMatch(str);
        }

        #endregion

        /// <summary>
        /// Closes and then disposes the form, so this instance cannot be shown again.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
            this.Dispose();
        }
        #region DropDown CheckUnChecked Event
        /// <summary>
        /// Makes the three boxes behave as one choice. Unchecking the other two runs this handler
        /// again for them, but the Checked guard makes those calls do nothing. Checking a box
        /// stores its number and trimmed URL as the active server and loads that server's vault
        /// credentials into the fields and into ConfigurationHandler.userName and password.
        /// Clicking the checked box unchecks it, leaves none selected and changes nothing stored.
        /// </summary>
        private void chkServiceUrl_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                CheckBox senderControl = sender as CheckBox;
                if (senderControl != null && senderControl.Checked)
                {
                    if (senderControl == chkServiceUrl1)
                    {
                        chkServiceUrl2.Checked = false;
                        chkServiceUrl3.Checked = false;
                        UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.SELECTED_WEBSERVICE_URL_TAG, "1",true);                        
                        UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL, txtServiceURL1.Text.Trim(), true);                      
                        Credential credentialSelectedServer = ConfigurationHandler.GetCredentialsFromWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER1);
                        if (credentialSelectedServer == null)
                        {
                            txtTenantId.Text = "Enter SylaRo Tenant ID";
                            txtUsername.Text = string.Empty;
                            txtPassword.Text = string.Empty;
                            UtilityClass.ConfigurationHandler.userName = string.Empty;
                            UtilityClass.ConfigurationHandler.password = string.Empty;
                        }
                        else
                        {
                            string username = credentialSelectedServer.Username;
                            if (username.Contains("||"))
                            {
                                txtTenantId.Text = username.Substring(0, username.IndexOf("||"));
                                txtUsername.Text = username.Substring(username.IndexOf("||") + 2, username.Length - (username.IndexOf("||") + 2));
                            }
                            else
                            {
                                txtUsername.Text = credentialSelectedServer.Username;
                                txtTenantId.Text = "Enter SylaRo Tenant ID";
                            }
                            txtPassword.Text = credentialSelectedServer.Password;
                            // The shared user name keeps the joined "tenant||user" form, unlike
                            // the split text boxes.
                            UtilityClass.ConfigurationHandler.userName = credentialSelectedServer.Username;
                            UtilityClass.ConfigurationHandler.password = credentialSelectedServer.Password;
                        }
                    }
                    else if (senderControl == chkServiceUrl2)
                    {
                        chkServiceUrl1.Checked = false;
                        chkServiceUrl3.Checked = false;
                        UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.SELECTED_WEBSERVICE_URL_TAG, "2", true);
                        UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL, txtServiceURL2.Text.Trim(), true);                        
                        Credential credentialSelectedServer = ConfigurationHandler.GetCredentialsFromWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER2);
                        if (credentialSelectedServer == null)
                        {
                            txtTenantId.Text = "Enter SylaRo Tenant ID";
                            txtUsername.Text = string.Empty;
                            txtPassword.Text = string.Empty;
                            UtilityClass.ConfigurationHandler.userName = string.Empty;
                            UtilityClass.ConfigurationHandler.password = string.Empty;
                        }
                        else
                        {
                            string username = credentialSelectedServer.Username;
                            if (username.Contains("||"))
                            {
                                txtTenantId.Text = username.Substring(0, username.IndexOf("||"));
                                txtUsername.Text = username.Substring(username.IndexOf("||") + 2, username.Length - (username.IndexOf("||") + 2));
                            }
                            else
                            {
                                txtUsername.Text = credentialSelectedServer.Username;
                                txtTenantId.Text = "Enter SylaRo Tenant ID";
                            }
                            txtPassword.Text = credentialSelectedServer.Password;
                            UtilityClass.ConfigurationHandler.userName = credentialSelectedServer.Username;
                            UtilityClass.ConfigurationHandler.password = credentialSelectedServer.Password;
                        }
                    }
                    else if (senderControl == chkServiceUrl3)
                    {
                        chkServiceUrl1.Checked = false;
                        chkServiceUrl2.Checked = false;
                        UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.SELECTED_WEBSERVICE_URL_TAG, "3", true);                       
                        UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.WEBSERVICE_URL, txtServiceURL3.Text.Trim(), true);
                        Credential credentialSelectedServer = ConfigurationHandler.GetCredentialsFromWindowsVault(UtilityClass.ConfigurationHandler.SylaRo_ECM_NAVISWORKS_CREDENTIALS_SERVER3);
                        if (credentialSelectedServer == null)
                        {
                            txtTenantId.Text = "Enter SylaRo Tenant ID";
                            txtUsername.Text = string.Empty;
                            txtPassword.Text = string.Empty;
                            UtilityClass.ConfigurationHandler.userName = string.Empty;
                            UtilityClass.ConfigurationHandler.password = string.Empty;
                        }
                        else
                        {
                            string username = credentialSelectedServer.Username;
                            if (username.Contains("||"))
                            {
                                txtTenantId.Text = username.Substring(0, username.IndexOf("||"));
                                txtUsername.Text = username.Substring(username.IndexOf("||") + 2, username.Length - (username.IndexOf("||") + 2));
                            }
                            else
                            {
                                txtUsername.Text = credentialSelectedServer.Username;
                                txtTenantId.Text = "Enter SylaRo Tenant ID";
                            }
                            txtPassword.Text = credentialSelectedServer.Password;
                            UtilityClass.ConfigurationHandler.userName = credentialSelectedServer.Username;
                            UtilityClass.ConfigurationHandler.password = credentialSelectedServer.Password;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "chkServiceUrl_CheckedChanged", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// Stores the choice and sets the process-wide protocols at once, so later HTTPS
        /// connections follow it without pressing Save.
        /// </summary>
        private void chkTLSVersion_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (chkTLSVersion.Checked)
                {
                    UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.USE_OLD_TLS_VER, true.ToString(),true);
                    // The older TLS 1.0 is allowed beside the newer versions; the broken SSL 3 is not.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                }
                else
                {
                    UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.USE_OLD_TLS_VER, false.ToString(),true);
                    // Unchecked allows TLS 1.1 and 1.2 and drops TLS 1.0.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                }
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfiguration1", "chkTLSVersion_CheckedChanged", ex.Message, LogType.Mobile);
            }
        }
        #endregion

        /// <summary>
        /// Places the code-built boxes just right of their text boxes, bottom-aligned with them,
        /// with a gap of 1% of the group width. With a width of 608 the gap is 6, so beside the
        /// password box (right edge 285) the shared-credentials box starts at x 291. The TLS box
        /// sits under the URL column, level with the bottom of the Save button.
        /// </summary>
        private void gbLoginDetails_Layout(object sender, LayoutEventArgs e)
        {
            try
            {
                chkBoxSameUsernamePwd.Location = new Point(txtPassword.Right + (int)(0.01 * gbLoginDetails.Width), txtPassword.Bottom - chkBoxSameUsernamePwd.Height);
                chkServiceUrl1.Location = new Point(txtServiceURL1.Right + (int)(0.01 * gbLoginDetails.Width), txtServiceURL1.Bottom - chkServiceUrl1.Height);
                chkServiceUrl2.Location = new Point(txtServiceURL2.Right + (int)(0.01 * gbLoginDetails.Width), txtServiceURL2.Bottom - chkServiceUrl2.Height);
                chkServiceUrl3.Location = new Point(txtServiceURL3.Right + (int)(0.01 * gbLoginDetails.Width), txtServiceURL3.Bottom - chkServiceUrl3.Height);
                chkTLSVersion.Location = new Point(txtServiceURL3.Location.X,btnSave.Bottom - chkTLSVersion.Height);
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "gbLoginDetails_Layout", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// Writes the flag as soon as it changes; btnSave_Click reads it from configuration rather
        /// than from this box.
        /// </summary>
        private void chkBoxSameUsernamePwd_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if(chkBoxSameUsernamePwd.Checked)
                {
                    UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.SAVE_LOGIN_DETAILS_FOR_ALL_ENV_TAG, "true",true);
                }
                else
                {
                    UtilityClass.ConfigurationHandler.UpdateConfigFile(UtilityClass.ConfigurationHandler.SAVE_LOGIN_DETAILS_FOR_ALL_ENV_TAG, "false",true);
                }
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "chkBoxSameUsernamePwd_CheckedChanged", ex.Message, LogType.Mobile);
            }
        }
        /// <summary>
        /// Handles message 0x84 for the borderless form. A point in the top cCaption (32) pixels
        /// returns 2, the HT_CAPTION value, so pressing there drags the window. A point in the
        /// bottom-right cGrip (16) square returns 17. Other points and all other messages go to the
        /// base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x84)
            {
                // new Point(int) takes X from the low 16 bits and Y from the high 16 bits, giving
                // screen coordinates that PointToClient converts to form coordinates.
                Point pos = new Point(m.LParam.ToInt32());
                pos = this.PointToClient(pos);
                if (pos.Y < ServerConfiguration.cCaption)
                {
                    m.Result = (IntPtr)2;
                    return;
                }
                if (pos.X >= this.ClientSize.Width - ServerConfiguration.cGrip && pos.Y >= this.ClientSize.Height - ServerConfiguration.cGrip)
                {
                    m.Result = (IntPtr)17;
                    return;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// With the proxy box checked, ValidateProxy checks, stores and applies the proxy, and the
        /// success box appears only when it returns true. Unchecked stores "No" along with whatever
        /// the fields hold, leaves the process default proxy as it is and shows no message.
        /// </summary>
        private void btnSaveProxySettings_Click(object sender, EventArgs e)
        {
            bool bProxy = false;
            try
            {
                if (chkProxy.Checked)
                {
                    bProxy = ValidateProxy();
                }
                else
                {
                    ConfigurationHandler.UpdateConfigFile("IsProxyRequired", "No", true);
                    ConfigurationHandler.UpdateConfigFile("ProxyServerIP", txtServerIP.Text.Trim(), true);
                    ConfigurationHandler.UpdateConfigFile("ProxyServerPort", txtPort.Text.Trim(), true);
                    ConfigurationHandler.UpdateConfigFile("ProxyUserName", txtProxyUsername.Text.Trim(), true);
                    ConfigurationHandler.UpdateConfigFile("ProxyPassword", txtProxyPassword.Text.Trim(), true);
                }
                if(bProxy)
                {
                    ErrorBox.ShowError("SylaRo ECM", "Proxy Settings successfully saved", SystemIcons.Error);
                }                       
            }
            catch(Exception ex)
            {
                Log.WriteLog("ServerConfigration.cs", "btnSaveProxySettings_Click", ex.Message, LogType.Mobile);
            }

        }



        /// <summary>
        /// Enables the four proxy fields while the box is checked and disables them otherwise;
        /// their text stays either way.
        /// </summary>
        private void chkProxy_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                //If Proxy is there
                if (chkProxy.Checked)
                {
                    EnableDisableProxyControls(true);
                }
                else
                {
                    EnableDisableProxyControls(false);
                }
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "chkProxy_CheckedChanged", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// Enables or disables the four proxy text boxes together; disabled boxes keep their text.
        /// </summary>
        private void EnableDisableProxyControls(bool bFlag)
        {
            try
            {
                txtServerIP.Enabled = bFlag;
                txtPort.Enabled = bFlag;
                txtProxyUsername.Enabled = bFlag;
                txtProxyPassword.Enabled = bFlag;
            }
            catch(Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "EnableDisableProxyControls", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// Only the exact text "Yes" enables the proxy; any other value, including empty, disables
        /// it. The explicit EnableDisableProxyControls call covers the unchecked case, since
        /// setting an already unchecked box to false raises no CheckedChanged.
        /// </summary>
        private void InitializeProxyFields()
        {
            try
            {
                string setProxy = UtilityClass.ConfigurationHandler.GetValueFromConfigFile("IsProxyRequired");
                if (setProxy == "Yes")
                {
                    chkProxy.Checked = true;
                    EnableDisableProxyControls(true);
                }
                else
                {
                    chkProxy.Checked = false;
                    EnableDisableProxyControls(false);
                }

                // Stored values are shown even when the proxy is off so they can be edited after
                // enabling it; they are read here but not applied as a proxy.
                txtServerIP.Text = UtilityClass.ConfigurationHandler.GetValueFromConfigFile("ProxyServerIP");
                txtPort.Text = UtilityClass.ConfigurationHandler.GetValueFromConfigFile("ProxyServerPort");
                txtProxyUsername.Text = UtilityClass.ConfigurationHandler.GetValueFromConfigFile("ProxyUserName");
                txtProxyPassword.Text = UtilityClass.ConfigurationHandler.GetValueFromConfigFile("ProxyPassword");
            }
            catch(Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfiguration", "InitializeProxyFields", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// Requires all four fields. When one is blank, a warning is shown and focus moves to the
        /// first blank one in the order IP, port, user, password. IP and port are then checked by
        /// the validator, and a failure focuses that field and returns false before anything is
        /// stored.
        /// </summary>
        private bool ValidateProxy()
        {
            try
            {
                if (txtServerIP.Text.Trim() != "" && txtPort.Text.Trim() != "" && txtProxyUsername.Text.Trim() != "" && txtProxyPassword.Text.Trim()!="")
                {
                    if (!objValidator.ValidateString(Validator.ValidatorType.IP, txtServerIP.Text.Trim()))
                    {
                        MessageBox.Show("IP Address is not valid.", "SylaRo ECM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        txtServerIP.Select();
                        return false;
                    }
                    if (!objValidator.ValidateString(Validator.ValidatorType.Port, txtPort.Text.Trim()))
                    {
                        MessageBox.Show("Given Port is not valid.", "SylaRo ECM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        txtPort.Select();
                        return false;
                    }
                }
                else
                {
                    MessageBox.Show("Please provide the complete proxy details.", "SylaRo ECM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    if (txtServerIP.Text.Trim() == "")
                    {
                        txtServerIP.Select();
                    }
                    else if (txtPort.Text.Trim() == "")
                    {
                        txtPort.Select();
                    }
                    else if (txtProxyUsername.Text.Trim() == "")
                    {
                        txtProxyUsername.Select();
                    }
                    else if (txtProxyPassword.Text.Trim() == "")
                    {
                        txtProxyPassword.Select();
                    }
                    return false;
                }

                UtilityClass.ConfigurationHandler.UpdateConfigFile("ProxyUserName", "",true);
                UtilityClass.ConfigurationHandler.UpdateConfigFile("ProxyPassword", "",true);
                UtilityClass.ConfigurationHandler.UpdateConfigFile("IsProxyRequired", "Yes",true);
                UtilityClass.ConfigurationHandler.UpdateConfigFile("ProxyServerIP", txtServerIP.Text.Trim(),true);
                UtilityClass.ConfigurationHandler.UpdateConfigFile("ProxyServerPort", txtPort.Text.Trim(),true);
                UtilityClass.ConfigurationHandler.UpdateConfigFile("ProxyUserName", txtProxyUsername.Text.Trim(),true);
                UtilityClass.ConfigurationHandler.UpdateConfigFile("ProxyPassword", txtProxyPassword.Text.Trim(),true);
                // The endpoint is the stored IP and port joined by a colon, read back from
                // configuration just after being written. The WebProxy bypasses local addresses
                // and carries the stored proxy user and password.
                string proxyendpoint = UtilityClass.ConfigurationHandler.GetValueFromConfigFile("ProxyServerIP") + ":" + UtilityClass.ConfigurationHandler.GetValueFromConfigFile("ProxyServerPort");
                WebProxy myProxy = new WebProxy(proxyendpoint, true);
                myProxy.Credentials = new NetworkCredential(UtilityClass.ConfigurationHandler.GetValueFromConfigFile("ProxyUserName"), UtilityClass.ConfigurationHandler.GetValueFromConfigFile("ProxyPassword"));                
                // to make sure for all new request use proxy
                System.Net.ServicePointManager.Expect100Continue = false;
                // Setting WebRequest.DefaultWebProxy affects every later request in the process
                // that uses the default proxy. With Expect100Continue off, request bodies are sent
                // without first waiting for a 100-Continue reply.
                WebRequest.DefaultWebProxy = myProxy;               
                return true;
            }
            catch(Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "ValidateProxy", ex.Message, LogType.Mobile);
                return false;
            }
        }

        private void btnProxy_Click(object sender, EventArgs e)
        {
            setAsCurrentView(SettingsView.Proxy);
            setButtonAsHighlighted(btnProxy);
        }

        /// <summary>
        /// Moves the proxy group next to the menu panel so that it overlaps the login group, and
        /// sizes the form from the login group plus 10% of its size as margin. With the designer's
        /// 608 by 280 group at (106, 26): width 714 + 60 = 774, height 306 + 28 = 334. The sizes
        /// are logged on each layout pass.
        /// </summary>
        private void ServerConfiguration_Layout(object sender, LayoutEventArgs e)
        {
            try
            {
                gbProxySetting.Location = new Point(panelMenu.Right + 5, panelMenu.Top + 2);
                Width = gbLoginDetails.Right + (int)(0.1 * gbLoginDetails.Width);
                Height = gbLoginDetails.Bottom + (int)(0.1 * gbLoginDetails.Height);
                UtilityClass.Log.WriteLog("ServerConfigration.cs",
                    "ServerConfiguration_Layout",
                    " LoginPanel.Right:" + gbLoginDetails.Right + " LoginPanel.Bottom:" + gbLoginDetails.Bottom + " LoginPanel.Width:" + gbLoginDetails.Width + " LoginPanel.Height:" + gbLoginDetails.Height + " Form.Width:" + Width + " Form.Height:" + Height, 
                    LogType.Desktop);
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "ServerConfiguration_Layout", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// Puts chkProxy one pixel right of the password label and below the password box by 5% of
        /// the group height; with height 235 that is (int)11.75 = 11 pixels.
        /// </summary>
        private void gbProxySetting_Layout(object sender, LayoutEventArgs e)
        {
            try
            {
                chkProxy.Location = new Point(lblProxyPassword.Location.X + 1, txtProxyPassword.Bottom + (int)(gbProxySetting.Height * 0.05));
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "gbProxySetting_Layout", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// Centers the heading horizontally in the title bar, 3 pixels from its top, and keeps the
        /// close button 4 pixels from the right edge, so both follow the bar's width.
        /// </summary>
        private void panelTitleBar_Layout(object sender, LayoutEventArgs e)
        {
            try
            {
                lblHeading.Location = new Point(panelTitleBar.Left + (panelTitleBar.Width / 2) - (lblHeading.Width / 2), 3);
                btnClose.Location = new Point(panelTitleBar.Right - btnClose.Width - 4, 2);
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "panelTitleBar_Layout", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// Stacks the menu buttons at x 2: Server at the top and Proxy 10 pixels under its bottom,
        /// which is y 42 with the designer's 32-pixel Server height.
        /// </summary>
        private void panelMenu_Layout(object sender, LayoutEventArgs e)
        {
            try
            {
                btnServer.Location = new System.Drawing.Point(2, 0);
                btnProxy.Location = new Point(2, btnServer.Bottom + 10);
            }
            catch (Exception ex)
            {
                UtilityClass.Log.WriteLog("ServerConfigration.cs", "panelMenu_Layout", ex.Message, LogType.Mobile);
            }
        }

        /// <summary>
        /// A left press on the form body starts a window drag. Releasing the capture and sending a
        /// caption press makes Windows run its own move loop, as it does for a title bar.
        /// </summary>
        private void ServerConfiguration_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    //Release the mouse 
                    ReleaseCapture();
                    //Send a windows message to the form,telling windows to move the form
                    SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("ServerConfigration.cs", "ServerConfiguration_MouseDown", ex.Message, LogType.Mobile);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer container for components; Dispose frees it when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelTitleBar;
        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.Panel panelMenu;
        private System.Windows.Forms.Button btnServer;
        private System.Windows.Forms.GroupBox gbLoginDetails;
        private System.Windows.Forms.TextBox txtTenantId;
        private System.Windows.Forms.Label lblTenantId;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.TextBox txtServiceURL1;
        private System.Windows.Forms.Label lblServiceURL1;
        private System.Windows.Forms.TextBox txtServiceURL3;
        private System.Windows.Forms.Label lblServiceURL3;
        private System.Windows.Forms.TextBox txtServiceURL2;
        private System.Windows.Forms.Label lblServiceURL2;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnPwdPeek;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnProxy;
        private System.Windows.Forms.GroupBox gbProxySetting;
        private System.Windows.Forms.Label lblServerIP;
        private System.Windows.Forms.TextBox txtServerIP;
        private System.Windows.Forms.TextBox txtProxyPassword;
        private System.Windows.Forms.TextBox txtProxyUsername;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.Label lblProxyUsername;
        private System.Windows.Forms.Label lblProxyPassword;
        private System.Windows.Forms.Button btnSaveProxySettings;

        /// <summary>
        /// Disposes the designer components on explicit disposal, then lets the base form release
        /// its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. It creates the panels, group boxes and text boxes, wires the
        /// Click, Layout, Enter, KeyUp, Leave and mouse events handled above, and sets DPI
        /// auto-scaling against 96 DPI on a borderless 1208 by 335 form. The two group boxes are
        /// placed side by side here; the view switching and the Layout handlers arrange them at run
        /// time.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelTitleBar = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblHeading = new System.Windows.Forms.Label();
            this.panelMenu = new System.Windows.Forms.Panel();
            this.btnProxy = new System.Windows.Forms.Button();
            this.btnServer = new System.Windows.Forms.Button();
            this.gbLoginDetails = new System.Windows.Forms.GroupBox();
            this.btnPwdPeek = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.txtServiceURL3 = new System.Windows.Forms.TextBox();
            this.lblServiceURL3 = new System.Windows.Forms.Label();
            this.txtServiceURL2 = new System.Windows.Forms.TextBox();
            this.lblServiceURL2 = new System.Windows.Forms.Label();
            this.txtServiceURL1 = new System.Windows.Forms.TextBox();
            this.lblServiceURL1 = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.lblUsername = new System.Windows.Forms.Label();
            this.txtTenantId = new System.Windows.Forms.TextBox();
            this.lblTenantId = new System.Windows.Forms.Label();
            this.gbProxySetting = new System.Windows.Forms.GroupBox();
            this.txtProxyPassword = new System.Windows.Forms.TextBox();
            this.txtProxyUsername = new System.Windows.Forms.TextBox();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.lblProxyUsername = new System.Windows.Forms.Label();
            this.lblProxyPassword = new System.Windows.Forms.Label();
            this.txtServerIP = new System.Windows.Forms.TextBox();
            this.lblServerIP = new System.Windows.Forms.Label();
            this.btnSaveProxySettings = new System.Windows.Forms.Button();
            this.panelTitleBar.SuspendLayout();
            this.panelMenu.SuspendLayout();
            this.gbLoginDetails.SuspendLayout();
            this.gbProxySetting.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTitleBar
            // 
            this.panelTitleBar.BackColor = System.Drawing.Color.FromArgb(86, 157, 215);
            this.panelTitleBar.Controls.Add(this.btnClose);
            this.panelTitleBar.Controls.Add(this.lblHeading);
            this.panelTitleBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTitleBar.Location = new System.Drawing.Point(0, 0);
            this.panelTitleBar.Name = "panelTitleBar";
            this.panelTitleBar.Size = new System.Drawing.Size(1208, 20);
            this.panelTitleBar.TabIndex = 0;
            this.panelTitleBar.Layout += new System.Windows.Forms.LayoutEventHandler(this.panelTitleBar_Layout);
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.BackgroundImage = FenriZo.Properties.Resources.CloseBlack;
            this.btnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Location = new System.Drawing.Point(720, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(15, 15);
            this.btnClose.TabIndex = 1;
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblHeading
            // 
            this.lblHeading.AutoSize = true;
            this.lblHeading.ForeColor = System.Drawing.Color.White;
            this.lblHeading.Location = new System.Drawing.Point(103, 1);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(96, 13);
            this.lblHeading.TabIndex = 0;
            this.lblHeading.Text = "SETTINGS MENU";
            // 
            // panelMenu
            // 
            this.panelMenu.BackColor = System.Drawing.Color.FromArgb(86, 157, 215);
            this.panelMenu.Controls.Add(this.btnProxy);
            this.panelMenu.Controls.Add(this.btnServer);
            this.panelMenu.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelMenu.Location = new System.Drawing.Point(0, 20);
            this.panelMenu.Name = "panelMenu";
            this.panelMenu.Size = new System.Drawing.Size(93, 315);
            this.panelMenu.TabIndex = 1;
            this.panelMenu.Layout += new System.Windows.Forms.LayoutEventHandler(this.panelMenu_Layout);
            // 
            // btnProxy
            // 
            this.btnProxy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnProxy.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.btnProxy.ForeColor = System.Drawing.Color.White;
            this.btnProxy.Location = new System.Drawing.Point(0, 45);
            this.btnProxy.Name = "btnProxy";
            this.btnProxy.Size = new System.Drawing.Size(75, 32);
            this.btnProxy.TabIndex = 1;
            this.btnProxy.Text = "Proxy";
            this.btnProxy.UseVisualStyleBackColor = true;
            this.btnProxy.Click += new System.EventHandler(this.btnProxy_Click);
            // 
            // btnServer
            // 
            this.btnServer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnServer.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnServer.ForeColor = System.Drawing.Color.White;
            this.btnServer.Location = new System.Drawing.Point(0, 0);
            this.btnServer.Name = "btnServer";
            this.btnServer.Size = new System.Drawing.Size(75, 32);
            this.btnServer.TabIndex = 0;
            this.btnServer.Text = "Server";
            this.btnServer.UseVisualStyleBackColor = true;
            this.btnServer.Click += new System.EventHandler(this.btnServer_Click);
            // 
            // gbLoginDetails
            // 
            this.gbLoginDetails.Controls.Add(this.btnPwdPeek);
            this.gbLoginDetails.Controls.Add(this.btnSave);
            this.gbLoginDetails.Controls.Add(this.txtServiceURL3);
            this.gbLoginDetails.Controls.Add(this.lblServiceURL3);
            this.gbLoginDetails.Controls.Add(this.txtServiceURL2);
            this.gbLoginDetails.Controls.Add(this.lblServiceURL2);
            this.gbLoginDetails.Controls.Add(this.txtServiceURL1);
            this.gbLoginDetails.Controls.Add(this.lblServiceURL1);
            this.gbLoginDetails.Controls.Add(this.txtPassword);
            this.gbLoginDetails.Controls.Add(this.lblPassword);
            this.gbLoginDetails.Controls.Add(this.txtUsername);
            this.gbLoginDetails.Controls.Add(this.lblUsername);
            this.gbLoginDetails.Controls.Add(this.txtTenantId);
            this.gbLoginDetails.Controls.Add(this.lblTenantId);
            this.gbLoginDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbLoginDetails.ForeColor = System.Drawing.Color.FromArgb(87, 157, 215);
            this.gbLoginDetails.Location = new System.Drawing.Point(106, 26);
            this.gbLoginDetails.Name = "gbLoginDetails";
            this.gbLoginDetails.Size = new System.Drawing.Size(608, 280);
            this.gbLoginDetails.TabIndex = 2;
            this.gbLoginDetails.TabStop = false;
            this.gbLoginDetails.Text = "Enter login Details";
            this.gbLoginDetails.Layout += new System.Windows.Forms.LayoutEventHandler(this.gbLoginDetails_Layout);
            // 
            // btnPwdPeek
            // 
            this.btnPwdPeek.BackgroundImage = FenriZo.Properties.Resources.reveal;
            this.btnPwdPeek.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnPwdPeek.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPwdPeek.Location = new System.Drawing.Point(331, 71);
            this.btnPwdPeek.Name = "btnPwdPeek";
            this.btnPwdPeek.Size = new System.Drawing.Size(18, 19);
            this.btnPwdPeek.TabIndex = 15;
            this.btnPwdPeek.UseVisualStyleBackColor = true;
            this.btnPwdPeek.Visible = false;
            this.btnPwdPeek.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnPwdPeek_MouseDown);
            this.btnPwdPeek.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnPwdPeek_MouseUp);
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.FromArgb(86, 157, 215);
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave.ForeColor = System.Drawing.Color.White;
            this.btnSave.Location = new System.Drawing.Point(492, 240);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(79, 23);
            this.btnSave.TabIndex = 14;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // txtServiceURL3
            // 
            this.txtServiceURL3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtServiceURL3.Location = new System.Drawing.Point(80, 204);
            this.txtServiceURL3.Name = "txtServiceURL3";
            this.txtServiceURL3.Size = new System.Drawing.Size(491, 21);
            this.txtServiceURL3.TabIndex = 13;
            this.txtServiceURL3.TextChanged += new System.EventHandler(this.txtServiceURL3_TextChanged);
            this.txtServiceURL3.MouseHover += new System.EventHandler(this.txtServiceURL3_MouseHover);
            // 
            // lblServiceURL3
            // 
            this.lblServiceURL3.AutoSize = true;
            this.lblServiceURL3.ForeColor = System.Drawing.Color.Black;
            this.lblServiceURL3.Location = new System.Drawing.Point(9, 211);
            this.lblServiceURL3.Name = "lblServiceURL3";
            this.lblServiceURL3.Size = new System.Drawing.Size(52, 15);
            this.lblServiceURL3.TabIndex = 12;
            this.lblServiceURL3.Text = "Server 3";
            // 
            // txtServiceURL2
            // 
            this.txtServiceURL2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtServiceURL2.Location = new System.Drawing.Point(80, 171);
            this.txtServiceURL2.Name = "txtServiceURL2";
            this.txtServiceURL2.Size = new System.Drawing.Size(491, 21);
            this.txtServiceURL2.TabIndex = 11;
            this.txtServiceURL2.TextChanged += new System.EventHandler(this.txtServiceURL2_TextChanged);
            this.txtServiceURL2.MouseHover += new System.EventHandler(this.txtServiceURL2_MouseHover);
            // 
            // lblServiceURL2
            // 
            this.lblServiceURL2.AutoSize = true;
            this.lblServiceURL2.ForeColor = System.Drawing.Color.Black;
            this.lblServiceURL2.Location = new System.Drawing.Point(9, 179);
            this.lblServiceURL2.Name = "lblServiceURL2";
            this.lblServiceURL2.Size = new System.Drawing.Size(52, 15);
            this.lblServiceURL2.TabIndex = 10;
            this.lblServiceURL2.Text = "Server 2";
            // 
            // txtServiceURL1
            // 
            this.txtServiceURL1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtServiceURL1.Location = new System.Drawing.Point(80, 138);
            this.txtServiceURL1.Name = "txtServiceURL1";
            this.txtServiceURL1.Size = new System.Drawing.Size(491, 21);
            this.txtServiceURL1.TabIndex = 9;
            this.txtServiceURL1.TextChanged += new System.EventHandler(this.txtServiceURL1_TextChanged);
            this.txtServiceURL1.MouseHover += new System.EventHandler(this.txtServiceURL1_MouseHover);
            // 
            // lblServiceURL1
            // 
            this.lblServiceURL1.AutoSize = true;
            this.lblServiceURL1.ForeColor = System.Drawing.Color.Black;
            this.lblServiceURL1.Location = new System.Drawing.Point(9, 144);
            this.lblServiceURL1.Name = "lblServiceURL1";
            this.lblServiceURL1.Size = new System.Drawing.Size(52, 15);
            this.lblServiceURL1.TabIndex = 8;
            this.lblServiceURL1.Text = "Server 1";
            // 
            // txtPassword
            // 
            this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPassword.Location = new System.Drawing.Point(80, 106);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(205, 21);
            this.txtPassword.TabIndex = 7;
            this.txtPassword.Enter += new System.EventHandler(this.txtPassword_Enter);
            this.txtPassword.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtPassword_KeyUp);
            this.txtPassword.Leave += new System.EventHandler(this.txtPassword_Leave);
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.ForeColor = System.Drawing.Color.Black;
            this.lblPassword.Location = new System.Drawing.Point(9, 109);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(61, 15);
            this.lblPassword.TabIndex = 6;
            this.lblPassword.Text = "Password";
            // 
            // txtUsername
            // 
            this.txtUsername.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtUsername.Location = new System.Drawing.Point(80, 70);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(205, 21);
            this.txtUsername.TabIndex = 5;
            this.txtUsername.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUsername_KeyPress);
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.ForeColor = System.Drawing.Color.Black;
            this.lblUsername.Location = new System.Drawing.Point(9, 71);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(65, 15);
            this.lblUsername.TabIndex = 1;
            this.lblUsername.Text = "Username";
            // 
            // txtTenantId
            // 
            this.txtTenantId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtTenantId.Location = new System.Drawing.Point(80, 34);
            this.txtTenantId.Name = "txtTenantId";
            this.txtTenantId.Size = new System.Drawing.Size(205, 21);
            this.txtTenantId.TabIndex = 3;
            // 
            // lblTenantId
            // 
            this.lblTenantId.AutoSize = true;
            this.lblTenantId.ForeColor = System.Drawing.Color.Black;
            this.lblTenantId.Location = new System.Drawing.Point(7, 36);
            this.lblTenantId.Name = "lblTenantId";
            this.lblTenantId.Size = new System.Drawing.Size(60, 15);
            this.lblTenantId.TabIndex = 0;
            this.lblTenantId.Text = "Tenant ID";
            // 
            // gbProxySetting
            // 
            this.gbProxySetting.Controls.Add(this.btnSaveProxySettings);
            this.gbProxySetting.Controls.Add(this.txtProxyPassword);
            this.gbProxySetting.Controls.Add(this.txtProxyUsername);
            this.gbProxySetting.Controls.Add(this.txtPort);
            this.gbProxySetting.Controls.Add(this.lblPort);
            this.gbProxySetting.Controls.Add(this.lblProxyUsername);
            this.gbProxySetting.Controls.Add(this.lblProxyPassword);
            this.gbProxySetting.Controls.Add(this.txtServerIP);
            this.gbProxySetting.Controls.Add(this.lblServerIP);
            this.gbProxySetting.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.gbProxySetting.ForeColor = System.Drawing.Color.FromArgb(86, 157, 215);
            this.gbProxySetting.Location = new System.Drawing.Point(730, 26);
            this.gbProxySetting.Name = "gbProxySetting";
            this.gbProxySetting.Size = new System.Drawing.Size(464, 235);
            this.gbProxySetting.TabIndex = 3;
            this.gbProxySetting.TabStop = false;
            this.gbProxySetting.Text = "Proxy Server Settings";
            this.gbProxySetting.Layout += new System.Windows.Forms.LayoutEventHandler(this.gbProxySetting_Layout);
            // 
            // txtProxyPassword
            // 
            this.txtProxyPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtProxyPassword.Location = new System.Drawing.Point(134, 140);
            this.txtProxyPassword.Name = "txtProxyPassword";
            this.txtProxyPassword.Size = new System.Drawing.Size(191, 21);
            this.txtProxyPassword.TabIndex = 7;
            this.txtProxyPassword.UseSystemPasswordChar = true;
            // 
            // txtProxyUsername
            // 
            this.txtProxyUsername.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtProxyUsername.Location = new System.Drawing.Point(134, 102);
            this.txtProxyUsername.Name = "txtProxyUsername";
            this.txtProxyUsername.Size = new System.Drawing.Size(191, 21);
            this.txtProxyUsername.TabIndex = 6;
            // 
            // txtPort
            // 
            this.txtPort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPort.Location = new System.Drawing.Point(134, 67);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(191, 21);
            this.txtPort.TabIndex = 5;
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.ForeColor = System.Drawing.Color.Black;
            this.lblPort.Location = new System.Drawing.Point(24, 67);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(29, 15);
            this.lblPort.TabIndex = 4;
            this.lblPort.Text = "Port";
            // 
            // lblProxyUsername
            // 
            this.lblProxyUsername.AutoSize = true;
            this.lblProxyUsername.ForeColor = System.Drawing.Color.Black;
            this.lblProxyUsername.Location = new System.Drawing.Point(24, 102);
            this.lblProxyUsername.Name = "lblProxyUsername";
            this.lblProxyUsername.Size = new System.Drawing.Size(65, 15);
            this.lblProxyUsername.TabIndex = 3;
            this.lblProxyUsername.Text = "Username";
            // 
            // lblProxyPassword
            // 
            this.lblProxyPassword.AutoSize = true;
            this.lblProxyPassword.ForeColor = System.Drawing.Color.Black;
            this.lblProxyPassword.Location = new System.Drawing.Point(24, 140);
            this.lblProxyPassword.Name = "lblProxyPassword";
            this.lblProxyPassword.Size = new System.Drawing.Size(61, 15);
            this.lblProxyPassword.TabIndex = 2;
            this.lblProxyPassword.Text = "Password";
            // 
            // txtServerIP
            // 
            this.txtServerIP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtServerIP.Location = new System.Drawing.Point(134, 29);
            this.txtServerIP.Name = "txtServerIP";
            this.txtServerIP.Size = new System.Drawing.Size(191, 21);
            this.txtServerIP.TabIndex = 1;
            // 
            // lblServerIP
            // 
            this.lblServerIP.AutoSize = true;
            this.lblServerIP.ForeColor = System.Drawing.Color.Black;
            this.lblServerIP.Location = new System.Drawing.Point(24, 30);
            this.lblServerIP.Name = "lblServerIP";
            this.lblServerIP.Size = new System.Drawing.Size(56, 15);
            this.lblServerIP.TabIndex = 0;
            this.lblServerIP.Text = "Server IP";
            // 
            // btnSaveProxySettings
            // 
            this.btnSaveProxySettings.BackColor = System.Drawing.Color.FromArgb(86, 157, 215);
            this.btnSaveProxySettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveProxySettings.ForeColor = System.Drawing.Color.White;
            this.btnSaveProxySettings.Location = new System.Drawing.Point(134, 206);
            this.btnSaveProxySettings.Name = "btnSaveProxySettings";
            this.btnSaveProxySettings.Size = new System.Drawing.Size(75, 23);
            this.btnSaveProxySettings.TabIndex = 15;
            this.btnSaveProxySettings.Text = "Save";
            this.btnSaveProxySettings.UseVisualStyleBackColor = false;
            this.btnSaveProxySettings.Click += new System.EventHandler(this.btnSaveProxySettings_Click);
            // 
            // ServerConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1208, 335);
            this.Controls.Add(this.gbProxySetting);
            this.Controls.Add(this.gbLoginDetails);
            this.Controls.Add(this.panelMenu);
            this.Controls.Add(this.panelTitleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ServerConfiguration";
            this.Text = "ServerConfiguration";
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ServerConfiguration_Layout);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ServerConfiguration_MouseDown);
            this.panelTitleBar.ResumeLayout(false);
            this.panelTitleBar.PerformLayout();
            this.panelMenu.ResumeLayout(false);
            this.gbLoginDetails.ResumeLayout(false);
            this.gbLoginDetails.PerformLayout();
            this.gbProxySetting.ResumeLayout(false);
            this.gbProxySetting.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
