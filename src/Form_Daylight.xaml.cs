/*
 * Dialog that reads and edits the daylight sensor, sensor 1 on the bridge. The constructor fills
 * latitude, longitude and sunrise and sunset offsets from its config. Set writes them back only
 * when both coordinates pass the format checks, closing on success and otherwise showing the
 * bridge's last messages.
 */
using HueLib;
using HueLib_base;
using System.Text.RegularExpressions;
using System.Windows;

namespace WinHue3
{
    /// <summary>
    /// Interaction logic for Form_Daylight.xaml
    /// </summary>
    public partial class Form_Daylight : Window
    {
        Bridge br;

        public Form_Daylight(Bridge bridge)
        {
            InitializeComponent();
            br = bridge;

            Sensor s = br.GetSensor(1);
            // A key the bridge no longer knows gives no sensor; the fields stay empty and the error is logged when the dialog closes.
            if (s == null) return;

            // The cast assumes sensor 1 carries a daylight config.
            DaylightSensorConfig dsc = (DaylightSensorConfig)s.config;

            tbLong.Text = dsc.@long;
            tbLat.Text = dsc.lat;

            slSunriseOffset.Value = dsc.sunriseoffset;
            slSunsetOffset.Value = dsc.sunsetoffset;           
        }

        private void btnSet_Click(object sender, RoutedEventArgs e)
        {
            if (ValidateLatitude() && ValidateLongitude())
            {
                // Slider values are cast to sbyte, which drops any fractional part.
                if (br.UpdateSensor(1, new Sensor {config = new DaylightSensorConfig { lat = tbLat.Text, @long = tbLong.Text, sunriseoffset = (sbyte)slSunriseOffset.Value, sunsetoffset = (sbyte)slSunsetOffset.Value} }))
                    Close();
                else
                    MessageBox.Show("One or more error occured : \r\n\r\n" + br.lastMessages.ToString(), GlobalStrings.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private bool ValidateLatitude()
        {
            // Requires one to three digits, a dot, at least three decimals and a hemisphere
            // letter: "45.500N" passes, while "45.5N" and "45.500n" fail.
            Regex regex = new Regex(@"^[0-9]{1,3}\.[0-9]{3,}[NS]\z");

            return regex.IsMatch(tbLat.Text);
        }

        private bool ValidateLongitude()
        {
            Regex regex = new Regex(@"^[0-9]{1,3}\.[0-9]{3,}[WE]\z");

            return regex.IsMatch(tbLong.Text);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
