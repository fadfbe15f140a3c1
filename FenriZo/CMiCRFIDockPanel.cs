/*
 * Hosts the RFI log WPF control inside a Navisworks dock pane. CreateControlPane wraps a new
 * RFILogsWPFUserControl in a Windows Forms ElementHost and returns that host. OnActivePaneChanged
 * swaps in a fresh control each time the pane becomes active. DestroyControlPane disposes the pane
 * it is handed and logs any failure instead of throwing it.
 */
using System;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using Autodesk.Navisworks.Api.Plugins;
using System.Windows;

namespace FenriZo
{
    /// <summary>
    /// Registered as "CMiCRFIDockPanel" with developer "SylaRo"; btRFILogs_ID finds it by
    /// "CMiCRFIDockPanel.SylaRo", so both must keep matching.
    /// </summary>
    [Plugin("CMiCRFIDockPanel", "SylaRo", DisplayName = "Request For Informations")]
    [DockPanePlugin(430, 600, AutoScroll = true, FixedSize = false, MinimumHeight = 200, MinimumWidth = 100)]
    public class CMiCRFIDockPanel : DockPanePlugin
    {
        public ElementHost _elementHost = new ElementHost();
        public RFILogsWPFUserControl m_control = null;

        /// <summary>
        /// If building the control throws, the error is logged and the host is still returned,
        /// without the new child.
        /// </summary>
        public override Control CreateControlPane()
        {
            try
            {
                _elementHost.AutoSize = true;
                m_control = new RFILogsWPFUserControl();
                _elementHost.Child = m_control;
                _elementHost.CreateControl();
            }
            catch (Exception exp)
            {
                UtilityClass.Log.WriteLog("CMiCRFIDockPanel", "CreateControlPane", exp.Message, UtilityClass.LogType.Error);
            }
           
            return _elementHost;
        }

        public override void DestroyControlPane(Control pane)
        {
            try
            {
                pane.Dispose();
            }
            catch (Exception exp)
            {
                UtilityClass.Log.WriteLog("CMiCRFIDockPanel", "DestroyControlPane", exp.Message, UtilityClass.LogType.Error);
            }
        }

        /// <summary>
        /// Each activation builds a new control and replaces the host's child, so nothing shown in
        /// the previous control carries over. A false argument changes nothing.
        /// </summary>
        public override void OnActivePaneChanged(bool isActive)
        {
            if (isActive)
            {
                _elementHost.AutoSize = true;
                m_control = new RFILogsWPFUserControl();
                _elementHost.Child = m_control;
                _elementHost.CreateControl();
            }
        }
    }
}
