/*
 * Builds a borderless modal message dialog in code on every call to Show or ShowError, and maps
 * numeric web-service error codes to user-facing messages. The form and the controls the click
 * handlers need are kept in static fields, so each call replaces them and the handlers act on the
 * most recently built dialog. Show adds a details link and a logs link. The details link expands
 * and collapses a read-only text box by swapping its own Click handler. ShowError builds the same
 * frame with only the message and the OK button. ErrorCode returns a message for a code plus a
 * severity of "error" or "warning".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;


namespace UtilityClass
{
    /// <summary>
    /// Static helper that creates, shows and disposes one custom dialog per call; every control is
    /// created and positioned by hand rather than by a designer.
    /// </summary>
    public class ErrorBox
    {
        /// <summary>
        /// The dialog currently being built or shown; the close, OK and Shown handlers call Close
        /// or change TopMost through this field, not through the sender.
        /// </summary>
        static Form frm;
        /// <summary>
        /// Read by the expand handler to fill the text box; Show sets it, ShowError leaves whatever
        /// an earlier Show stored.
        /// </summary>
        static string detailsStore;
        /// <summary>
        /// Created on each expand and disposed on each collapse, so it only refers to a live
        /// control while the details are visible.
        /// </summary>
        static TextBox txt;
        /// <summary>
        /// Holds every body control below the blue header; its Height decides the form height
        /// through frm.Height = midPanel.Bottom + 5.
        /// </summary>
        static Panel midPanel;
        /// <summary>
        /// Left-hand link in Show; its Left and Bottom are the reference points for the details
        /// text box and the OK button.
        /// </summary>
        static LinkLabel btnShowLogs;
        /// <summary>
        /// Right-hand link in Show that toggles the details; its Right edge bounds the details text
        /// box.
        /// </summary>
        static LinkLabel btnShowErrorDetails;
        /// <summary>
        /// Moved vertically by the expand and collapse handlers; its X position is computed once in
        /// Show and kept.
        /// </summary>
        static Button btnOK;

        /// <summary>
        /// Shows the dialog modally and returns the ShowDialog result, normally OK from the OK
        /// button or Enter and Cancel from the close button; any exception while building is logged
        /// and turned into Abort.
        /// </summary>
        public static DialogResult Show(string caption, string text, string details, Icon icon)
        {
            try
            {
                frm = new Form();
                frm.Paint += frm_Paint;
                // Whole-number scale taken from the horizontal DPI; the cast truncates, so 120 or
                // 144 DPI give 1.25 or 1.5 and still factor 1, while 192 DPI gives 2 and a form
                // width of 880.
                int factor = 1;
                float _dpi = 96;
                using (var g = frm.CreateGraphics())
                {
                    _dpi = g.DpiX;
                    if (_dpi > 96)
                    {
                        factor = (int)(g.DpiX / 96);
                    }
                    // Same test as above; at 96 DPI or less the width stays at 440 pixels.
                    if(_dpi > 96 )// to adjust with resolution
                    {
                        frm.Width = 440 * factor;
                    }
                    else
                        frm.Width = 440;
                }
               
                // Set after the manual width, so the hand-scaled sizes and the form's own DPI
                // scaling both apply to what follows.
                frm.AutoScaleMode = AutoScaleMode.Dpi;

                frm.Text = caption;
                frm.ShowInTaskbar = false;
                // With no border or control box, the frame comes from frm_Paint and closing is
                // done by the header close button or OK.
                frm.ControlBox = false;
                frm.BackColor = Color.White;
                frm.FormBorderStyle = FormBorderStyle.None;
                frm.MaximizeBox = false;
                frm.MinimizeBox = false;
                // TopMost is on only until the first Shown event, where frm_Shown clears it, so
                // the dialog opens above other windows but does not stay pinned there.
                frm.TopMost = true;
                frm.Shown += frm_Shown;

                var panel = new Panel();
                // Docking stretches the header across the form once it is added to it.
                panel.Dock = DockStyle.Top;
                panel.BackColor = Color.FromArgb(86, 157, 215);

                // Fixed header title, centered in the header below.
                var label = new Label();
                label.Text = "SylaRo ECM";
                label.AutoSize = true;
                label.Font = new Font("Microsoft Sans Serif", 9.25f, FontStyle.Bold);
                label.ForeColor = Color.White;
                label.Anchor = AnchorStyles.Top;

                // Close button in the header; the handler closes the form without setting a
                // DialogResult, so a modal ShowDialog returns Cancel.
                var btnClose = new ToolButton();
                btnClose.BackColor = Color.FromArgb(86, 157, 215);
                btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                btnClose.BackgroundImageLayout = ImageLayout.Stretch;
                btnClose.ImageAlign = ContentAlignment.TopCenter;
                btnClose.BackgroundImage = Resource.closeTransparent;
                // The 15-pixel close icon follows the same whole-number factor as the form width.
                if (_dpi > 96) 
                {
                    btnClose.Size = new Size(15 * factor, 15 * factor);
                }
                else
                {
                    btnClose.Size = new Size(15, 15);
                }
                btnClose.TabIndex = 1;
                btnClose.Click += btnClose_Click;

                // Positions are set against the panel's size at this point; the Right anchor then
                // keeps the close button at the right edge and the Top-only anchor keeps the label
                // centered when docking widens the panel.
                panel.Controls.AddRange(new Control[] { btnClose, label });
                btnClose.Location = new Point(panel.Right - btnClose.Width - 1, 1);
                label.Location = new Point(Convert.ToInt32(panel.Width / 2) - Convert.ToInt32(label.Width / 2), 1);
                // The header is exactly as tall as the title plus one pixel.
                panel.Height = label.Bottom + 1;
                frm.Controls.Add(panel);

                midPanel = new Panel();
                frm.Controls.Add(midPanel);
                // The body starts right under the header and is inset 2 pixels on each side, so it
                // stays inside the 2-pixel frame drawn by frm_Paint.
                midPanel.Location = new Point(panel.Left + 2, panel.Bottom);
                midPanel.Width = panel.Width - 4;

                var pb = new PictureBox();
                // Only the size of the icon argument is used; the picture shown is Resource.icon.
                pb.Size = new Size(icon.Width, icon.Height);
                pb.Image = Resource.icon;
                pb.Location = new Point(20, 5);

                var lbl = new Label();
                lbl.Text = text;
                // The message label has a fixed box of 370 by 50 at 96 DPI, scaled by the factor,
                // and long text is cut to that box.
                if (_dpi > 96) {
                    lbl.Size = new Size(370 * factor, 50 * factor);
                }
                else
                    lbl.Size = new Size(370, 50);
                lbl.Location = new Point(pb.Right + 5, 5);

                btnShowErrorDetails = new LinkLabel();
                btnShowErrorDetails.Text = "View Details";
                // Each link label is sized to its measured text plus 2 pixels, so the
                // right-aligned details link lines up exactly with the panel margin.
                using (var gr = btnShowErrorDetails.CreateGraphics())
                {
                    var size = TextRenderer.MeasureText(gr, btnShowErrorDetails.Text, btnShowErrorDetails.Font);
                    btnShowErrorDetails.Size = new Size(size.Width + 2, size.Height);
                }
                btnShowErrorDetails.Click += btnShowErrorDetails_Click;

                btnShowLogs = new LinkLabel();
                btnShowLogs.Text = "SylaRo Logs";
                using (var gr = btnShowLogs.CreateGraphics())
                {
                    var size = TextRenderer.MeasureText(gr, btnShowLogs.Text, btnShowLogs.Font);
                    btnShowLogs.Size = new Size(size.Width + 2, size.Height);
                }
                btnShowLogs.Click += btnShowLogs_Click;


                // Both links sit 40 pixels below the picture box; the logs link uses the picture's
                // left margin, and the details link ends the same distance from the body's right
                // edge.
                btnShowLogs.Location = new Point(pb.Left, pb.Bottom + 40);
                btnShowErrorDetails.Location = new Point(midPanel.Right - pb.Left - btnShowErrorDetails.Width, pb.Bottom + 40);
                btnShowLogs.LinkColor = btnShowErrorDetails.LinkColor = Color.FromArgb(86, 157, 215);

                btnOK = new Button();
                btnOK.Text = "&OK";
                using (var g = btnOK.CreateGraphics())
                {
                    var size = TextRenderer.MeasureText(g, btnOK.Text, btnOK.Font);
                    // The OK button is twice the measured text width plus padding and 1.7 times
                    // its height; text measuring 20 by 13 gives a 44 by 22 button.
                    btnOK.Size = new Size(2 * (size.Width + 2), (int)(1.7 * size.Height));
                }
                // Centers OK in the gap between the two links, 5 pixels below them: with the logs
                // link ending at 100 and the details link starting at 300, a 44-wide button gets X
                // = 100 + 100 - 22 = 178.
                btnOK.Location = new Point(btnShowLogs.Right + Convert.ToInt32((btnShowErrorDetails.Left - btnShowLogs.Right) / 2) - btnOK.Width/2, btnShowLogs.Bottom+5);
                btnOK.FlatStyle = FlatStyle.Flat;
                btnOK.BackColor = Color.FromArgb(86, 157, 215);
                btnOK.FlatAppearance.BorderColor = Color.FromArgb(86, 157, 215);
                btnOK.ForeColor = Color.White;

                midPanel.Controls.AddRange(new Control[] { btnShowErrorDetails, btnShowLogs, lbl, pb, btnOK });
                // The body ends one pixel below the OK button; the expand and collapse handlers
                // recompute this same chain after moving OK.
                midPanel.Height = btnOK.Bottom + 1;

                // Enter presses OK.
                frm.AcceptButton = btnOK;
                frm.Height = midPanel.Bottom + 5;
  
                // The Click handler closes the form, and DialogResult.OK also ends ShowDialog with
                // OK when the button is pressed.
                btnOK.Click += btnOK_Click;
                btnOK.DialogResult = DialogResult.OK;
                // An empty or null details string is replaced by a fixed message, so the expanded
                // text box never shows blank.
                if (string.IsNullOrEmpty(details))
                    details = "Currently no details available. Please contact server administrator.";
                // The details text is kept here because btnShowErrorDetails_Click builds the details box only
                // when the link is clicked.
                detailsStore = details;
                frm.StartPosition = FormStartPosition.CenterScreen;
                frm.Focus();
                try                
                {
                    // If ShowDialog throws, it is called once more in the catch; the finally
                    // disposes the form after whichever call completes or throws.
                    return frm.ShowDialog();
                }
                catch
                {
                    return frm.ShowDialog();
                }
                finally
                {
                    frm.Dispose();
                }
                
            }
            catch (Exception ex)
            {
                // Abort marks that the dialog could not be built or shown, since a displayed
                // dialog ends with OK or Cancel.
                Log.WriteLog("ErrorBox", "Show", ex.Message, LogType.EXCEPTION);
                return DialogResult.Abort;
            }
        }

        /// <summary>
        /// Draws the blue frame that replaces the removed window border; a 2-pixel pen on a
        /// rectangle starting at (1,1) and 2 pixels smaller than the form stays within the edges,
        /// for example 438 by H-2 on a 440-wide form.
        /// </summary>
        private static void frm_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Form f = (sender as Form);
                Rectangle rec = new Rectangle(new Point(1, 1), new Size(f.Width - 2, f.Height - 2));
                using (Pen pen = new Pen(Color.FromArgb(86, 157, 215), 2))
                {
                    e.Graphics.DrawRectangle(pen, rec);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("ErrorBox", "frm_Paint", ex.Message, LogType.EXCEPTION);
            }
        }

        /// <summary>
        /// The same "View Details" link toggles the panel. This handler detaches itself and
        /// attaches btnHideErrorDetails_Click. If the detach were skipped, both handlers would run on the next
        /// click.
        /// </summary>
        static void btnShowErrorDetails_Click(object sender, EventArgs e)
        {
            try
            {
                // The sender is the details link itself, whose text and Click handler are switched
                // at the end.
                var lbl = (LinkLabel)sender;
                txt = new TextBox();
                txt.Multiline = true;
                txt.ScrollBars = ScrollBars.Both;
                txt.BorderStyle = BorderStyle.FixedSingle;
                txt.BackColor = Color.White;
                txt.Text = detailsStore;
                // The text box spans from the logs link's left edge to the details link's right
                // edge, at a fixed height of 140, directly below the links.
                txt.Size = new Size(btnShowErrorDetails.Right - btnShowLogs.Left, 140);
                txt.Location = new Point(btnShowLogs.Left, btnShowLogs.Bottom + 1);
                txt.ReadOnly = true;
                midPanel.Controls.Add(txt);

                // OK moves to 2 pixels below the text box, and the body and form grow with it;
                // this order matters because each height is read from the one before.
                btnOK.Location = new Point(btnOK.Location.X, txt.Bottom+2);
                midPanel.Height = btnOK.Bottom + 2;
                frm.Height = midPanel.Bottom + 5;

                lbl.Text = "Hide Details";
                lbl.Click -= btnShowErrorDetails_Click;
                lbl.Click += btnHideErrorDetails_Click;
            }
            catch (Exception ex)
            {
                Log.WriteLog("ErrorBox", "btnShowErrorDetails_Click", ex.Message, LogType.EXCEPTION);
            }
        }

        /// <summary>
        /// Closes through the static field; ShowDialog then returns the button's DialogResult of
        /// OK.
        /// </summary>
        static void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                frm.Close();
            }
            catch (Exception ex)
            {
                Log.WriteLog("ErrorBox", "btnOK_Click", ex.Message, LogType.EXCEPTION);
            }
        }

        /// <summary>
        /// This reverses btnShowErrorDetails_Click. It removes the text box and restores the collapsed layout. A
        /// new text box is created on every expand.
        /// </summary>
        static void btnHideErrorDetails_Click(object sender, EventArgs e)
        {
            try
            {
                // Removing and disposing the box leaves txt pointing at a disposed control until
                // the next expand creates a new one.
                midPanel.Controls.Remove(txt);
                txt.Dispose();
                var lbl = (LinkLabel)sender;
                lbl.Text = "View Details";
                lbl.Click -= btnHideErrorDetails_Click;
                lbl.Click += btnShowErrorDetails_Click;

                // In the collapsed layout OK goes 1 pixel below the logs link, whereas Show first
                // places it 5 pixels below, so after one expand and collapse the dialog is 4
                // pixels shorter.
                btnOK.Location = new Point(btnOK.Location.X, btnShowLogs.Bottom + 1);
                midPanel.Height = btnOK.Bottom + 1;
                frm.Height = midPanel.Bottom + 5;
            }
            catch (Exception ex)
            {
                Log.WriteLog("ErrorBox", "btnHideErrorDetails_Click", ex.Message, LogType.EXCEPTION);
            }
        }

        static void btnShowLogs_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the folder that holds the MESSAGE log file through the shell; any failure,
                // such as a missing folder, is only logged.
                Process.Start(Path.GetDirectoryName(Log.GetLogFilePath(LogType.MESSAGE)));
            }
            catch (Exception ex)
            {
                Log.WriteLog("ErrorBox", "btnShowLogs_Click", ex.Message, LogType.EXCEPTION);
            }
        }
        /// <summary>
        /// Header close button; it closes the dialog, and the modal call then returns Cancel
        /// because no DialogResult was set.
        /// </summary>
        static void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                frm.Close();
            }
            catch (Exception ex)
            {
                Log.WriteLog("ErrorBox", "btnClose_Click", ex.Message, LogType.EXCEPTION);
            }
        }
        static void frm_Shown(object sender, EventArgs e)
        {
            try
            {
                // Runs after the form is first displayed, dropping the always-on-top state set
                // while building.
                frm.TopMost = false;
            }
            catch (Exception ex)
            {
                Log.WriteLog("ErrorBox", "frm_Shown", ex.Message, LogType.EXCEPTION);
            }
        }

        /// <summary>
        /// Same frame, header, icon and message as Show, but with no details or logs link and no
        /// details text; it returns OK, Cancel from the close button, or Abort on an exception.
        /// </summary>
        public static DialogResult ShowError(string caption, string text, Icon icon)
        {
            try
            {
                // Rebuilds every static control, so handlers from an earlier Show dialog now see
                // this dialog's fields.
                frm = new Form();
                frm.Paint += frm_Paint;
                int factor = 1;
                float _dpi = 96;
                using (var g = frm.CreateGraphics())
                {
                    _dpi = g.DpiX;
                    if (_dpi > 96)
                    {
                        factor = (int)(g.DpiX / 96);
                    }
                    if (_dpi > 96)// to adjust with resolution
                    {
                        frm.Width = 440 * factor;
                    }
                    else
                        frm.Width = 440;
                }

                frm.AutoScaleMode = AutoScaleMode.Dpi;

                frm.Text = caption;
                frm.ShowInTaskbar = false;
                frm.ControlBox = false;
                frm.BackColor = Color.White;
                frm.FormBorderStyle = FormBorderStyle.None;
                frm.MaximizeBox = false;
                frm.MinimizeBox = false;
                frm.TopMost = true;
                frm.Shown += frm_Shown;

                var panel = new Panel();
                panel.Dock = DockStyle.Top;
                panel.BackColor = Color.FromArgb(86, 157, 215);

                var label = new Label();
                label.Text = "SylaRo ECM";
                label.AutoSize = true;
                label.Font = new Font("Roboto", 9.25f, FontStyle.Bold);
                label.ForeColor = Color.White;
                label.Anchor = AnchorStyles.Top;

                var btnClose = new ToolButton();
                btnClose.BackColor = Color.FromArgb(86, 157, 215);
                btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                btnClose.BackgroundImageLayout = ImageLayout.Stretch;
                btnClose.ImageAlign = ContentAlignment.TopCenter;
                btnClose.BackgroundImage = Resource.closeTransparent;
                if (_dpi > 96)
                {
                    btnClose.Size = new Size(15 * factor, 15 * factor);
                }
                else
                {
                    btnClose.Size = new Size(15, 15);
                }
                btnClose.TabIndex = 1;
                btnClose.Click += btnClose_Click;

                panel.Controls.AddRange(new Control[] { btnClose, label });
                btnClose.Location = new Point(panel.Right - btnClose.Width - 1, 1);
                label.Location = new Point(Convert.ToInt32(panel.Width / 2) - Convert.ToInt32(label.Width / 2), 1);
                panel.Height = label.Bottom + 1;
                frm.Controls.Add(panel);

                midPanel = new Panel();
                frm.Controls.Add(midPanel);
                midPanel.Location = new Point(panel.Left + 2, panel.Bottom);
                midPanel.Width = panel.Width - 4;

                var pb = new PictureBox();
                pb.Size = new Size(icon.Width, icon.Height);
                pb.Image = Resource.icon;
                pb.Location = new Point(20, 5);

                var lbl = new Label();
                lbl.Text = text;
                if (_dpi > 96)
                {
                    lbl.Size = new Size(370 * factor, 50 * factor);
                }
                else
                    lbl.Size = new Size(370, 50);
                lbl.Location = new Point(pb.Right + 5, 5);

                // After these lines both link fields are null; this dialog offers no links, and
                // later Show calls create them again.
                btnShowErrorDetails = new LinkLabel();
                btnShowErrorDetails.Visible = false;
                btnShowErrorDetails = null;
                btnShowLogs = new LinkLabel();
                btnShowLogs.Visible = false;
                btnShowLogs = null;
               
                btnOK = new Button();
                btnOK.Text = "&OK";
                using (var g = btnOK.CreateGraphics())
                {
                    var size = TextRenderer.MeasureText(g, btnOK.Text, btnOK.Font);
                    btnOK.Size = new Size(2 * (size.Width + 2), (int)(1.7 * size.Height));
                }
                // OK is placed at a fixed position that does not use the DPI factor, unlike the
                // message label and form width.
                btnOK.Location = new Point(183,65);
                btnOK.FlatStyle = FlatStyle.Flat;
                btnOK.BackColor = Color.FromArgb(86, 157, 215);
                btnOK.FlatAppearance.BorderColor = Color.FromArgb(86, 157, 215);
                btnOK.ForeColor = Color.White;

                midPanel.Controls.AddRange(new Control[] { btnShowErrorDetails, btnShowLogs,lbl, pb, btnOK });
                // With no links, the body height comes straight from the fixed OK position.
                midPanel.Height = btnOK.Bottom + 1;

                frm.AcceptButton = btnOK;
                frm.Height = midPanel.Bottom + 5;

                btnOK.Click += btnOK_Click;
                btnOK.DialogResult = DialogResult.OK;
               
                frm.StartPosition = FormStartPosition.CenterScreen;
                frm.Focus();
                try
                {
                    return frm.ShowDialog();
                }
                catch
                {
                    return frm.ShowDialog();
                }
                finally
                {
                    frm.Dispose();
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("ErrorBox", "Show", ex.Message, LogType.EXCEPTION);
                return DialogResult.Abort;
            }
        }


    }

    /// <summary>
    /// Error messages and error code lookup
    /// </summary>
    public class ErrorCode
    {
        /// <summary>
        /// GetErrorCodeString returns only some of these strings; SUCCESS, CONNECTION_ERR,
        /// SERVICE_UNAVAILABLE, DOC_LOCKED, DATA_UNAVAILABLE, UPLOAD_UNAVAILABLE, MAIL_UPLOAD_ONLY
        /// and the RFI, issue, communication and submittal creation messages are never produced by
        /// its switch.
        /// </summary>
        public const string SUCCESS = "success";
        public const string GENERIC_ERR_MESSAGE = "Cannot complete this operation.";

        public const string CONNECTION_ERR = "Not able to connect with SylaRo server. Please try later.";

        public const string SERVICE_DISABLED = "This service is currently disabled on the server.";          
        public const string SERVICE_UNAVAILABLE = "There is no web service available to access the PM Documents.";

        /// <summary>
        /// The embedded newline splits the message over two lines wherever the text is displayed.
        /// </summary>
        public const string DOC_LOCKED = "No revision can be uploaded as this document \nis locked by another user.";
        public const string DATA_UNAVAILABLE = "Currently no information is available for this node.";
        public const string UPLOAD_UNAVAILABLE = "You do not have security access.";
        public const string RFI_CREATED = "New RFI has been created successfully.";
        public const string RFI_FAIL = "Error occured during creation of RFI";
        public const string MAIL_UPLOAD_ONLY = "You can only upload outlook messages to this node.";
        public const string RFI_ATTACHMENT_CREATED = "New RFI has been created and attachments are saved successfully.";
        public const string ATTACHMENT_NOT_CREATED = "New RFI has been created, but attachment could not be saved";
        public const string ISSUE_CREATED = "New Issue has been created successfully.";
        public const string ISSUE_ATTACHMENT_CREATED = "New Issue has been created and attachments are saved successfully.";
        public const string ISSUE_ATTACHMENT_NOT_CREATED = "New Issue has been created, but attachment could not be saved";
        public const string COMM_CREATED = "New Communication has been created successfully.";
        public const string COMM_ATTACHMENT_CREATED = "New Communication has been created and attachments are saved successfully.";
        public const string COMM_ATTACHMENT_NOT_CREATED = "New Communication has been created, but attachment could not be saved";
        public const string SBMT_ATTACHMENT_CREATED = "Attachments are successfully saved for submittal.";
        public const string SBMT_ATTACHMENT_NOT_CREATED = "Attachment could not be saved for the submittal.";
        public const string DOC_DOWNLOAD_FAILED = "Document not found in the repository.";
        public const string NO_DOC_FOUND = "Currently no document type available.";
        public const string NO_PROJ_FOUND = "Currently no project available.";
        public const string FILE_UPLOAD_SOURCE_NOT_FOUND = "Document cannot be uploaded in to this document type.";
        public const string SQL_EXCEPTION = "An error occurred on the server.";
        public const string REMOTE_EXCEPTION = "Plug-in is not able to establish connection with server.";
        public const string FILE_NOT_FOUND_ON_UPLOAD = "Source directory for this document type does not exist on the server.";
        /// <summary>
        /// The two parts are joined at compile time, so the constant holds one string with a line
        /// break before the second sentence.
        /// </summary>
        public const string INVALID_CREDENTIALS = "Invalid credentials, user is not authenticated. Please provide " + 
                                                                                           "\nvalid credentials in the SylaRo ECM Repository Settings form.";
        public const string WSDL_INACCESSIBLE = "Not able to access web service.";
        public const string NO_DOCUMENT_FOR_DOCUMENT_TYPE = "The selected document type does not contain any documents.";
        public const string NO_REVISION_FOR_DOCUMENT = "No revision information available for the selected document.";
        public const string FILE_NOT_FOUND_ON_DOWNLOAD = "This document cannot be downloaded.";
        public const string FILE_LOCKED = "This file is locked by another user, so uploading " +
                                                                            "\ncan not be performed on this document node.";
        public const string RFI_NOT_CREATED = "RFI cannot be created for this project.";
        public const string ATTACHMENT_SOURCE_NOT_FOUND = "Attachment could not be uploaded.";
        public const string NO_ECM_DOCUMENTS = "No document available for the selected doc type.";
        public const string NO_ECM_DOCTYPES = "No doc type available for the selected node.";
        public const string NO_RFI = "No RFI to display.";
        public const string NO_PROJECTFOLDER = "No data available for the selected project.";
        public const string NO_SUBMITTAL = "No Submittal to display.";
        public const string NO_ISSUE = "No Issues to display.";
        public const string NO_COMMUNICATION = "No Communication to display.";
        public const string NO_URL = "Not able to fetch the URL for the selected item.";
        public const string NO_ATTACHMENT = "No attachment available for the selected item.";
        public const string FILE_ALREADY_EXIST = "This file already exist in the repository. Try to " +
                                                                                  "\nupload file using a different name.";
        public const string NOT_AUTHORIZE = "User is not authorized to view Imaging documents.";
        public const string MSG_NOT_UPLOADED = "Message file could not be saved";
        public const string NO_WRITE_PRIVILEGES = "You are not allowed to create";
        public const string NULL_TAG = "No data found for entered query.";
        public const string NO_PCI = "No PCI to display.";
        public const string NO_DAILY_JOURNAL = "No Daily Journal to display.";
        public const string NO_SUBCONTRACT = "No Sub Contracts to display.";
        public const string NO_RESPONSIBILITY = "No contacts found for the project.";
        /// <summary>
        /// Maps a numeric code to its message and sets errType; errType starts as "error", and
        /// every matched case sets "warning" except codes 902, 903, 906, 907 and 999. For example,
        /// 912 returns FILE_LOCKED with "warning", while 913, which no member defines, falls to the
        /// default and returns GENERIC_ERR_MESSAGE with "error".
        /// </summary>
        public static string GetErrorCodeString(int errCode, out string errType)
        {
            errType = "error";
            // The empty start value is never returned, because the default branch assigns a
            // message to every unmatched code.
            string Result = "";

            switch (errCode)
            {
                case (int)REST_WebService_ErrorCode.ERROR_FILE_UPLOAD_SOURCE_NOT_FOUND:
                    Result = FILE_UPLOAD_SOURCE_NOT_FOUND;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_SQL_EXCEPTION:
                    Result = SQL_EXCEPTION;
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_REMOTE_EXCEPTION:
                    Result = REMOTE_EXCEPTION;
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_FILE_NOT_FOUND_ON_UPLOAD:
                    Result = FILE_NOT_FOUND_ON_UPLOAD;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_DOCUMENT_FOR_DOCUMENT_TYPE:
                    Result = NO_DOCUMENT_FOR_DOCUMENT_TYPE;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_INVALID_CREDENTIALS:
                    Result = INVALID_CREDENTIALS;
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_WSDL_INACCESSIBLE:
                    Result = WSDL_INACCESSIBLE;
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_EMPTY_DOCTYPE:
                    Result = NO_DOC_FOUND;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_REVISION_FOR_DOCUMENT:
                    Result = NO_REVISION_FOR_DOCUMENT;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_SERVICE_DISABLED:
                    Result = SERVICE_DISABLED;                    
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_GENERIC_EXCEPTION:
                    Result = GENERIC_ERR_MESSAGE;
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_FILE_NOT_FOUND_ON_DOWNLOAD:
                    Result = FILE_NOT_FOUND_ON_DOWNLOAD;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_FILE_LOCKED:
                    Result = FILE_LOCKED;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_RFI_NOT_CREATED:
                    Result = RFI_NOT_CREATED;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_ATTACHMENT_SOURCE_NOT_FOUND:
                    Result = ATTACHMENT_SOURCE_NOT_FOUND;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_ECM_DOCUMENTS:
                    Result = NO_ECM_DOCUMENTS;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_ECM_DOCTYPES:
                    Result = NO_ECM_DOCTYPES;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_RFI:
                    Result = NO_RFI;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_PROJECTFOLDER:
                    Result = NO_PROJECTFOLDER;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_SUBMITTAL:
                    Result = NO_SUBMITTAL;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_ISSUE:
                    Result = NO_ISSUE;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_COMMUNICATION:
                    Result = NO_COMMUNICATION;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_URL:
                    Result = NO_URL;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_ATTACHMENT:
                    Result = NO_ATTACHMENT;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_FILE_ALREADY_EXIST:
                    Result = FILE_ALREADY_EXIST;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NOT_AUTHORIZE:
                    Result = NOT_AUTHORIZE;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_EMPTY_PROJECT:
                    Result = NO_PROJ_FOUND;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_MSG_NOT_UPLOADED:
                    Result = MSG_NOT_UPLOADED;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_WRITE_PRIVILEGES:
                    Result = NO_WRITE_PRIVILEGES;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NULL_TAG:
                    Result = NULL_TAG;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_PCI:
                    Result = NO_PCI;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_DAILY_JOURNAL:
                    Result = NO_DAILY_JOURNAL;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_SUB_CONTRACTOR:
                    Result = NO_SUBCONTRACT;
                    errType = "warning";
                    break;

                case (int)REST_WebService_ErrorCode.ERROR_NO_RESPONSIBILITY:
                    Result = NO_RESPONSIBILITY;
                    errType = "warning";
                    break;

                // Unknown codes, including the gaps at 913 and 925, keep severity "error" and get
                // the generic text.
                default:
                    Result = GENERIC_ERR_MESSAGE;
                    break;

            }


            return Result;
        }

        /// <summary>
        /// Enumeration that defines standard Error Code in the Web Service
        /// </summary>
        public enum REST_WebService_ErrorCode
        {
            /// <summary>
            /// The underlying numbers are what GetErrorCodeString compares against; 913 and 925 are
            /// not defined, so those codes reach the default branch.
            /// </summary>
            ERROR_FILE_UPLOAD_SOURCE_NOT_FOUND = 901,
            ERROR_SQL_EXCEPTION = 902,
            ERROR_REMOTE_EXCEPTION = 903,
            ERROR_FILE_NOT_FOUND_ON_UPLOAD = 904,
            ERROR_NO_DOCUMENT_FOR_DOCUMENT_TYPE = 905,
            ERROR_INVALID_CREDENTIALS = 906,
            ERROR_WSDL_INACCESSIBLE = 907,
            ERROR_EMPTY_DOCTYPE = 908,
            ERROR_NO_REVISION_FOR_DOCUMENT = 909,
            ERROR_SERVICE_DISABLED = 910,
            ERROR_FILE_NOT_FOUND_ON_DOWNLOAD = 911,
            ERROR_FILE_LOCKED = 912,
            ERROR_RFI_NOT_CREATED = 914,
            ERROR_ATTACHMENT_SOURCE_NOT_FOUND = 915,
            ERROR_NO_ECM_DOCUMENTS = 916,
            ERROR_NO_ECM_DOCTYPES = 917,
            ERROR_NO_RFI = 918,
            ERROR_NO_PROJECTFOLDER = 919,
            ERROR_NO_SUBMITTAL = 920,
            ERROR_NO_ISSUE = 921,
            ERROR_NO_COMMUNICATION = 922,
            ERROR_NO_URL = 923,
            ERROR_NO_ATTACHMENT = 924,
            ERROR_FILE_ALREADY_EXIST = 926,
            ERROR_NOT_AUTHORIZE = 927,
            ERROR_EMPTY_PROJECT = 928,
            ERROR_MSG_NOT_UPLOADED = 929,
            ERROR_NO_WRITE_PRIVILEGES = 930,
            ERROR_NULL_TAG = 931,
            /// <summary>
            /// The generic code sits at 999, outside the 901–950 range; the members after it are
            /// listed out of numeric order, which does not affect matching.
            /// </summary>
            ERROR_GENERIC_EXCEPTION = 999,
            /// <summary>
            /// 941, 940, 935 and 950 are each matched by their own case in GetErrorCodeString and
            /// all return "warning".
            /// </summary>
            ERROR_NO_PCI = 941,
            ERROR_NO_DAILY_JOURNAL = 940,
            ERROR_NO_SUB_CONTRACTOR = 935,
            ERROR_NO_RESPONSIBILITY = 950
        }
    }
}
