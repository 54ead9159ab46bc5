/*
 * Dialog for adding a bridge by typing its IP address. A click checks that the text parses as an
 * address, is not among those given through SetExistingBridgesIp, and answers as a bridge. If all
 * three hold, the inputs lock and a two-second timer keeps asking the bridge to create a user
 * until it reports one success, which enables Finished and saves the address. The caller reads the
 * outcome through GetBridge once the dialog closes.
 */
using HueLib_base;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WinHue3
{
    /// <summary>
    /// Interaction logic for FormManualBridgeInput.xaml
    /// </summary>
    public partial class FormManualBridgeInput : Window
    {
        /// <summary>
        /// Addresses of bridges already known, compared against the box's text exactly as typed.
        /// </summary>
        List<string> _ips;
        readonly DispatcherTimer tm;
        HueLib.Bridge _bridge;

        public FormManualBridgeInput()
        {
            InitializeComponent();

            tm = new DispatcherTimer();
            tm.Stop();
            tm.Interval = new TimeSpan(0, 0, 2);

            tm.Tick += new EventHandler(tm_Tick);

            // Created without an address, which is filled in only once detection succeeds.
            _bridge = new HueLib.Bridge(null, null);
            _ips = new List<String>();
        }

        private void btnDetectBridge_Click(object sender, RoutedEventArgs e)
        {
            IPAddress ip;

            // Text that does not parse as an address is ignored with no message shown.
            if (IPAddress.TryParse(tbBridgeIP.Text, out ip))
            {
                EventLogger.WriteToLog("Trying to detect manual bridge at : " + tbBridgeIP.Text);

                if (!_ips.Contains(tbBridgeIP.Text))
                {
                    lblMsg.Text = WinHue3.Resources.GUI.ManuelBridgeForm_ContactingBridge;

                    if (HueLib.Hue.isBridge(ip))
                    {
                        EventLogger.WriteToLog("Bridge detected. Trying to contact it...");

                        _bridge.IpAddress = ip;

                        lblMsg.Text = String.Format(GlobalStrings.Manual_Bridge_Found, ip);

                        // Locking the inputs keeps the address fixed while the timer polls the
                        // bridge.
                        btnDetectBridge.IsEnabled = false;
                        tbBridgeIP.IsEnabled = false;

                        tm.Start();
                    }
                    else
                    {
                        EventLogger.WriteToLog("Bridge not found at this address.");

                        lblMsg.Text = GlobalStrings.Manual_Bridge_Not_Found;

                        MessageBox.Show(GlobalStrings.Error_Bridge_Not_Responding, GlobalStrings.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
                else
                {
                    EventLogger.WriteToLog("This bridge has already been autodetected. It cannot be added manually.");

                    MessageBox.Show(GlobalStrings.Bridge_Already_Detected, GlobalStrings.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        void tm_Tick(object sender, EventArgs e)
        {
            // Each tick stores whatever CreateUser returns in apikey, so the setting holds the
            // result of the latest attempt. Polling goes on until an attempt leaves exactly one
            // success message.
            WinHue3.Properties.Settings.Default.apikey = _bridge.CreateUser("WinHue");
            
            if (_bridge.lastMessages.SuccessCount() == 1)
            {
                lblMsg.Text = WinHue3.Resources.GUI.ManualBridgeForm_Connected;
                btnCancel.IsEnabled = false;
                tm.Stop();
                btnFinished.IsEnabled = true;

                WinHue3.Properties.Settings.Default.ManualBridge = _bridge.IpAddress.ToString();
                WinHue3.Properties.Settings.Default.Save();
            }
        }

        private void btnFinished_Click(object sender, RoutedEventArgs e)
        {
            // Both settings come from the box, which still holds the detected address because it
            // was locked at detection.
            WinHue3.Properties.Settings.Default.ManualBridge = tbBridgeIP.Text;

            WinHue3.Properties.Settings.Default.SelectedBridge = tbBridgeIP.Text;
            WinHue3.Properties.Settings.Default.Save();

            this.DialogResult = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            tm.Stop();

            // After Cancel, GetBridge returns null, which tells the caller that no bridge was
            // added.
            _bridge = null;

            this.DialogResult = false;
            Close();
        }

        public HueLib.Bridge GetBridge()
        {
            return _bridge;
        }

        public void SetExistingBridgesIp(List<String> bridges)
        {
            _ips = bridges;
        }
    }
}
