/*
 * Runs the main window: it sends the event log to rtbEventLog, rebuilds the bridge client from the
 * saved address and key, takes a new bridge from the manual dialog, and opens the daylight dialog
 * on the current bridge before logging that bridge's last reply.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;

namespace WinHue3
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Addresses of the bridges added through the manual dialog in this session; a bridge
        /// restored from settings at startup is not among them.
        /// </summary>
        readonly List<string> _ips;
        HueLib.Bridge _bridge;

        public MainWindow()
        {
            InitializeComponent();
            EventLogger.SetEventLogControl(rtbEventLog);

            _ips = new List<String>();

            // A bridge paired before serves again with its saved key.
            IPAddress ip;
            // An empty or malformed saved address fails to parse, so _bridge stays null and
            // Daylight stays disabled.
            if (IPAddress.TryParse(WinHue3.Properties.Settings.Default.SelectedBridge, out ip))
            {
                _bridge = new HueLib.Bridge(ip, WinHue3.Properties.Settings.Default.apikey);
                btnDaylight.IsEnabled = true;
            }
        }

        private void btnManualBridge_Click(object sender, RoutedEventArgs e)
        {
            FormManualBridgeInput fmbi = new FormManualBridgeInput();
            fmbi.Owner = this;
            fmbi.SetExistingBridgesIp(_ips);

            if (fmbi.ShowDialog() == true)
            {
                _bridge = fmbi.GetBridge();
                _ips.Add(_bridge.IpAddress.ToString());
                btnDaylight.IsEnabled = true;
            }
        }

        private void btnDaylight_Click(object sender, RoutedEventArgs e)
        {
            Form_Daylight fd = new Form_Daylight(_bridge);
            fd.Owner = this;
            fd.ShowDialog();

            EventLogger.WriteMessageCollectionToLog(_bridge.lastMessages);
        }
    }
}
