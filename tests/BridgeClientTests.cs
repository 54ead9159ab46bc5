/*
 * Checks that the localized dialog strings load with text and that the bridge-found message
 * formats with an address, then that the pairing settings written through Settings.Default come
 * back from a new Settings instance after Save.
 */
using System;
using WinHue3;
using WinHue3.Properties;
using Xunit;

namespace BridgeClient.Tests
{
    public class BridgeClientTests
    {
        [Fact]
        public void DialogStrings_ResolveFromEmbeddedResources()
        {
            string[] texts =
            {
                GlobalStrings.Manual_Bridge_Not_Found, GlobalStrings.Error_Bridge_Not_Responding,
                GlobalStrings.Error, GlobalStrings.Bridge_Already_Detected,
                WinHue3.Resources.GUI.ManuelBridgeForm_ContactingBridge, WinHue3.Resources.GUI.ManualBridgeForm_Connected
            };

            Assert.All(texts, t => Assert.False(String.IsNullOrEmpty(t)));
            // The manual bridge dialog formats this one with the detected address.
            Assert.Equal("Bridge Found at (127.0.0.1)", String.Format(GlobalStrings.Manual_Bridge_Found, "127.0.0.1"));
        }

        [Fact]
        public void PairingSettings_SurviveSaveAndFreshRead()
        {
            // A new value each run, so a key saved by an earlier run can't make the check pass.
            string apikey = Guid.NewGuid().ToString("N");

            // What the manual bridge dialog saves once paired and on Finish.
            Settings.Default.apikey = apikey;
            Settings.Default.ManualBridge = "127.0.0.1";
            Settings.Default.SelectedBridge = "127.0.0.1";
            Settings.Default.Save();

            // A new instance reads the saved store rather than the values held in memory by
            // Settings.Default.
            Settings fresh = new Settings();
            Assert.Equal(apikey, fresh.apikey);
            Assert.Equal("127.0.0.1", fresh.ManualBridge);
            Assert.Equal("127.0.0.1", fresh.SelectedBridge);
        }
    }
}
