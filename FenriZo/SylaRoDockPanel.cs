/*
 * Hosts the issue log WPF control in a Navisworks dock pane by wrapping an IssueLogsWPFUserControl
 * in an ElementHost. CreateControlPane builds and returns the host, and OnActivePaneChanged
 * rebuilds the hosted control whenever the pane becomes active. DestroyControlPane disposes the
 * pane it receives and logs any failure rather than throwing it.
 */
using System;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using Autodesk.Navisworks.Api.Plugins;
using System.Windows;

namespace FenriZo
{
    /// <summary>
    /// Registered under plugin id "SylaRoDockPanel" and developer id "SylaRo"; the Logs button
    /// looks it up as "SylaRoDockPanel.SylaRo", so both parts must stay in step with that
    /// string.
    /// </summary>
    [Plugin("SylaRoDockPanel", "SylaRo", DisplayName = "Issues")]
    [DockPanePlugin(430, 600, AutoScroll = true, FixedSize = false, MinimumHeight = 200, MinimumWidth = 100)]
    public class SylaRoDockPanel : DockPanePlugin
    {
        public ElementHost _elementHost = new ElementHost();
        public IssueLogsWPFUserControl m_control = null;

        /// <summary>
        /// A failure while building the control is logged, and the host is returned anyway without
        /// the new child.
        /// </summary>
        public override Control CreateControlPane()
        {
            try
            {
                _elementHost.AutoSize = true;
                m_control = new IssueLogsWPFUserControl();
                _elementHost.Child = m_control;
                _elementHost.CreateControl();
            }
            catch (Exception exp)
            {
                UtilityClass.Log.WriteLog("SylaRoDockPanel", "CreateControlPane", exp.Message, UtilityClass.LogType.Error);
            }
           
            return _elementHost;
        }
        /// <summary>
        /// Every activation discards the hosted control for a new one, so the control starts again
        /// from its initial state. A false argument leaves the pane as it is.
        /// </summary>
        public override void OnActivePaneChanged(bool isActive)
        {
            if (isActive)
            {
                _elementHost.AutoSize = true;
                m_control = new IssueLogsWPFUserControl();
                _elementHost.Child = m_control;
                _elementHost.CreateControl();
            }
        }
        public override void DestroyControlPane(Control pane)
        {
            try
            {
                pane.Dispose();
            }
            catch (Exception exp)
            {
                UtilityClass.Log.WriteLog("SylaRoDockPanel", "DestroyControlPane", exp.Message, UtilityClass.LogType.Error);
            }
        }
    }
}
